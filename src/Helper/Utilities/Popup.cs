/*
 * Shows a single modal message box or yes-no box, built from a prefab loaded from Resources, and
 * reports the user's answer through a bool callback. Activate enables the object, sets the text,
 * turns on the buttons for the chosen Type and resizes the panel to fit the text. OnEnable then
 * plays the show animations one frame later. OK and Confirm report true, while Cancel and the
 * background report false. Either answer clears the callback and rewinds the animations, with
 * Deactivate passed to the first animation's rewind. Escape triggers the action matching the
 * current Type while m_escapeHide is set.
 */
using System.Collections;
using System.Collections.Generic;
using System;

using Helper.Animation;

using UnityEngine;
using UnityEngine.UI;

namespace Helper.Utilities
{
	public class Popup : MonoBehaviour
	{
		private static Popup m_instance;
		
		[SerializeField]
		private Button m_ok;
		[SerializeField]
		private Button m_confirm;
		[SerializeField]
		private Button m_cancel;
		
		[SerializeField]
		private Button m_background;
		[SerializeField]
		private Text m_text;
		[SerializeField]
		private RectTransform m_popupRectTransform;
		
		[SerializeField]
		private AnimationBase[] m_animations;
		
		private System.Action<bool> m_callback;
		
		private float m_buttonHeight;

        private System.Action m_escapeAction;
        /// <summary>
        ///  Should the popup disappear when escape key is pressed?
        /// </summary>
        [SerializeField]
        private bool m_escapeHide = true;

		public enum Type
		{
			MessageBox,
			ValidationBox
		}
		
		public static Popup instance
		{
			get
			{
				if(m_instance == null)
				{
					// If no prefab exists at that Resources path, instance stays null and the load
					// is tried again on the next access.
					GameObject go = Resources.Load<GameObject>("Prefabs/Popup");
					if(go != null)
					{
						m_instance = Instantiate(go).GetComponent<Popup>();
					}
				}
					
				return m_instance;
			}
		}
		
		private void Awake()
		{
			if(m_instance == null)
			{
				m_instance = this;
				DontDestroyOnLoad(gameObject);
			}
			else
			{
				DestroyImmediate(gameObject);
				return;
			}
			
			// OK and Confirm both report true, so callers cannot tell which one was pressed. A
			// click on the background button counts as Cancel and reports false.
			m_ok.onClick.AddListener(Validate);
			m_confirm.onClick.AddListener(Validate);
			
			m_cancel.onClick.AddListener(Cancel);
			m_background.onClick.AddListener(Cancel);
			
			// The button height is read once here and reused by every Activate.
			m_buttonHeight = m_ok.GetComponent<RectTransform>().rect.height;
			// Deactivating here means a freshly instantiated prefab stays hidden until Activate is
			// called.
			Deactivate();
		}
		
		private void OnEnable()
		{
			// The animations wait one frame because OnEnable fires inside Activate's
			// SetActive(true), before the text and panel height are set.
			StartCoroutine("Wait");
		}

        private void Update()
        {
            if (!m_escapeHide)
                return;

            if(UnityEngine.Input.GetKeyUp(KeyCode.Escape) && m_escapeAction != null)
            {
                m_escapeAction();
            }
        }

        private IEnumerator Wait()
		{
			yield return null;
			for(int i = 0; i < m_animations.Length; ++i)
			{
				m_animations[i].Play();
			}
		}
		
		public void Activate(string message)
		{
			Activate(message, Type.MessageBox);
		}
		
		public void Activate(string message, Type type)
		{
			Activate(message, type, null);
		}
		
		public void Activate(string message, Type type, System.Action<bool> callback)
		{
			gameObject.SetActive(true);
			
			// A new Activate replaces any pending callback without invoking it.
			m_callback = callback;
			m_text.text = message;

            switch(type)
            {
                case Type.MessageBox:
					m_ok.gameObject.SetActive(true);
                    m_escapeAction = Validate;
                    break;

                case Type.ValidationBox:
					m_confirm.gameObject.SetActive(true);
					m_cancel.gameObject.SetActive(true);
                    m_escapeAction = Cancel;
                    break;
            }
			
			m_text.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, m_text.preferredHeight);
			
			// Example: text anchored at y -30, with a preferred height of 100 and buttons 40 high,
			// gives 60 + 100 + 20 + 40 = 220.
			float height = Mathf.Abs(m_text.rectTransform.anchoredPosition.y) * 2f + m_text.preferredHeight + 20f + m_buttonHeight;
			
			m_popupRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
		}
		
		private void Hide()
		{
			// Clearing the callback first means a second click during the rewind reaches Hide
			// without reporting another answer.
			m_callback = null;
			for(int i = 0; i < m_animations.Length; ++i)
			{
				if(i == 0)
					m_animations[i].Rewind(Deactivate);
				else
					m_animations[i].Rewind();
			}
		}
		
		private void Validate()
		{
			if(m_callback != null) m_callback(true);
			Hide();
		}
		
		private void Cancel()
		{
			if(m_callback != null) m_callback(false);
			Hide();
		}
		
		private void Deactivate()
		{
			// Every button is turned off so that the next Activate shows only the buttons for its
			// Type.
			m_ok.gameObject.SetActive(false);
			
			m_confirm.gameObject.SetActive(false);
			m_cancel.gameObject.SetActive(false);
			
			gameObject.SetActive(false);
		}
	}
}
