/*
 * Opens popupPrefab as a child of the canvas found by name in Start, starting it at zero scale
 * before its Popup component's Open runs.
 */
using UnityEngine;

namespace Ricimi
{
    public class PopupOpener : MonoBehaviour
    {
        public GameObject popupPrefab;

        protected Canvas m_canvas;

        protected void Start()
        {
            // OpenPopup needs this lookup to have run; if no object has that name, Find returns
            // null and GetComponent throws.
            m_canvas = GameObject.Find("MenuManagerCanvas").GetComponent<Canvas>();
        }

        public virtual void OpenPopup()
        {
            var popup = Instantiate(popupPrefab);
            popup.SetActive(true);
            popup.transform.localScale = Vector3.zero;
            popup.transform.SetParent(m_canvas.transform, false);
            popup.GetComponent<Popup>().Open();
        }
    }
}
