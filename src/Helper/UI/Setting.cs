using UnityEngine;

namespace Helper.UI
{
    public abstract class Setting : MonoBehaviour
    {
        public object value { get; protected set; }
        public event System.Action OnChange = null;

        public virtual void InitializeValue(object value) {
            this.value = value;
        }

        protected void OnChanged() {
            if (OnChange != null) {
                OnChange();
            }
        }
    }
}
