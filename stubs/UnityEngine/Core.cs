// Stand-in of the Unity engine: objects, components, transforms and the message lifecycle.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }

    public enum Space { World, Self }

    public class Object
    {
        static int s_ids;
        internal readonly int _id = System.Threading.Interlocked.Increment(ref s_ids);
        internal bool _destroyed;
        string _name = "";
        public virtual string name { get => _name; set => _name = value; }
        public override string ToString() => name + " (" + GetType().FullName + ")";
        static bool Dead(Object o) => o is null || o._destroyed;
        public static bool operator ==(Object a, Object b) { bool da = Dead(a), db = Dead(b); return da || db ? da && db : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => _id;

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, null, default);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, null, default);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Cloner.Clone(original, null, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, position, rotation);

        public static void Destroy(Object obj) { if (!Dead(obj)) Lifecycle.destroyQueue.Add(obj); }

        public static T FindObjectOfType<T>(bool includeInactive) where T : Object { var a = FindObjectsOfType<T>(includeInactive); return a.Length > 0 ? a[0] : null; }
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
        {
            var r = new List<T>();
            foreach (var go in Lifecycle.objects)
            {
                if (go._destroyed || (!includeInactive && !go._activeH)) continue;
                if (go is T g) r.Add(g);
                foreach (var c in go._components) if (c is T t && !c._destroyed) r.Add(t);
            }
            return r.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal Transform _transform;
        internal bool _activeSelf = true, _activeH;
        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";

        public GameObject(string name) : this(name, Type.EmptyTypes) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool rect = Array.Exists(components, t => typeof(RectTransform).IsAssignableFrom(t));
            Lifecycle.Attach(this, rect ? new RectTransform() : new Transform(), false);
            _activeH = true;
            Lifecycle.objects.Add(this);
            foreach (var t in components) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }
        internal GameObject(Transform t, string name)
        {
            this.name = name;
            Lifecycle.Attach(this, t, false);
            Lifecycle.objects.Add(this);
        }

        public Transform transform => _transform;
        public GameObject gameObject => this;
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => _activeH;
        public void SetActive(bool value)
        {
            if (_destroyed || value == _activeSelf) return;
            _activeSelf = value;
            Lifecycle.Refresh(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (typeof(RectTransform).IsAssignableFrom(type)) return Lifecycle.MakeRect(this);
            if (typeof(Transform).IsAssignableFrom(type)) return _transform;
            var c = (Component)Activator.CreateInstance(type, true);
            Lifecycle.Attach(this, c, true);
            return c;
        }

        public T GetComponent<T>() { foreach (var c in _components) if (c is T t && !c._destroyed) return t; return default; }
        public Component GetComponent(Type type) { foreach (var c in _components) if (type.IsInstanceOfType(c) && !c._destroyed) return c; return null; }
        public T[] GetComponents<T>() { var r = new List<T>(); foreach (var c in _components) if (c is T t && !c._destroyed) r.Add(t); return r.ToArray(); }
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            if (!includeInactive && !_activeH) return default;
            var t = GetComponent<T>();
            if (t != null) return t;
            foreach (var ch in _transform._children) { t = ch._go.GetComponentInChildren<T>(includeInactive); if (t != null) return t; }
            return default;
        }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) { var r = new List<T>(); Collect(r, includeInactive); return r.ToArray(); }
        void Collect<T>(List<T> r, bool inactive)
        {
            if (!inactive && !_activeH) return;
            foreach (var c in _components) if (c is T t && !c._destroyed) r.Add(t);
            foreach (var ch in _transform._children) ch._go.Collect(r, inactive);
        }
        /// <summary>
        /// This is internal here, while Unity's GetComponentInParent is public; the walk also does
        /// not skip inactive parents.
        /// </summary>
        internal T GetComponentInParent<T>()
        {
            for (var t = _transform; t != null; t = t._parent) { var c = t._go.GetComponent<T>(); if (c != null) return c; }
            return default;
        }

        public void SendMessage(string methodName)
        {
            if (!Lifecycle.Send(this, methodName, null)) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        /// <summary>
        /// Only an exact name is matched; Unity's GameObject.Find also accepts a path with '/' and
        /// walks the hierarchy along it.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (var go in Lifecycle.objects) if (!go._destroyed && go._activeH && go.name == name) return go;
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject _go;
        public GameObject gameObject => _go;
        public Transform transform => _go._transform;
        public override string name { get => _go.name; set => _go.name = value; }
        public T GetComponent<T>() => _go.GetComponent<T>();
        public Component GetComponent(Type type) => _go.GetComponent(type);
        public T GetComponentInChildren<T>() => _go.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => _go.GetComponentsInChildren<T>();
        internal virtual void OnAttach() { }
    }

    public class Behaviour : Component
    {
        [SerializeField] internal bool _enabled = true;
        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (this is MonoBehaviour b && _go != null && _go._activeH)
                {
                    if (value) Lifecycle.Activate(b); else Lifecycle.Deactivate(b, false);
                }
            }
        }
        public bool isActiveAndEnabled => _enabled && _go != null && _go._activeH;
    }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal float s; public WaitForSeconds(float seconds) { s = seconds; } }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int frame;
        internal bool atEnd, done;
        internal double until;
    }

    public class MonoBehaviour : Behaviour
    {
        internal Lifecycle.Info _info;
        internal Action _upd, _fix, _late;
        internal bool _awoken, _started, _on;

        /// <summary>
        /// Unity refuses to start a coroutine on an inactive object and logs an error; this stub
        /// starts it, runs it to its first yield, and RunRoutines ends it on its next pass.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine { owner = this };
            co.stack.Push(routine);
            Lifecycle.routines.Add(co);
            Lifecycle.Step(co);
            return co;
        }
        public void StopAllCoroutines() { foreach (var c in Lifecycle.routines) if (ReferenceEquals(c.owner, this)) c.done = true; }

        internal override void OnAttach()
        {
            _info = Lifecycle.Info.Of(GetType());
            if (_info.update != null) { _upd = (Action)_info.update.CreateDelegate(typeof(Action), this); Lifecycle.updates.Add(this); }
            if (_info.fixedUpdate != null) { _fix = (Action)_info.fixedUpdate.CreateDelegate(typeof(Action), this); Lifecycle.fixedUpdates.Add(this); }
            if (_info.lateUpdate != null) { _late = (Action)_info.lateUpdate.CreateDelegate(typeof(Action), this); Lifecycle.lateUpdates.Add(this); }
        }
    }

    public class Transform : Component, IEnumerable
    {
        [SerializeField] internal Vector3 _lp;
        [SerializeField] internal Quaternion _lr = Quaternion.identity;
        [SerializeField] internal Vector3 _ls = Vector3.one;
        internal Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();
        internal int _stamp;
        static int s_stamp;
        internal void Touch() => _stamp = ++s_stamp;
        internal int WorldStamp { get { int s = _stamp; for (var p = _parent; p != null; p = p._parent) if (p._stamp > s) s = p._stamp; return s; } }

        public Transform parent { get => _parent; set => SetParent(value, true); }
        public int childCount => _children.Count;
        public Transform GetChild(int index) => _children[index];
        public IEnumerator GetEnumerator() => _children.ToArray().GetEnumerator();
        internal bool IsChildOf(Transform p) { for (var t = this; t != null; t = t._parent) if (t == p) return true; return false; }

        public Vector3 localPosition { get => _lp; set { _lp = value; Touch(); } }
        public Quaternion localRotation { get => _lr; set { _lr = value; Touch(); } }
        public Vector3 localScale { get => _ls; set { _ls = value; Touch(); } }
        public Vector3 position
        {
            get => _parent == null ? _lp : _parent.TransformPoint(_lp);
            set => localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => _parent == null ? _lr : _parent.rotation * _lr;
            set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }
        /// <summary>
        /// This is internal here, while Unity's lossyScale is public.
        /// </summary>
        internal Vector3 lossyScale => _parent == null ? _ls : Vector3.Scale(_parent.lossyScale, _ls);

        public Vector3 TransformPoint(Vector3 p)
        {
            var v = _lp + _lr * Vector3.Scale(_ls, p);
            return _parent == null ? v : _parent.TransformPoint(v);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (_parent != null) p = _parent.InverseTransformPoint(p);
            p = Quaternion.Inverse(_lr) * (p - _lp);
            return new Vector3(Div(p.x, _ls.x), Div(p.y, _ls.y), Div(p.z, _ls.z));
        }
        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        public void SetPositionAndRotation(Vector3 p, Quaternion r) { position = p; rotation = r; }
        public void Translate(Vector3 t, Space space) => position += space == Space.World ? t : rotation * t;

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, _parent) || _destroyed) return;
            if (p != null && p.IsChildOf(this)) { Debug.LogError("SetParent: a transform cannot be its own ancestor"); return; }
            Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
            Link(p);
            if (worldPositionStays)
            {
                position = wp; rotation = wr;
                if (p != null) { var s = p.lossyScale; ws = new Vector3(Div(ws.x, s.x), Div(ws.y, s.y), Div(ws.z, s.z)); }
                localScale = ws;
            }
            Lifecycle.Refresh(_go);
        }
        internal void Link(Transform p)
        {
            _parent?._children.Remove(this);
            _parent = p;
            p?._children.Add(this);
            Touch();
            Physics2D.structureVersion++;
        }
    }

    public class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        /// <summary>
        /// Unity's rect size also adds the anchor span times the parent's size, so it matches this
        /// only when the anchors coincide; SetSizeWithCurrentAnchors likewise writes sizeDelta
        /// directly.
        /// </summary>
        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
        public void SetSizeWithCurrentAnchors(Axis axis, float size) { if (axis == Axis.Horizontal) sizeDelta.x = size; else sizeDelta.y = size; }
    }

    // Message lookup, activation, the frame's lists and the destroy queue.
    internal static class Lifecycle
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> updates = new List<MonoBehaviour>(), fixedUpdates = new List<MonoBehaviour>(), lateUpdates = new List<MonoBehaviour>();
        internal static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static bool anyDestroyed;
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal sealed class Info
        {
            static readonly Dictionary<Type, Info> cache = new Dictionary<Type, Info>();
            readonly Type type;
            readonly Dictionary<string, MethodInfo> found = new Dictionary<string, MethodInfo>();
            internal MethodInfo awake, onEnable, onDisable, start, onDestroy, update, fixedUpdate, lateUpdate;
            Info(Type t)
            {
                type = t;
                awake = Find("Awake"); onEnable = Find("OnEnable"); onDisable = Find("OnDisable"); start = Find("Start");
                onDestroy = Find("OnDestroy"); update = Plain(Find("Update")); fixedUpdate = Plain(Find("FixedUpdate")); lateUpdate = Plain(Find("LateUpdate"));
            }
            static MethodInfo Plain(MethodInfo m) => m != null && m.GetParameters().Length == 0 && m.ReturnType == typeof(void) ? m : null;
            internal static Info Of(Type t) { if (!cache.TryGetValue(t, out var i)) cache[t] = i = new Info(t); return i; }
            internal MethodInfo Find(string name)
            {
                if (found.TryGetValue(name, out var m)) return m;
                for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (var c in t.GetMethods(Flags))
                        if (c.Name == name && c.GetParameters().Length <= 1 && !c.IsGenericMethodDefinition) { m = c; break; }
                return found[name] = m;
            }
        }

        static readonly Dictionary<MethodInfo, bool> takesArg = new Dictionary<MethodInfo, bool>();
        internal static object Call(MonoBehaviour b, MethodInfo m, object arg = null)
        {
            if (m == null) return null;
            if (!takesArg.TryGetValue(m, out bool one)) takesArg[m] = one = m.GetParameters().Length == 1;
            try { return m.Invoke(b, one ? new[] { arg } : null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (ArgumentException e) { Debug.LogException(e); }
            return null;
        }

        internal static bool Send(GameObject go, string name, object arg)
        {
            bool any = false;
            foreach (var c in go._components.ToArray())
                if (c is MonoBehaviour b && !b._destroyed)
                {
                    var m = b._info.Find(name);
                    if (m != null) { any = true; Call(b, m, arg); }
                }
            return any;
        }

        internal static void Attach(GameObject go, Component c, bool lifecycle)
        {
            c._go = go;
            if (c is Transform t) go._transform = t;
            go._components.Add(c);
            c.OnAttach();
            if (lifecycle && go._activeH) Activate(c);
        }

        internal static RectTransform MakeRect(GameObject go)
        {
            var old = go._transform;
            if (old is RectTransform r) return r;
            r = new RectTransform { _lp = old._lp, _lr = old._lr, _ls = old._ls, _parent = old._parent };
            if (old._parent != null) old._parent._children[old._parent._children.IndexOf(old)] = r;
            foreach (var ch in old._children) { ch._parent = r; r._children.Add(ch); }
            r._go = go;
            go._components[go._components.IndexOf(old)] = r;
            go._transform = r;
            old._destroyed = true;
            r.Touch();
            return r;
        }

        internal static void Activate(Component c)
        {
            if (!(c is MonoBehaviour b) || b._destroyed) return;
            if (!b._awoken) { b._awoken = true; Call(b, b._info.awake); }
            if (b._enabled && !b._on && !b._destroyed && b._go._activeH)
            {
                b._on = true;
                Call(b, b._info.onEnable);
                if (!b._started) pendingStart.Add(b);
            }
        }

        internal static void Deactivate(Component c, bool stopRoutines)
        {
            if (!(c is MonoBehaviour b)) return;
            if (stopRoutines) b.StopAllCoroutines();
            if (!b._on) return;
            b._on = false;
            Call(b, b._info.onDisable);
        }

        // Recomputes activeInHierarchy below go and sends the messages of what changed.
        internal static void Refresh(GameObject go)
        {
            var p = go._transform._parent;
            bool h = go._activeSelf && (p == null || p._go._activeH) && !go._destroyed;
            if (h == go._activeH) return;
            var changed = new List<GameObject>();
            Mark(go, h, changed);
            foreach (var o in changed)
                if (o._activeH == h)
                    foreach (var c in o._components.ToArray()) { if (h) Activate(c); else Deactivate(c, true); }
        }
        static void Mark(GameObject go, bool h, List<GameObject> changed)
        {
            if (go._activeH == h) return;
            go._activeH = h;
            changed.Add(go);
            foreach (var ch in go._transform._children) if (ch._go._activeSelf) Mark(ch._go, h, changed);
        }

        internal static void RunStarts()
        {
            while (pendingStart.Count > 0)
            {
                var list = pendingStart.ToArray();
                pendingStart.Clear();
                foreach (var b in list)
                {
                    if (b._started || !b._on || b._destroyed) continue;
                    b._started = true;
                    if (Call(b, b._info.start) is IEnumerator e) b.StartCoroutine(e);
                }
            }
        }

        internal static void Run(List<MonoBehaviour> list, int which)
        {
            int n = list.Count;
            for (int i = 0; i < n; i++)
            {
                var b = list[i];
                if (!b._on || !b._started) continue;
                try { (which == 0 ? b._upd : which == 1 ? b._fix : b._late)(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        // Advances a coroutine to its next yield.
        internal static void Step(Coroutine co)
        {
            while (!co.done)
            {
                var it = co.stack.Peek();
                bool more;
                try { more = it.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.done = true; return; }
                if (!more) { co.stack.Pop(); if (co.stack.Count == 0) { co.done = true; return; } continue; }
                var y = it.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.wait = y;
                co.frame = Time.frameCount;
                co.atEnd = inEndOfFrame;
                if (y is WaitForSeconds w) co.until = Time._time + w.s;
                return;
            }
        }
        internal static bool inEndOfFrame;
        internal static void RunRoutines(bool endOfFrame)
        {
            inEndOfFrame = endOfFrame;
            int n = routines.Count;
            for (int i = 0; i < n; i++)
            {
                var co = routines[i];
                if (co.done) continue;
                if (co.owner._destroyed || !co.owner._go._activeH) { co.done = true; continue; }
                bool go = co.wait switch
                {
                    WaitForEndOfFrame _ => endOfFrame && (co.frame < Time.frameCount || !co.atEnd),
                    WaitForSeconds _ => !endOfFrame && Time._time >= co.until,
                    Coroutine other => !endOfFrame && other.done,
                    _ => !endOfFrame && co.frame < Time.frameCount,
                };
                if (go) Step(co);
            }
            inEndOfFrame = false;
            if (endOfFrame) routines.RemoveAll(c => c.done);
        }

        internal static void FlushDestroys()
        {
            while (destroyQueue.Count > 0)
            {
                var list = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (var o in list) DestroyNow(o);
            }
            if (anyDestroyed)
            {
                anyDestroyed = false;
                objects.RemoveAll(o => o._destroyed);
                updates.RemoveAll(o => o._destroyed);
                fixedUpdates.RemoveAll(o => o._destroyed);
                lateUpdates.RemoveAll(o => o._destroyed);
                Physics2D.Compact();
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (o is null || o._destroyed) return;
            if (o is GameObject go)
            {
                var all = new List<GameObject>();
                Gather(go, all);
                foreach (var g in all) foreach (var c in g._components.ToArray()) Deactivate(c, true);
                foreach (var g in all) foreach (var c in g._components.ToArray()) if (c is MonoBehaviour b && b._awoken && !b._destroyed) Call(b, b._info.onDestroy);
                go._transform.Link(null);
                foreach (var g in all) { g._destroyed = true; g._activeH = false; foreach (var c in g._components) c._destroyed = true; }
            }
            else if (o is Component c)
            {
                if (c is Transform) { Debug.LogError("Destroying the transform component is not allowed."); return; }
                Deactivate(c, true);
                if (c is MonoBehaviour b && b._awoken) Call(b, b._info.onDestroy);
                c._go._components.Remove(c);
                c._destroyed = true;
                Physics2D.structureVersion++;
            }
            else o._destroyed = true;
            anyDestroyed = true;
        }
        static void Gather(GameObject go, List<GameObject> all) { all.Add(go); foreach (var ch in go._transform._children) Gather(ch._go, all); }
    }

    // Instantiate: clones a whole tree, copies serialised fields, remaps references inside it.
    internal static class Cloner
    {
        static readonly Dictionary<Type, List<FieldInfo>> plans = new Dictionary<Type, List<FieldInfo>>();

        // With a position the clone is placed in world space; under a parent alone it keeps its local values.
        internal static Object Clone(Object original, Transform parent, Vector3? pos, Quaternion rot)
        {
            if (original is null) throw new ArgumentException("The Object you want to instantiate is null.");
            var src = original is GameObject g ? g : (original as Component)?._go;
            if (src == null) { var o = (Object)Activator.CreateInstance(original.GetType(), true); Copy(original, o, null); o.name = original.name + "(Clone)"; return o; }
            var map = new Dictionary<Object, Object>();
            var root = Tree(src, map);
            foreach (var kv in map) if (kv.Key is Component) { Copy(kv.Key, kv.Value, map); (kv.Value as Transform)?.Touch(); }
            root.name = src.name + "(Clone)";
            var t = root._transform;
            if (parent != null) t.Link(parent);
            if (pos.HasValue) { t.position = pos.Value; t.rotation = rot; }
            Lifecycle.Refresh(root);
            return original is GameObject ? root : map[original];
        }

        static GameObject Tree(GameObject src, Dictionary<Object, Object> map)
        {
            var t = (Transform)Activator.CreateInstance(src._transform.GetType(), true);
            var go = new GameObject(t, src.name) { layer = src.layer, tag = src.tag };
            go._activeSelf = src._activeSelf;
            map[src] = go;
            map[src._transform] = t;
            foreach (var c in src._components)
            {
                if (c is Transform || c._destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                Lifecycle.Attach(go, n, false);
                map[c] = n;
            }
            foreach (var ch in src._transform._children) Tree(ch._go, map)._transform.Link(t);
            return go;
        }

        static List<FieldInfo> Plan(Type type)
        {
            if (plans.TryGetValue(type, out var p)) return p;
            p = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && Copyable(f.FieldType))
                        p.Add(f);
            return plans[type] = p;
        }
        static bool Copyable(Type t)
        {
            // Unity also copies fields whose type is a [Serializable] class, by value; here such a
            // field, or a list or array of them, is left as the clone's constructor set it.
            if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Copyable(t.GetElementType());
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && Copyable(t.GetGenericArguments()[0]);
        }
        static void Copy(Object from, Object to, Dictionary<Object, Object> map)
        {
            foreach (var f in Plan(from.GetType())) f.SetValue(to, Convert(f.GetValue(from), map));
        }
        static object Convert(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case Object o: return map != null && map.TryGetValue(o, out var c) ? c : o;
                case Array a:
                    var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) na.SetValue(Convert(a.GetValue(i), map), i);
                    return na;
                case IList l:
                    var nl = (IList)Activator.CreateInstance(l.GetType());
                    foreach (var e in l) nl.Add(Convert(e, map));
                    return nl;
                default: return v;
            }
        }
    }
}
