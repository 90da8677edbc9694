/*
 * Treats the child Buttons as a single choice: the chosen button is made non-clickable and its
 * index becomes the value.
 */
namespace Helper.UI
{
    // Unity
    using UnityEngine;
    using UnityEngine.UI;

    public class MultipleChoice : Item
    {
        public int defaultButton;
        private Button[] m_buttons;

        private void Awake()
        {
            m_buttons = GetComponentsInChildren<Button>();
        }

        private void Start()
        {
            for(int i = 0; i < m_buttons.Length; ++i)
            {
                // Each closure needs its own copy, since otherwise all of them would share the one
                // loop variable.
                int value = i;
                m_buttons[i].onClick.AddListener(delegate { Select(value); });
            }
            // Raises Change at Start so listeners see the default; defaultButton must index an
            // existing button.
            Select(defaultButton);
        }

        private void Select(int index)
        {
            for (int i = 0; i < m_buttons.Length; ++i)
            {
                m_buttons[i].interactable = true;
            }

            m_buttons[index].interactable = false;
            m_value = index;
            Change();
        }
    }
}
