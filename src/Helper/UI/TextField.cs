/*
 * Exposes an InputField's text as its value, updating it and raising Change on every edit; the
 * value stays null until the first edit.
 */
namespace Helper.UI
{
    // Unity
    using UnityEngine;
    using UnityEngine.UI;

    public class TextField : Item
    {
        private InputField m_field = null;

        private void Awake()
        {
            m_field = GetComponentInChildren<InputField>();
            m_field.onValueChanged.AddListener(OnValueChange);
        }

        private void OnValueChange(string text)
        {
            m_value = text;
            Change();
        }
    }
}
