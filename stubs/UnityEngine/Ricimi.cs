// Stand-in of the Ricimi UI kit: the pieces the game uses and the kit's sources here lack.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Ricimi
{
    public class BasicButton : MonoBehaviour, IPointerClickHandler
    {
        public UnityEvent onClicked = new UnityEvent();
        public virtual void OnPointerClick(PointerEventData eventData) => onClicked.Invoke();
    }

    public class Popup : MonoBehaviour
    {
        public void Open() => gameObject.SetActive(true);
        public void Close() => gameObject.SetActive(false);
    }

    public static class Transition
    {
        public static void LoadLevel(string scene, float duration, Color color) => Debug.Log("Transition.LoadLevel " + scene + " " + duration + " " + color);
    }
}
