/*
 * Keeps a button disabled until every listed field and active validated input has text and no
 * active validated input reports an error. This is re-checked every frame.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Helper.UI
{
	[RequireComponent(typeof(Button))]
	public class InputValidationButton : MonoBehaviour
	{
		public InputValidation[] inputs;
		public InputField[] fields;

		private Button m_button;

		private void Awake()
		{
			m_button = GetComponent<Button>();
			m_button.interactable = false;
		}

		private void Update()
		{
			m_button.interactable = !AreFieldsEmpty() && !Errors();
		}

		private bool AreFieldsEmpty()
		{
			// Inactive validation objects are skipped, so a hidden input never blocks the button.
			for(int i = 0; i < inputs.Length; i++)
				if(inputs[i].gameObject.activeSelf && string.IsNullOrEmpty(inputs[i].inputField.text))
					return true;

			for(int i = 0; i < fields.Length; i++)
				if(string.IsNullOrEmpty(fields[i].text))
					return true;

			return false;
		}

		private bool Errors()
		{
			for(int i = 0; i < inputs.Length; i++)
				if(inputs[i].gameObject.activeSelf && inputs[i].error)
					return true;

			return false;
		}
	}
}
