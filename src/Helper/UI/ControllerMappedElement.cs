/*
 * Lets a controller button act as a tap on this UI element by calling the element's own pointer
 * handlers directly. Awake caches the optional Selectable and every pointer handler on this
 * GameObject, so handlers added later are never reached. Each LateUpdate shows the icon only while
 * the element is interactable and the icon has a sprite. A press of the button in m_settings.code
 * then sends enter and down, and a release sends click, up and exit.
 */
using Helper.Input;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Helper.UI
{
    //==================================================================================================================================
    ///<summary>
    /// Component used for displaying controller icon above another UI elemement 
    ///</summary>
    //==================================================================================================================================
    public class ControllerMappedElement : MonoBehaviour
    {
        //================================================================================================================================== 
        //	[Variables]
        //================================================================================================================================== 

        ///<summary>
        /// the element to switch to target 
        ///</summary>
        [SerializeField] ControllerButton m_settings;
        ///<summary>
        /// name of the resources to display
        ///</summary>
        [SerializeField] Image m_icon;

        /// <summary>
        /// A null Selectable counts as always interactable.
        /// </summary>
        Selectable m_selectable;

        // events 
        IPointerDownHandler[] m_downHandlers;
        IPointerUpHandler[] m_upHandlers;
        IPointerEnterHandler[] m_enterHandlers;
        IPointerExitHandler[] m_exitHandlers;
        IPointerClickHandler[] m_clickHandlers;

        //================================================================================================================================== 
        //	[Functions]
        //================================================================================================================================== 

        void Awake()
        {
            m_selectable = GetComponent<Selectable>();
            m_downHandlers = GetComponents<IPointerDownHandler>();
            m_upHandlers = GetComponents<IPointerUpHandler>();
            m_enterHandlers = GetComponents<IPointerEnterHandler>();
            m_exitHandlers = GetComponents<IPointerExitHandler>();
            m_clickHandlers = GetComponents<IPointerClickHandler>();
            if (m_icon != null)
            {
                m_icon.gameObject.SetActive(false);
            }
        }

        void LateUpdate()
        {
            bool isInteractable = m_selectable == null || m_selectable.IsInteractable();
            if (m_icon != null)
            {
                m_icon.gameObject.SetActive(isInteractable && m_icon.sprite != null);
            }

            // While the element is not interactable the button is not read at all, so a release
            // during that time sends no click, up or exit.
            if (!isInteractable)
                return;

            if (SwitchBasicInput.GetButtonDown(m_settings.code))
            {
                // A fresh event is built with only pointerPress set. Its position stays at the
                // default, so handlers that test position see that value rather than a screen
                // point.
                PointerEventData eventData = new PointerEventData(EventSystem.current);
                eventData.pointerPress = gameObject;
                // Enter comes before down, matching the order a real pointer produces.
                for (int i = 0; i < m_enterHandlers.Length; i++)
                {
                    m_enterHandlers[i].OnPointerEnter(eventData);
                }
                for (int i = 0; i < m_downHandlers.Length; i++)
                {
                    m_downHandlers[i].OnPointerDown(eventData);
                }
            }
            if (SwitchBasicInput.GetButtonUp(m_settings.code))
            {
                PointerEventData eventData = new PointerEventData(EventSystem.current);
                eventData.pointerPress = gameObject;
                // Click, then up, then exit close the tap. Press and release are read
                // independently, so both can fire in the same frame.
                for (int i = 0; i < m_clickHandlers.Length; i++)
                {
                    m_clickHandlers[i].OnPointerClick(eventData);
                }
                for (int i = 0; i < m_upHandlers.Length; i++)
                {
                    m_upHandlers[i].OnPointerUp(eventData);
                }
                for (int i = 0; i < m_exitHandlers.Length; i++)
                {
                    m_exitHandlers[i].OnPointerExit(eventData);
                }
            }

        }

    }

}
