/*
 * Tints the first Text on this object or its children by pointer state, using the normal,
 * highlighted and pressed colors. Two flags record whether the pointer is over the element and
 * whether it is held down. Entering while held therefore shows pressed, and releasing while still
 * over the element shows highlighted. Each handler calls the EventTrigger base first so inspector
 * entries still run, and every color change is skipped when no Text was found.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Helper.UI
{
    ///<summary>
    /// Change the text color when hit 
    ///</summary>
    [RequireComponent(typeof(Button))]
    public class TextColorTransitionButton : EventTrigger
    {
        //================================================================================================================================== 
        //	[Variables]
        //================================================================================================================================== 
        ///<summary>
        /// color before being hit
        ///</summary>
        public Color normal;
        ///<summary>
        /// when the mouse is over 
        ///</summary>
        public Color highlighted;
        ///<summary>
        /// button pressed 
        ///</summary>
        public Color pressed;
        ///<summary>
        /// the text to edit 
        ///</summary>
        Text m_text;
        /// <summary>
        /// True between pointer enter and exit.
        /// </summary>
        bool m_highlighted;
        /// <summary>
        /// True between pointer down and up.
        /// </summary>
        bool m_pressed;
        //================================================================================================================================== 
        //	[Functions]
        //================================================================================================================================== 
        void Awake()
        {
            // GetComponentInChildren checks this object first, then its children. The text starts
            // in the normal color.
            m_text = GetComponentInChildren<Text>();
            if (m_text != null)
            {
                m_text.color = normal;
            }
        }
        ///<summary>
        /// when the mouse enter 
        ///</summary>
        public override void OnPointerEnter(PointerEventData eventData)
        {
            base.OnPointerEnter(eventData);
            if (m_text != null)
            {
                // Re-entering while still held shows the pressed color again.
                if (m_pressed)
                {
                    m_text.color = pressed;
                }
                else
                {
                    m_text.color = highlighted;
                }
            }
            m_highlighted = true;
        }
        //----------------------------------------------------------------------------------------------------------------------------------
        ///<summary>
        /// pointer down
        ///</summary>
        public override void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
            if (m_text != null)
            {
                m_text.color = pressed;
            }
            m_pressed = true;
        }
        //----------------------------------------------------------------------------------------------------------------------------------

        ///<summary>
        /// when leaving pointer 
        ///</summary>
        public override void OnPointerUp(PointerEventData eventData)
        {
            base.OnPointerUp(eventData);
            if (m_text != null)
            {
                // A release returns to highlighted only if the pointer is still over the element,
                // otherwise to normal.
                if (m_highlighted)
                {
                    m_text.color = highlighted;
                }
                else
                {
                    m_text.color = normal;
                }
            }
            m_pressed = false;
        }
        //----------------------------------------------------------------------------------------------------------------------------------
        ///<summary>
        /// when leaving the focus 
        ///</summary>
        public override void OnPointerExit(PointerEventData eventData)
        {
            base.OnPointerExit(eventData);
            if (m_text != null)
            {
                // Leaving always shows normal, even while held. The press stays recorded, so
                // re-entering restores the pressed color.
                m_text.color = normal;
            }
            m_highlighted = false;
        }
    }
}
