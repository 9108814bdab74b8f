/*
 * Toggles an Image between two sprites on each SwapSprite call, using a flag to remember which
 * sprite is shown.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Ricimi
{
    public class SpriteSwapper : MonoBehaviour
    {
        public Sprite enabledSprite;
        public Sprite disabledSprite;
        
        private Image m_image;
        /// <summary>
        /// Starts true, so the first SwapSprite shows disabledSprite and the second shows
        /// enabledSprite again.
        /// </summary>
        private bool m_swapped = true;
        
        public void Awake()
        {
            m_image = GetComponent<Image>();
        }
        
        public void SwapSprite()
        {
            if (m_swapped)
            {
                m_swapped = false;
                m_image.sprite = disabledSprite;
            }
            else
            {
                m_swapped = true;
                m_image.sprite = enabledSprite;
            }
        }
    }
}
