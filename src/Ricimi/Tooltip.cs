/*
 * Fades a tooltip's CanvasGroup to full opacity when the pointer enters this UI element and back
 * to zero when it leaves, each over fadeTime seconds.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Ricimi
{
    public class Tooltip : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public GameObject tooltip;
        public float fadeTime = 0.1f;

        public virtual void OnPointerEnter(PointerEventData eventData)
        {
            // Events that report any button other than Left are ignored, and the exit handler
            // makes the same check.
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }

            // The tooltip object needs a CanvasGroup for the fade.
            if (tooltip != null)
            {
                StartCoroutine(Utils.FadeIn(tooltip.GetComponent<CanvasGroup>(), 1, fadeTime));
            }
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            
            if (tooltip != null)
            {
                StartCoroutine(Utils.FadeOut(tooltip.GetComponent<CanvasGroup>(), 0, fadeTime));
            }
        }
    }
}
