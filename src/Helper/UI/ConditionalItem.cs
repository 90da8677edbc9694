/*
 * Shows or hides the Reorderable on the same object based on a set of input Items. Each
 * Condition's Item raises OnChange, and every change re-checks all conditions, activating the
 * Reorderable only when all of them hold. Nothing is checked at Awake, so visibility stays as the
 * Reorderable sets it until some Item first changes.
 */
namespace Helper.UI
{
    // Unity
    using UnityEngine;

    // C# Libs

    public class ConditionalItem : MonoBehaviour
    {
        [SerializeField]
        private Condition[] m_conditions;
        private Reorderable m_item;

        private void Awake()
        {
            m_item = GetComponent<Reorderable>();
            for (int i = 0; i < m_conditions.Length; ++i)
            {
                m_conditions[i].item.OnChange += OnConditionChange;
            }
        }

        private void OnConditionChange()
        {
            bool lValue = true;
            for (int i = 0; i < m_conditions.Length; ++i)
            {
                if (!m_conditions[i].IsTrue())
                {
                    lValue = false;
                }
            }

            if (m_item != null)
            {
                m_item.SetActive(lValue);
            }
        }

        [System.Serializable]
        public class Condition
        {
            public Item item;
            public bool not = false;
            public string value;

            /// <summary>
            /// Compares the Item's value as text: a MultipleChoice holding index 2 matches value
            /// "2". A null value gives false even when not is set.
            /// </summary>
            public bool IsTrue()
            {
                if (item.value != null)
                {
                    if (not)
                    {
                        return item.value.ToString() != value;
                    }
                    else
                    {
                        return item.value.ToString() == value;
                    }
                }
                return false;
            }
        }
    }
}
