/*
 * Makes a UI image react to the pointer. Entering halves its alpha and remembers the previous
 * color, leaving restores that color, and a click raises onClick with eventId so listeners can
 * tell the images apart.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class LineImage : CTBaseMonoBehavior, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler {

    private bool isOver;
    private Color color;
    private Image image;

    public class LineImageInteractionEvent : UnityEvent<string> { }

    public LineImageInteractionEvent onClick = new LineImageInteractionEvent();

    public string eventId;

    void Start()
    {
        image = GetComponent<Image>();
    }

    public override string _class_name { get { return "LineImage"; } }

    // Update is called once per frame
    void Update()
    {

    }

    #region IPointerEnterHandler implementation

    public void OnPointerEnter(PointerEventData eventData)
    {
        isOver = true;
        color = image.color;
        Color fadedColor = image.color;
        // Example: an alpha of 0.8 becomes 0.4, and the saved color brings back 0.8 on exit.
        fadedColor.a = image.color.a * 0.5f;
        image.color = fadedColor;
    }

    #endregion

    #region IPointerExitHandler implementation

    public void OnPointerExit(PointerEventData eventData)
    {
        isOver = false;
        this.image.color = color;
    }

    #endregion

    #region IPointerClickHandler implementation

    public void OnPointerClick(PointerEventData eventData)
    {
        onClick.Invoke(eventId);
    }
    #endregion
}
