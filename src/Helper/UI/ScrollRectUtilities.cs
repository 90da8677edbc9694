/*
 * Gives the ScrollRect on this object a callable reset that moves its content back to anchored
 * position zero.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Helper.UI
{
    [RequireComponent(typeof(ScrollRect))]
    public class ScrollRectUtilities : MonoBehaviour
    {
        private ScrollRect m_scrollRect;

        private void Awake()
        {
            // Cached once; RequireComponent guarantees the ScrollRect exists.
            m_scrollRect = GetComponent<ScrollRect>();
        }

        public void ResetValue()
        {
            m_scrollRect.content.anchoredPosition = Vector2.zero;
        }
    }
}
