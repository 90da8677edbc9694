/*
 * Base for input widgets: a subclass stores its current value in m_value and calls Change so
 * subscribers re-read value.
 */
namespace Helper.UI
{
    // Unity
    using UnityEngine;

    public abstract class Item : MonoBehaviour
    {
        protected object m_value = null;

        public object value { get { return m_value;  } }
        public event System.Action OnChange = null;
        protected void Change()
        {
            if (OnChange != null)
            {
                OnChange();
            }
        }
    }
}
