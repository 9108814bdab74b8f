/*
 * At start, moves the object to the world point of the screen's bottom-left corner and sets its
 * local scale to the world coordinates of the top-right corner.
 */
using UnityEngine;
using Ricimi;

public class FancyOverlay : MonoBehaviour
{
    protected RectTransform rectTransform;

    void Start()
    {
        rectTransform = GetComponent<RectTransform>();
        var topRightCoords = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height));
        transform.position = Camera.main.ScreenToWorldPoint(new Vector3(0, 0));
        var scaleRect = rectTransform.rect;
        scaleRect.width = topRightCoords.x;
        scaleRect.height = topRightCoords.y;
        transform.localScale = topRightCoords;
    }

    void Update()
    {
    }
}
