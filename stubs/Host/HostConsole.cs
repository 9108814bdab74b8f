// Stand-in for the Unity player: loads the start (MainScene), runs frames and plays typed commands as the user's input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Ricimi;

public class HostConsole
{
    public bool done;
    readonly TextWriter output;
    GameObject mouseTarget;
    Vector2 mouseWorld = new Vector2(float.NaN, float.NaN);

    public HostConsole() : this(Console.Out) { }

    public HostConsole(TextWriter output)
    {
        this.output = output;
        Engine.Reset();
        MainScene.Load();
        Engine.Frame();
    }

    // Runs one command line, then one frame; returns what they printed, Debug lines included.
    public string Execute(string line)
    {
        StringWriter text = new StringWriter();
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return "";
        TextWriter console = Console.Out;
        Console.SetOut(text);
        try {
            Try(text, () => Run(words, line.Trim(), text));
            // Unlike the Unity player, which keeps running frames by itself, time moves on here
            // only by this one frame after each command, or by wait.
            if (!done) Try(text, Engine.Frame);
        } finally {
            Console.SetOut(console);
        }
        output.Write(text.ToString());
        return text.ToString();
    }

    static void Try(TextWriter text, Action action)
    {
        try {
            action();
        } catch (Exception e) {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            text.WriteLine("error: " + e.Message);
        }
    }

    void Run(string[] words, string line, TextWriter text)
    {
        switch (words[0]) {
            case "click": Click(Resolve(Arg(words, 1))); break;
            case "type": Enter(Resolve(Arg(words, 1)), Regex.Match(line, @"^\S+\s+\S+\s?(.*)$").Groups[1].Value); break;
            case "set": Enter(Resolve(Arg(words, 1)), Arg(words, 2)); break;
            case "wait": Engine.Run(Number(Arg(words, 1))); break;
            case "mouse": Mouse(Number(Arg(words, 1)), Number(Arg(words, 2)), Arg(words, 3)); break;
            case "pointer": Pointer(ObjectOf(Resolve(Arg(words, 1))), Arg(words, 2)); break;
            case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), Arg(words, 1), true)); break;
            case "show": Show(text); break;
            case "quit": done = true; break;
            default: throw new Exception("unknown command: " + words[0]);
        }
    }

    static string Arg(string[] words, int index)
    {
        if (index >= words.Length) throw new Exception("missing argument " + index + " of " + words[0]);
        return words[index];
    }

    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    // REF: TypeName.member.member[index]...; the scene's object of that type (shown ones first), then fields,
    // properties and indices (a list's position, a dictionary's key, a transform's child).
    public static object Resolve(string reference)
    {
        MatchCollection parts = Regex.Matches(reference, @"\[([^\]]*)\]|[^.\[]+");
        string typeName = parts[0].Value;
        Type type = typeof(GameManager).Assembly.GetTypes().Concat(typeof(GameObject).Assembly.GetTypes())
            .FirstOrDefault(t => t.Name == typeName && typeof(UnityEngine.Object).IsAssignableFrom(t));
        if (type == null) throw new Exception("no type " + typeName);
        MethodInfo find = typeof(UnityEngine.Object).GetMethods().First(m => m.Name == "FindObjectsOfType" && m.IsGenericMethod && m.GetParameters().Length == 1);
        UnityEngine.Object[] found = ((Array)find.MakeGenericMethod(type).Invoke(null, new object[] { true })).Cast<UnityEngine.Object>().ToArray();
        object current = found.FirstOrDefault(o => ObjectOf(o).activeInHierarchy) ?? found.FirstOrDefault();
        if (current == null) throw new Exception("no " + typeName + " in the scene");
        foreach (Match part in parts.Cast<Match>().Skip(1)) {
            current = part.Value.StartsWith("[") ? Index(current, part.Groups[1].Value) : Member(current, part.Value);
            if (current == null || (current is UnityEngine.Object && !(UnityEngine.Object)current)) throw new Exception(reference + ": " + part.Value + " is null");
        }
        return current;
    }

    static object Member(object owner, string name)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (Type t = owner.GetType(); t != null; t = t.BaseType) {
            FieldInfo field = t.GetField(name, flags);
            if (field != null) return field.GetValue(owner);
            PropertyInfo property = t.GetProperty(name, flags);
            if (property != null && property.GetIndexParameters().Length == 0) return property.GetValue(owner);
        }
        throw new Exception(owner.GetType().Name + " has no " + name);
    }

    static object Index(object owner, string key)
    {
        if (owner is IDictionary) {
            foreach (DictionaryEntry entry in (IDictionary)owner) {
                if (entry.Key.ToString() == key) return entry.Value;
            }
            throw new Exception("no key " + key);
        }
        if (owner is IEnumerable && !(owner is string)) return ((IEnumerable)owner).Cast<object>().ElementAt(int.Parse(key));
        throw new Exception(owner.GetType().Name + " has no index");
    }

    static GameObject ObjectOf(object target)
    {
        if (target is GameObject) return (GameObject)target;
        if (target is Component) return ((Component)target).gameObject;
        throw new Exception(target.GetType().Name + " is not on the screen");
    }

    static T Shown<T>(object target) where T : Component
    {
        T widget = target as T ?? ObjectOf(target).GetComponent<T>();
        if (widget != null && !widget.gameObject.activeInHierarchy) throw new Exception(widget.name + " is not shown");
        return widget;
    }

    static void Click(object target)
    {
        BasicButton basicButton = Shown<BasicButton>(target);
        Button button = Shown<Button>(target);
        if (basicButton != null) basicButton.onClicked.Invoke();
        else if (button != null && !button.IsInteractable()) throw new Exception(button.name + " is not interactable");
        else if (button != null) button.onClick.Invoke();
        else throw new Exception(ObjectOf(target).name + " has no button");
    }

    static void Enter(object target, string value)
    {
        FancyInputField fancyInputField = Shown<FancyInputField>(target);
        InputField inputField = fancyInputField != null ? fancyInputField.inputField : Shown<InputField>(target);
        Toggle toggle = Shown<Toggle>(target);
        Slider slider = Shown<Slider>(target);
        Dropdown dropdown = Shown<Dropdown>(target);
        if (inputField != null) {
            inputField.text = value;
            inputField.onEndEdit.Invoke(value);
        } else if (toggle != null) {
            toggle.isOn = value == "on" || value == "true" || value == "1";
        } else if (slider != null) {
            slider.value = Number(value);
        } else if (dropdown != null) {
            int index = dropdown.options.FindIndex(o => o.text == value);
            if (index < 0) throw new Exception("no option " + value);
            dropdown.value = index;
        } else {
            throw new Exception(ObjectOf(target).name + " takes no input");
        }
    }

    // X Y in world units. down picks the object under the point (an entity, else the board, which lies over the
    // tiles); drag and up go to that object, as Unity's OnMouse messages do; pointer down/up go to the shown panel
    // handling them. An up elsewhere first drags there for a frame.
    void Mouse(float x, float y, string action)
    {
        bool moved = mouseWorld.x != x || mouseWorld.y != y;
        if (action == "up" && mouseTarget != null && moved) {
            // Unity sends OnMouseDrag every frame while the button is held; here it is sent only
            // on a drag command, or once before an up at a new point.
            Mouse(x, y, "drag");
            Engine.Frame();
        } else if (moved) {
            mouseWorld = new Vector2(x, y);
            Input.SetMousePosition(Camera.main.WorldToScreenPoint(new Vector3(x, y, 0)));
        }
        switch (action) {
            case "down":
                Collider2D[] hits = Physics2D.OverlapPointAll(new Vector2(x, y));
                // The pick goes by component: any entity first, then the board, then a tile,
                // whatever their depth or drawing order.
                Collider2D hit = hits.FirstOrDefault(c => c.GetComponent<EntityObject>() != null) ?? hits.FirstOrDefault(c => c.GetComponent<BoardGameObject>() != null)
                    ?? hits.FirstOrDefault(c => c.GetComponent<TileObject>() != null);
                mouseTarget = hit != null ? hit.gameObject : null;
                Send(mouseTarget, "OnMouseDown");
                PanelPointer("down");
                break;
            case "drag":
                Send(mouseTarget, "OnMouseDrag");
                break;
            case "up":
                Send(mouseTarget, "OnMouseUp");
                mouseTarget = null;
                PanelPointer("up");
                break;
            default: throw new Exception("mouse takes down, drag or up");
        }
    }

    static void Send(GameObject target, string message)
    {
        if (target == null || !target.activeInHierarchy) return;
        foreach (MonoBehaviour behaviour in target.GetComponents<MonoBehaviour>()) {
            for (Type t = behaviour.GetType(); t != typeof(MonoBehaviour); t = t.BaseType) {
                if (t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null) {
                    target.SendMessage(message);
                    return;
                }
            }
        }
    }

    static void PanelPointer(string action)
    {
        // Unity sends pointer down and up only to what lies under the pointer; here every shown
        // panel gets them, wherever the point is.
        foreach (Transform panel in GameManager.instance.menuManager.transform) {
            if (panel.gameObject.activeInHierarchy) Handle(panel.gameObject, action);
        }
    }

    static void Pointer(GameObject target, string action)
    {
        if (!target.activeInHierarchy) throw new Exception(target.name + " is not shown");
        for (Transform t = target.transform; t != null; t = t.parent) {
            if (Handle(t.gameObject, action)) return;
        }
        throw new Exception(target.name + " takes no pointer " + action);
    }

    static bool Handle(GameObject target, string action)
    {
        PointerEventData data = new PointerEventData(null) { position = Input.mousePosition, button = PointerEventData.InputButton.Left };
        bool handled = false;
        foreach (MonoBehaviour handler in target.GetComponents<MonoBehaviour>()) {
            if (!handler.isActiveAndEnabled) continue;
            switch (action) {
                case "enter": if (handler is IPointerEnterHandler) { ((IPointerEnterHandler)handler).OnPointerEnter(data); handled = true; } break;
                case "exit": if (handler is IPointerExitHandler) { ((IPointerExitHandler)handler).OnPointerExit(data); handled = true; } break;
                case "click": if (handler is IPointerClickHandler) { ((IPointerClickHandler)handler).OnPointerClick(data); handled = true; } break;
                case "down": if (handler is IPointerDownHandler) { ((IPointerDownHandler)handler).OnPointerDown(data); handled = true; } break;
                case "up": if (handler is IPointerUpHandler) { ((IPointerUpHandler)handler).OnPointerUp(data); handled = true; } break;
                default: throw new Exception("pointer takes enter, exit, click, down or up");
            }
        }
        return handled;
    }

    // The screen as text: each shown panel with its texts, inputs, toggles, sliders, dropdowns and buttons, then the board's entities.
    static void Show(TextWriter text)
    {
        foreach (Transform panel in GameManager.instance.menuManager.transform) {
            if (!panel.gameObject.activeInHierarchy) continue;
            text.WriteLine(panel.name);
            List<string> buttons = new List<string>();
            foreach (MonoBehaviour widget in panel.GetComponentsInChildren<MonoBehaviour>()) {
                string value = widget is Text ? ((Text)widget).text.TrimEnd('\n').Replace("\n", "\n    ")
                    : widget is InputField ? "[" + ((InputField)widget).text + "]"
                    : widget is Toggle ? (((Toggle)widget).isOn ? "on" : "off")
                    : widget is Slider ? ((Slider)widget).value.ToString(CultureInfo.InvariantCulture)
                    : widget is Dropdown ? "<" + (((Dropdown)widget).options.Count > 0 ? ((Dropdown)widget).options[((Dropdown)widget).value].text : "") + ">" : null;
                if (widget is Button || widget is BasicButton) buttons.Add(PathOf(widget.transform, panel));
                else if (!string.IsNullOrEmpty(value)) text.WriteLine("  " + PathOf(widget.transform, panel) + ": " + value);
            }
            if (buttons.Count > 0) text.WriteLine("  buttons: " + string.Join(", ", buttons.GroupBy(b => b).Select(g => g.Count() > 1 ? g.Key + " x" + g.Count() : g.Key)));
        }
        foreach (EntityObject entity in GameManager.instance.boardManager.entities.Values.Distinct()) {
            if (entity == null || !entity.gameObject.activeInHierarchy) continue;
            Vector3 p = entity.transform.position;
            Player player = entity as Player;
            text.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} {1} at {2:0.##}, {3:0.##}{4}", entity._real_type, entity.id, p.x, p.y, player != null && player.bot != null ? " bot " + player.bot.id : ""));
        }
    }

    static string PathOf(Transform t, Transform panel) => t == panel ? panel.name : t.parent == panel ? t.name : PathOf(t.parent, panel) + "/" + t.name;
}
