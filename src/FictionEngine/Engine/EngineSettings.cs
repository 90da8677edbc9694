/*
 * Provides a single persistent settings component whose fields dictionary is read from a binary
 * resource. The instance getter finds an existing component in the scene or creates one on a new
 * game object. Awake keeps the first instance across scene loads and destroys any later duplicate
 * before loading anything. The fields are available only after Awake has run and are null before
 * that.
 */
using Helper.Utilities;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FictionEngine.Engine
{
    /// <summary>
    /// The FictionEngine settings.
    /// </summary>
    public class EngineSettings : MonoBehaviour
    {
        public static EngineSettings m_instance = null;

        private Dictionary<string, object> m_fields = null;


        /// <summary>
        /// Gets a singleton of the settings.
        /// </summary>
        /// <value>
        /// The manager.
        /// </value>
        public static EngineSettings instance
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = FindObjectOfType<EngineSettings>();
                    if (m_instance == null)
                    {
                        m_instance = new GameObject("Engine Settings").AddComponent<EngineSettings>();
                    }
                }

                return m_instance;
            }
        }

        /// <summary>
        /// Gets the settings fields.
        /// </summary>
        /// <value>
        /// The settings fields.
        /// </value>
        public Dictionary<string, object> fields
        {
            get { return m_fields; }
        }


        private void Awake()
        {
            if (m_instance == null)
            {
                m_instance = this;
                DontDestroyOnLoad(gameObject);
            }
            else
            {
                // The duplicate is removed at once, and the return skips loading, so the first
                // instance's fields stay untouched.
                DestroyImmediate(gameObject);
                return;
            }

            // Loads the Settings text asset from the Fiction Engine resources folder and
            // deserializes its bytes into a container.
            TextAsset t = Resources.Load("Fiction Engine/Settings") as TextAsset;
            EngineSettingsContainer e;
            DataManager.LoadBinaryData<EngineSettingsContainer>(t.bytes, out e);

            // Shares the container's dictionary itself rather than a copy.
            m_fields = e.fields;
        }
    }

    /// <summary>
    /// The FictionEngine settings container binary serialized.
    /// </summary>
    [Serializable]
    public class EngineSettingsContainer
    {
        private Dictionary<string, object> m_fields;


        public EngineSettingsContainer()
        {
            // Starts empty, so a fresh container already has a usable dictionary.
            m_fields = new Dictionary<string, object>();
        }


        public Dictionary<string, object> fields
        {
            get { return m_fields; }
        }
    }
}
