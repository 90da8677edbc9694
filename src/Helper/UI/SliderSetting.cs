/*
 * Base for settings backed by a Slider; value follows the slider at once, but OnChanged is
 * debounced and fires only after the slider has stayed still for 0.7 seconds.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Helper.UI
{
    [RequireComponent(typeof(Slider))]
    public abstract class SliderSetting : Setting
    {

        protected Slider m_slider;
        private float m_timer;

        protected virtual void Awake() {
            m_slider = GetComponent<Slider>();
            m_slider.onValueChanged.AddListener(OnValueChanged);
            value = m_slider.value;
        }

        public override void InitializeValue(object value) {
            base.InitializeValue(value);
            m_slider.value = (float)value;
        }

        protected virtual void OnValueChanged(float value) {
            this.value = value;
            // Each move restarts the countdown, so moves at 0.0 s and 0.5 s fire OnChanged once,
            // near 1.2 s.
            m_timer = 0.7f;
        }

        /// <summary>
        /// OnChanged fires on the frame where the countdown first reaches zero or below.
        /// </summary>
        protected virtual void Update() {
            if(m_timer > 0) {
                m_timer -= Time.deltaTime;
                if (m_timer <= 0) {
                    OnChanged();
                }
            }
        }
    }
}
