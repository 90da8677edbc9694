namespace Frankenstein.PlayMaker.Actions
{
    using HutongGames.PlayMaker;
    using UnityEngine;
    using UnityEngine.Audio;
    using System.Collections.Generic;
    using System.Collections;
#if UNITY_EDITOR
    using UnityEditor;
#endif

    public class SetMixerProperty : FsmStateAction
    {
        public AudioMixer mixer;
        public string propertyName;
        public FsmAnimationCurve transition;
        private float timer;
        public bool everyFrame;

        public FsmBool fadeOtherParam;
        public FsmAnimationCurve otherParamsTransition;
        public string[] excludedOthers;

        private float InitialValue;
        private float currentValue;
        private float othersValue;

        private List<string> otherPropertyNames;
        private List<string> otherPropertyNamesTemp;
        private List<float> otherInitialValuesTemp;

        public FsmEvent finishEvent;

        public FsmFloat value = 1;
        public FsmFloat fadeTime = 1f;
        public FsmFloat otherParamValue = 1;

        float delayFadeOut = 0.1f;

        public override void Reset()
        {
            base.Reset();
            value = 1;
            fadeTime = 1f;
            transition = new FsmAnimationCurve();
            transition.curve = AnimationCurve.Linear(0, 0, 1, 1);
            fadeOtherParam = true;
            otherParamValue = 0;
            otherParamsTransition = new FsmAnimationCurve();
            otherParamsTransition.curve = AnimationCurve.Linear(0, 1, 1, 0);
            excludedOthers = new string[0];
        }

        public override void Awake()
        {
            base.Awake();

            if(fadeOtherParam.Value)
            {
                otherPropertyNames = new List<string>(GetAllExposedParams() ?? new string[0]);
                otherPropertyNames.Remove(propertyName);
                otherPropertyNames.Remove("Master_Volume");

                for (int i = 0; i < excludedOthers.Length; i++)
                {
                    if (otherPropertyNames.Contains(excludedOthers[i]))
                    {
                        otherPropertyNames.Remove(excludedOthers[i]);
                    }
                }

                otherPropertyNamesTemp = new List<string>();
                otherInitialValuesTemp = new List<float>();
            }
            else otherPropertyNames = new List<string>();

            if (propertyName == "Master_Volume") StartCoroutine(ResetMasterVolume());
        }

        IEnumerator ResetMasterVolume()
        {
            yield return null;
            mixer.SetFloat(propertyName, 0);
        }

        public override void OnEnter()
        {
            base.OnEnter();

            timer = 0;

            mixer.GetFloat(propertyName, out currentValue);
            currentValue = GetInverseRemapedValue(currentValue);

            InitialValue = currentValue;

            if (fadeOtherParam.Value)
            {
                otherPropertyNamesTemp.Clear();
                otherInitialValuesTemp.Clear();

                float temp = 0;

                for (int i = 0; i < otherPropertyNames.Count; i++)
                {
                    bool found = mixer.GetFloat(otherPropertyNames[i], out temp);

                    temp = GetInverseRemapedValue(temp);

                    if (found && temp != 0)
                    {
                        otherPropertyNamesTemp.Add(otherPropertyNames[i]);
                        otherInitialValuesTemp.Add(temp);
                    }
                }
            }

            Set();

            if (!everyFrame && fadeTime.Value == 0) PreFinish();
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            Set();

            if ((timer >= 1 + delayFadeOut)) PreFinish();
        }

        void Set()
        {
            if (fadeTime.Value <= 0) currentValue = value.Value;
            else
            {
                timer += Time.deltaTime / fadeTime.Value;

                currentValue = Mathf.Lerp(InitialValue, value.Value, transition.curve.Evaluate(timer));
                othersValue = otherParamsTransition.curve.Evaluate(timer - delayFadeOut);
            }

            mixer.SetFloat(propertyName, GetRemapedValue(currentValue));

            if (fadeOtherParam.Value)
            {
                for (int i = 0; i < otherPropertyNamesTemp.Count; i++)
                {
                    mixer.SetFloat(otherPropertyNamesTemp[i], GetRemapedValue(othersValue * otherInitialValuesTemp[i]));
                }
            }
        }

        public float GetRemapedValue(float val)
        {
            val = Mathf.Clamp(val, 0, 2);

            if (val < 1) return val.Remap(0, 1, -80, 0);
            else return val.Remap(1, 2, 0, 20);
        }

        public float GetInverseRemapedValue(float val)
        {
            if (val < 0) val = Mathf.InverseLerp(-80, 0, val);
            else
            {
                val = Mathf.InverseLerp(0, 20, val);
                val++;
            }

            return val;
        }

        public string[] GetAllExposedParams()
        {
            if (mixer == null) return null;

            AudioMixersProperties obj = Resources.Load<AudioMixersProperties>(AudioMixersProperties.resourcePath);

            for (int i = 0; i < obj.mixersNames.Count; i++)
            {
                if (obj.mixersNames[i].mixer != mixer) continue;

                return obj.mixersNames[i].properties.ToArray();
            }

            Debug.LogError("AudioMixerProperties not found. Please use the commant 'Tools/Audio Mixers/WriteExposedParametersToScriptable' to write it.", Fsm.OwnerObject);

            return null;
        }

        void PreFinish()
        {
            if (finishEvent != null) Fsm.Event(finishEvent);
            Finish();
        }
    }
}
