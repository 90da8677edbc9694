/*
 * Keeps a Button clickable only while every listed Item holds a non-null value, re-checking at
 * Awake and whenever any Item raises OnChange.
 */
namespace Helper.UI
{
    // Unity
    using UnityEngine;
    using UnityEngine.UI;

    [RequireComponent(typeof(Button))]
    public class ConfirmValueButton : MonoBehaviour
    {
        public Item[] items = null;
        private Button m_button = null;

        private void Awake()
        {
            m_button = GetComponent<Button>();
            for (int i = 0; i < items.Length; ++i)
            {
                items[i].OnChange += OnItemChanged;
            }

            SetButton();
        }

        private void OnItemChanged()
        {
            SetButton();
        }

        private void SetButton()
        {
            // The button starts enabled and any null value switches it off, so an empty items
            // array leaves it enabled.
            m_button.interactable = true;
            for (int i = 0; i < items.Length; ++i)
            {
                if (items[i].value == null)
                {
                    m_button.interactable = false;
                }
            }
        }
    }
}
