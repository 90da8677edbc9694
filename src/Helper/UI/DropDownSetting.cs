/*
 * Base for settings backed by a Dropdown, mirroring its selected index into the inherited value
 * and reporting each change immediately through OnChanged.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Helper.UI {
    [RequireComponent(typeof(Dropdown))]
    public abstract class DropDownSetting : Setting
    {

        protected Dropdown m_dropdown;

        protected virtual void Awake() {
            m_dropdown = GetComponent<Dropdown>();
            m_dropdown.onValueChanged.AddListener(OnValueChanged);
            value = m_dropdown.value;
        }

        public override void InitializeValue(object value) {
            base.InitializeValue(value);
            // The value must be a boxed int; any other boxed type makes this unboxing cast throw.
            m_dropdown.value = (int)value;
        }

        protected virtual void OnValueChanged(int value) {
            this.value = value;
            OnChanged();
        }

    }
}
