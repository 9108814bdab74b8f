// Stand-in of the Unity engine: UI widgets that hold their values and fire their events.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        [SerializeField] internal Color _color = Color.white;
        public virtual Color color { get => _color; set => _color = value; }
        public Canvas canvas => gameObject.GetComponentInParent<Canvas>();
    }

    public class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        [SerializeField] internal string _text = "";
        public virtual string text { get => _text; set => _text = value ?? ""; }
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
    }

    public class RawImage : MaskableGraphic { }

    public struct ColorBlock
    {
        public Color normalColor, highlightedColor, pressedColor;
        public float colorMultiplier;
    }

    public class Selectable : UIBehaviour
    {
        public ColorBlock colors = new ColorBlock { normalColor = Color.white, highlightedColor = Color.white, pressedColor = Color.white, colorMultiplier = 1 };
        public bool interactable = true;
        /// <summary>
        /// Returns the flag alone; Unity's Selectable also gives false when an enclosing
        /// CanvasGroup blocks interaction.
        /// </summary>
        public virtual bool IsInteractable() => interactable;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable()) onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] internal bool _isOn;
        public bool isOn
        {
            get => _isOn;
            // No ToggleGroup here; in Unity a toggle in a group also switches the group's others
            // off.
            set { if (_isOn == value) return; _isOn = value; onValueChanged.Invoke(value); }
        }
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable()) isOn = !isOn;
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        [SerializeField] internal float _value;
        public float value
        {
            get => _value;
            set
            {
                // Clamps to 0..1 whatever the range; Unity clamps to minValue..maxValue and rounds
                // when wholeNumbers is set.
                float v = Mathf.Clamp01(value);
                if (_value == v) return;
                _value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }
        public class SubmitEvent : UnityEvent<string> { }
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();
        [SerializeField] internal string _text = "";
        public string text
        {
            get => _text;
            set
            {
                // No character limit or content validation is applied here, unlike Unity's
                // InputField.
                value ??= "";
                if (_text == value) return;
                _text = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public string text;
            public OptionData(string text) { this.text = text; }
        }
        public class DropdownEvent : UnityEvent<int> { }
        public DropdownEvent onValueChanged = new DropdownEvent();
        [SerializeField] internal List<OptionData> _options = new List<OptionData>();
        [SerializeField] internal int _value;
        public List<OptionData> options => _options;
        public int value
        {
            get => _value;
            set
            {
                if (_options.Count == 0) return;
                int v = Mathf.Clamp(value, 0, _options.Count - 1);
                if (_value == v) return;
                _value = v;
                onValueChanged.Invoke(v);
            }
        }
        // Nothing is drawn, so there is no caption to refresh.
        public void RefreshShownValue() { }
    }

    public class ScrollRect : UIBehaviour
    {
        public class ScrollRectEvent : UnityEvent<Vector2> { }
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();
        public RectTransform content;
    }
}
