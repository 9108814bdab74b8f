// Stand-in of the Unity engine: plain 2D physics (bodies, colliders, overlap events, queries).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "Floor", "Blocking" };
        public static int NameToLayer(string name) => name == null ? -1 : Array.IndexOf(names, name);
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float drag;
        public float angularDrag = 0.05f;
        // Kinematic: moved by its velocity only, never pushed; still reports overlaps.
        public bool isKinematic;
        internal float _rot;
        internal Quaternion _rotQ = Quaternion.identity;
        internal readonly List<Collider2D> _cols = new List<Collider2D>();

        public Vector2 position { get => transform.position; set => transform.position = new Vector3(value.x, value.y, transform.position.z); }
        // Degrees, kept in step with the transform's z rotation.
        public float rotation
        {
            get
            {
                var q = transform.rotation;
                if (q.x != _rotQ.x || q.y != _rotQ.y || q.z != _rotQ.z || q.w != _rotQ.w) { _rot = q.eulerAngles.z; _rotQ = q; }
                return _rot;
            }
            set { transform.rotation = Quaternion.Euler(0, 0, value); _rot = value; _rotQ = transform.rotation; }
        }
        internal override void OnAttach() { Physics2D.bodies.Add(this); Physics2D.structureVersion++; }
    }

    internal sealed class Shape
    {
        internal Vector2[] poly, normals;
        internal Vector2 c;
        internal float r;
        internal bool circle;
        internal float minX, minY, maxX, maxY;
        internal void Bounds()
        {
            if (circle) { minX = c.x - r; maxX = c.x + r; minY = c.y - r; maxY = c.y + r; return; }
            minX = minY = float.MaxValue; maxX = maxY = float.MinValue;
            foreach (var p in poly) { if (p.x < minX) minX = p.x; if (p.x > maxX) maxX = p.x; if (p.y < minY) minY = p.y; if (p.y > maxY) maxY = p.y; }
            if (normals == null || normals.Length != poly.Length) normals = new Vector2[poly.Length];
            for (int i = 0; i < poly.Length; i++)
            {
                var e = poly[(i + 1) % poly.Length] - poly[i];
                float len = e.magnitude;
                normals[i] = len < 1e-9f ? Vector2.zero : new Vector2(-e.y / len, e.x / len);
            }
        }
    }

    public abstract class Collider2D : Behaviour
    {
        [SerializeField] internal Vector2 _offset;
        public bool isTrigger;
        public Vector2 offset { get => _offset; set { _offset = value; _dirty = true; } }
        internal readonly Shape _s = new Shape();
        internal bool _dirty = true, _live, _inGrid;
        internal int _stamp = -1, _rbVer = -1, _mark, _x0, _y0, _x1, _y1;
        internal Rigidbody2D _rb, _body;

        internal Rigidbody2D attachedRigidbody
        {
            get
            {
                if (_rbVer != Physics2D.structureVersion)
                {
                    _rbVer = Physics2D.structureVersion;
                    _rb = null;
                    for (var t = transform; t != null && _rb == null; t = t._parent) _rb = t._go.GetComponent<Rigidbody2D>();
                }
                return _rb;
            }
        }
        internal override void OnAttach() { Physics2D.colliders.Add(this); }
        internal void UpdateShape()
        {
            var t = transform;
            Vector2 o = t.TransformPoint(Vector3.zero);
            Vector2 ex = (Vector2)t.TransformPoint(Vector3.right) - o, ey = (Vector2)t.TransformPoint(Vector3.up) - o;
            Build(o, ex, ey);
            _s.Bounds();
        }
        internal abstract void Build(Vector2 o, Vector2 ex, Vector2 ey);
        internal void Poly(Vector2[] local, Vector2 o, Vector2 ex, Vector2 ey)
        {
            if (_s.poly == null || _s.poly.Length != local.Length) _s.poly = new Vector2[local.Length];
            for (int i = 0; i < local.Length; i++) { var p = local[i] + _offset; _s.poly[i] = o + ex * p.x + ey * p.y; }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        [SerializeField] internal Vector2 _size = Vector2.one;
        readonly Vector2[] corners = new Vector2[4];
        public Vector2 size { get => _size; set { _size = value; _dirty = true; } }
        internal override void Build(Vector2 o, Vector2 ex, Vector2 ey)
        {
            float hx = _size.x / 2, hy = _size.y / 2;
            corners[0] = new Vector2(-hx, -hy); corners[1] = new Vector2(hx, -hy); corners[2] = new Vector2(hx, hy); corners[3] = new Vector2(-hx, hy);
            Poly(corners, o, ex, ey);
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        [SerializeField] internal Vector2[] _points = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };
        public Vector2[] points { get => (Vector2[])_points.Clone(); set { _points = (Vector2[])value.Clone(); _dirty = true; } }
        internal override void Build(Vector2 o, Vector2 ex, Vector2 ey) => Poly(_points, o, ex, ey);
    }

    public class CircleCollider2D : Collider2D
    {
        [SerializeField] internal float _radius = 0.5f;
        public float radius { get => _radius; set { _radius = value; _dirty = true; } }
        internal override void Build(Vector2 o, Vector2 ex, Vector2 ey)
        {
            _s.circle = true;
            _s.c = o + ex * _offset.x + ey * _offset.y;
            _s.r = _radius * Math.Max(ex.magnitude, ey.magnitude);
        }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public float distance { get; internal set; }
        public Vector2 point { get; internal set; }
    }

    public static class Physics2D
    {
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        internal static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        internal static int structureVersion;
        const float Cell = 1f, Margin = 0.02f, Slop = 1e-4f;
        static readonly Dictionary<long, List<Collider2D>> grid = new Dictionary<long, List<Collider2D>>();
        static readonly List<Collider2D> big = new List<Collider2D>(), bodyCols = new List<Collider2D>(), solidBodyCols = new List<Collider2D>(), found = new List<Collider2D>(), cands = new List<Collider2D>();
        static readonly HashSet<long> hits = new HashSet<long>();
        sealed class Contact { internal Collider2D a, b; internal bool trigger; }
        static Dictionary<long, Contact> contacts = new Dictionary<long, Contact>(), next = new Dictionary<long, Contact>();
        static int mark;

        internal static void Reset()
        {
            colliders.Clear(); bodies.Clear(); grid.Clear(); big.Clear(); bodyCols.Clear(); solidBodyCols.Clear(); contacts.Clear(); next.Clear();
        }

        internal static void Compact()
        {
            foreach (var c in colliders) if (c._destroyed && c._inGrid) GridRemove(c);
            colliders.RemoveAll(c => c._destroyed);
            bodies.RemoveAll(b => b._destroyed);
        }

        static int CellOf(float v) => (int)Math.Floor(v / Cell + 0.5f);
        static long Key(int x, int y) => ((long)x << 32) ^ (uint)y;
        static void GridAdd(Collider2D c)
        {
            var s = c._s;
            c._x0 = CellOf(s.minX + 1e-3f); c._x1 = CellOf(s.maxX - 1e-3f);
            c._y0 = CellOf(s.minY + 1e-3f); c._y1 = CellOf(s.maxY - 1e-3f);
            c._inGrid = true;
            if ((long)(c._x1 - c._x0 + 1) * (c._y1 - c._y0 + 1) > 4096) { big.Add(c); return; }
            for (int x = c._x0; x <= c._x1; x++)
                for (int y = c._y0; y <= c._y1; y++)
                {
                    if (!grid.TryGetValue(Key(x, y), out var l)) grid[Key(x, y)] = l = new List<Collider2D>();
                    l.Add(c);
                }
        }
        static void GridRemove(Collider2D c)
        {
            c._inGrid = false;
            if ((long)(c._x1 - c._x0 + 1) * (c._y1 - c._y0 + 1) > 4096) { big.Remove(c); return; }
            for (int x = c._x0; x <= c._x1; x++)
                for (int y = c._y0; y <= c._y1; y++)
                    if (grid.TryGetValue(Key(x, y), out var l)) l.Remove(c);
        }
        // Static colliders overlapping the box, each once, into `found`.
        static void Query(float minX, float minY, float maxX, float maxY)
        {
            found.Clear();
            mark++;
            int x0 = CellOf(minX), x1 = CellOf(maxX), y0 = CellOf(minY), y1 = CellOf(maxY);
            for (int x = x0; x <= x1; x++)
                for (int y = y0; y <= y1; y++)
                    if (grid.TryGetValue(Key(x, y), out var l))
                        foreach (var c in l) if (c._mark != mark) { c._mark = mark; found.Add(c); }
            foreach (var c in big) found.Add(c);
        }

        // Brings every collider's world shape, grid place and body up to date.
        internal static void Sync()
        {
            bodyCols.Clear(); solidBodyCols.Clear();
            foreach (var b in bodies) b._cols.Clear();
            foreach (var c in colliders)
            {
                var rb = c._destroyed ? null : c.attachedRigidbody;
                bool live = !c._destroyed && c._enabled && c._go._activeH;
                c._live = live;
                if (!live) { if (c._inGrid) GridRemove(c); continue; }
                c._body = rb;
                if (rb != null)
                {
                    if (c._inGrid) GridRemove(c);
                    c.UpdateShape();
                    bodyCols.Add(c);
                    if (!c.isTrigger) { solidBodyCols.Add(c); c._body._cols.Add(c); }
                    continue;
                }
                int ws = c.transform.WorldStamp;
                if (ws != c._stamp || c._dirty || !c._inGrid)
                {
                    if (c._inGrid) GridRemove(c);
                    c._stamp = ws; c._dirty = false;
                    c.UpdateShape();
                    GridAdd(c);
                }
            }
        }

        /// <summary>
        /// No gravity is applied anywhere in this stub, so a dynamic body only moves by the
        /// velocity it is given; in Unity a dynamic Rigidbody2D also falls under Physics2D.gravity
        /// scaled by its gravityScale, which defaults to 1.
        /// </summary>
        internal static void Simulate(float dt)
        {
            foreach (var b in bodies)
            {
                if (b._destroyed || !b._go._activeH) continue;
                if (!b.isKinematic)
                {
                    b.velocity *= 1f / (1f + b.drag * dt);
                    b.angularVelocity *= 1f / (1f + b.angularDrag * dt);
                }
                if (b.velocity.x == 0 && b.velocity.y == 0 && b.angularVelocity == 0) continue;
                var p = b.transform.position;
                if (b.angularVelocity != 0) b.rotation = b.rotation + b.angularVelocity * dt;
                b.transform.position = new Vector3(p.x + b.velocity.x * dt, p.y + b.velocity.y * dt, p.z);
            }
            Sync();
            hits.Clear();
            foreach (var b in bodies)
                if (!b.isKinematic && b._cols.Count > 0) Resolve(b);

            bodyCols.Sort((p, q) => p._s.minX.CompareTo(q._s.minX));
            next.Clear();
            foreach (var a in bodyCols)
            {
                Query(a._s.minX - Margin, a._s.minY - Margin, a._s.maxX + Margin, a._s.maxY + Margin);
                foreach (var s in found) Pair(a, s);
            }
            for (int i = 0; i < bodyCols.Count; i++)
            {
                var a = bodyCols[i];
                for (int j = i + 1; j < bodyCols.Count && bodyCols[j]._s.minX <= a._s.maxX + Margin; j++)
                    if (!ReferenceEquals(bodyCols[j]._body, a._body)) Pair(a, bodyCols[j]);
            }
            foreach (var kv in contacts)
                if (!next.TryGetValue(kv.Key, out var n) || n.trigger != kv.Value.trigger) Notify(kv.Value, false);
            foreach (var kv in next)
                if (!contacts.TryGetValue(kv.Key, out var o) || o.trigger != kv.Value.trigger) Notify(kv.Value, true);
            (contacts, next) = (next, contacts);
        }

        static long PairKey(Collider2D a, Collider2D b) => a._id < b._id ? ((long)a._id << 32) | (uint)b._id : ((long)b._id << 32) | (uint)a._id;

        static void Pair(Collider2D a, Collider2D b)
        {
            var sa = a._s; var sb = b._s;
            if (sa.minX > sb.maxX + Margin || sb.minX > sa.maxX + Margin || sa.minY > sb.maxY + Margin || sb.minY > sa.maxY + Margin) return;
            bool trigger = a.isTrigger || b.isTrigger;
            long key = PairKey(a, b);
            if (!trigger && !(Dyn(a) || Dyn(b))) return;
            float sep = Sep(sa, sb, out _);
            if (trigger ? sep < 0 : sep < Margin || hits.Contains(key))
                next[key] = contacts.TryGetValue(key, out var old) && old.trigger == trigger ? old : new Contact { a = a, b = b, trigger = trigger };
        }
        static bool Dyn(Collider2D c) => c._body != null && !c._body.isKinematic;

        // Messages go to the behaviours of the active side(s), disabled ones included, as in Unity.
        static void Notify(Contact c, bool enter)
        {
            // Only the Enter and Exit messages exist here, sent once when a contact starts or
            // ends; Unity also sends OnCollisionStay2D and OnTriggerStay2D on every physics step
            // for as long as the contact lasts.
            string m = c.trigger ? (enter ? "OnTriggerEnter2D" : "OnTriggerExit2D") : (enter ? "OnCollisionEnter2D" : "OnCollisionExit2D");
            if (c.a._go._activeH) Lifecycle.Send(c.a._go, m, c.trigger ? (object)c.b : new Collision2D { collider = c.b });
            if (c.b._go._activeH) Lifecycle.Send(c.b._go, m, c.trigger ? (object)c.a : new Collision2D { collider = c.a });
        }

        // Pushes a dynamic body out of the solid colliders it overlaps and drops the part of its velocity
        // that goes into them: a body moving into a wall stops against it. Another dynamic body takes
        // half of the push; walls and kinematic bodies come last and take none, so nothing ends in a wall.
        static void Resolve(Rigidbody2D b)
        {
            Push(b, Deepest(b, true) * 0.5f);
            for (int iter = 0; iter < 4; iter++)
            {
                var push = Deepest(b, false);
                if (push.x == 0 && push.y == 0) return;
                Push(b, push);
            }
        }
        static void Push(Rigidbody2D b, Vector2 push)
        {
            if (push.x == 0 && push.y == 0) return;
            var p = b.transform.position;
            b.transform.position = new Vector3(p.x + push.x, p.y + push.y, p.z);
            var n = push.normalized;
            float vn = Vector2.Dot(b.velocity, n);
            if (vn < 0) b.velocity -= n * vn;
            foreach (var c in b._cols) c.UpdateShape();
        }
        // The push out of the deepest overlap with dynamic bodies, or else with walls and kinematic bodies.
        static Vector2 Deepest(Rigidbody2D b, bool dynamic)
        {
            float x0 = float.MaxValue, y0 = float.MaxValue, x1 = float.MinValue, y1 = float.MinValue;
            foreach (var c in b._cols) { x0 = Math.Min(x0, c._s.minX); y0 = Math.Min(y0, c._s.minY); x1 = Math.Max(x1, c._s.maxX); y1 = Math.Max(y1, c._s.maxY); }
            cands.Clear();
            if (!dynamic)
            {
                Query(x0, y0, x1, y1);
                foreach (var s in found) if (!s.isTrigger) cands.Add(s);
            }
            foreach (var s in solidBodyCols)
                if (s._body != b && s._body.isKinematic != dynamic && s._s.minX <= x1 && s._s.maxX >= x0 && s._s.minY <= y1 && s._s.maxY >= y0) cands.Add(s);
            float worst = -Slop;
            Vector2 push = Vector2.zero;
            foreach (var s in cands)
                foreach (var c in b._cols)
                {
                    float sep = Sep(c._s, s._s, out Vector2 axis);
                    if (sep >= -Slop) continue;
                    hits.Add(PairKey(c, s));
                    if (sep < worst) { worst = sep; push = axis * -sep; }
                }
            return push;
        }

        // Largest gap along the separating axes (negative: the shapes overlap by that much); axis is
        // the direction that moves a away from b along that gap.
        internal static float Sep(Shape a, Shape b, out Vector2 axis)
        {
            if (a.circle && b.circle)
            {
                var d = a.c - b.c;
                float m = d.magnitude;
                axis = m > 1e-9f ? d / m : Vector2.up;
                return m - a.r - b.r;
            }
            if (a.circle) { float g = SepPolyCircle(b, a.c, a.r, out axis); axis = -axis; return g; }
            if (b.circle) return SepPolyCircle(a, b.c, b.r, out axis);
            axis = Vector2.zero;
            float best = Axes(a.normals, a, b, float.MinValue, ref axis);
            return best > Margin ? best : Axes(b.normals, a, b, best, ref axis);
        }
        // Stops early once the gap is past the contact margin: callers only compare below it.
        static float Axes(Vector2[] normals, Shape a, Shape b, float best, ref Vector2 axis)
        {
            foreach (var n in normals)
            {
                if (n.x == 0 && n.y == 0) continue;
                Project(a.poly, n, out float a0, out float a1);
                Project(b.poly, n, out float b0, out float b1);
                float g1 = b0 - a1, g2 = a0 - b1;
                if (Math.Max(g1, g2) > best) { best = Math.Max(g1, g2); axis = g1 > g2 ? -n : n; }
                if (best > Margin) return best;
            }
            return best;
        }
        static void Project(Vector2[] poly, Vector2 n, out float min, out float max)
        {
            min = float.MaxValue; max = float.MinValue;
            foreach (var p in poly) { float d = p.x * n.x + p.y * n.y; if (d < min) min = d; if (d > max) max = d; }
        }
        // Gap between a polygon and a circle; axis moves the polygon away from the circle.
        static float SepPolyCircle(Shape poly, Vector2 c, float r, out Vector2 axis)
        {
            var p = poly.poly;
            float best = float.MinValue, closest = float.MaxValue;
            Vector2 cv = c;
            axis = Vector2.up;
            for (int i = 0; i < p.Length; i++)
            {
                float dd = (p[i] - c).sqrMagnitude;
                if (dd < closest) { closest = dd; cv = p[i]; }
                if (poly.normals[i].x != 0 || poly.normals[i].y != 0) Gap(p, poly.normals[i], c, r, ref best, ref axis);
            }
            var ax = cv - c;
            if (ax.sqrMagnitude > 1e-18f) Gap(p, ax.normalized, c, r, ref best, ref axis);
            return best;
        }
        static void Gap(Vector2[] p, Vector2 n, Vector2 c, float r, ref float best, ref Vector2 axis)
        {
            Project(p, n, out float a0, out float a1);
            float cd = Vector2.Dot(c, n);
            float g1 = cd - r - a1, g2 = a0 - (cd + r);
            if (Math.Max(g1, g2) > best) { best = Math.Max(g1, g2); axis = g1 > g2 ? -n : n; }
        }

        internal static Shape Probe(Vector2 c, float r)
        {
            var s = new Shape { circle = true, c = c, r = r };
            s.Bounds();
            return s;
        }
        static List<Collider2D> Overlapping(Shape probe)
        {
            Sync();
            var r = new List<Collider2D>();
            foreach (var c in colliders)
                if (c._live && c._s.minX <= probe.maxX && probe.minX <= c._s.maxX && c._s.minY <= probe.maxY && probe.minY <= c._s.maxY && Sep(probe, c._s, out _) <= 0)
                    r.Add(c);
            return r;
        }

        // Only the start of the cast is tested: every collider overlapping the circle there, at distance 0.
        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction)
        {
            return Overlapping(Probe(origin, radius)).ConvertAll(c => new RaycastHit2D { collider = c, distance = 0, point = origin }).ToArray();
        }
        public static Collider2D[] OverlapPointAll(Vector2 point) => Overlapping(Probe(point, 0)).ToArray();
    }
}
