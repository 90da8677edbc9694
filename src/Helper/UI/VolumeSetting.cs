/*
 * Slider setting that drives an exposed AudioMixer parameter, applying the volume on Awake, on
 * initialization and on every slider move.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace Helper.UI
{
    public class VolumeSetting : SliderSetting
    {
        public AudioMixerGroup group;
        public string parameter;
        public float min;
        public float max;

        protected override void Awake() {
            base.Awake();
            SetVolume(m_slider.value);
        }

        public override void InitializeValue(object value) {
            base.InitializeValue(value);
            SetVolume((float)value);
        }

        protected override void OnValueChanged(float value) {
            base.OnValueChanged(value);
            SetVolume(value);
        }

        /// <summary>
        /// A value of 0 sets -80 instead of min; other values interpolate with Mathf.Lerp, which
        /// clamps to 0..1, so min -40, max 0 and 0.5 give -20.
        /// </summary>
        private void SetVolume(float value) {
            if(value == 0) {
                group.audioMixer.SetFloat(parameter, -80);
            }
            else {
                group.audioMixer.SetFloat(parameter, Mathf.Lerp(min, max, value));
            }
        }
    }

}
