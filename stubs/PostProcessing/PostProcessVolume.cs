// Stand-in for PostProcessing v2's PostProcessVolume and PostProcessProfile: values kept, nothing rendered.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.Rendering.PostProcessing
{
    public sealed class PostProcessVolume : MonoBehaviour
    {
        public PostProcessProfile sharedProfile;
        public bool isGlobal;
        public float blendDistance;
        [Range(0f, 1f)] public float weight = 1f;
        public float priority;
        PostProcessProfile m_profile;

        // As in Unity, reading profile gives this volume its own copy of the shared profile.
        public PostProcessProfile profile
        {
            get
            {
                if (m_profile == null && sharedProfile != null)
                {
                    m_profile = Instantiate(sharedProfile);
                    for (int i = 0; i < m_profile.settings.Count; i++) m_profile.settings[i] = Instantiate(m_profile.settings[i]);
                }
                else if (m_profile == null) m_profile = ScriptableObject.CreateInstance<PostProcessProfile>();
                return m_profile;
            }
            set { m_profile = value; }
        }

        // The profile the volume renders with: its own copy once one was made, else the shared one.
        internal PostProcessProfile profileRef => m_profile ?? sharedProfile;
    }

    public sealed class PostProcessProfile : ScriptableObject
    {
        public List<PostProcessEffectSettings> settings = new List<PostProcessEffectSettings>();

        public T AddSettings<T>() where T : PostProcessEffectSettings
        {
            var effect = CreateInstance<T>();
            settings.Add(effect);
            return effect;
        }

        public bool HasSettings<T>() where T : PostProcessEffectSettings { return settings.Exists(s => s is T); }

        public bool TryGetSettings<T>(out T outSetting) where T : PostProcessEffectSettings
        {
            outSetting = (T)settings.Find(s => s is T);
            return outSetting != null;
        }
    }
}
