/*
 * Checks a child InputField's text against a regular expression. Each edit updates the error state
 * and restarts a one-second timer that Update runs. Ending the edit, or a second without typing,
 * re-checks with the message allowed. Start hooks the field's events and disables the component,
 * so Update only runs while that timer is live.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Text.RegularExpressions;

namespace Helper.UI
{
	public class InputValidation : MonoBehaviour
	{
		public UnityEvent onShowErrorMessage;
		public UnityEvent onHideErrorMessage;

		public string pattern;

		protected bool m_error;

		private InputField m_inputField;
		private float m_timer;

		public bool error { get { return m_error; } }

		public InputField inputField { get { return m_inputField; } }

		protected virtual void Awake()
		{
			m_inputField = GetComponentInChildren <InputField>();
		}

		protected virtual void Start()
		{
			m_inputField.onEndEdit.AddListener(OnLostFocus);
			m_inputField.onValueChanged.AddListener(OnValueChanged);

			enabled = false;
		}

		public virtual void OnValueChanged(string text)
		{
			// Checks without showing the message, so typing only hides it.
			m_error = !IsValid(text, false);
			enabled = true;
			m_timer = 0;
		}

		public virtual void OnLostFocus(string text)
		{
			m_error = !IsValid(text, true);
			enabled = false;
		}

		protected virtual void OnStopWriting()
		{
			m_error = !IsValid(m_inputField.text, true);
		}

		protected virtual bool IsValid (string text, bool errorMessage)
		{
			onHideErrorMessage.Invoke();

			// Empty text counts as an error but never shows the message.
			if(string.IsNullOrEmpty(text))
				return false;

			if(!Regex.IsMatch(text, pattern))
			{
				if(errorMessage)
					onShowErrorMessage.Invoke();

				return false;
			}

			return true;
		}

		protected virtual void Update()
		{
			m_timer += Time.deltaTime;

			// Fires once per pause; keys pressed every 0.4 s keep resetting the timer.
			if(m_timer > 1)
			{
				OnStopWriting();
				enabled = false;
			}
		}
	}
}
