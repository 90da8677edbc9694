/*
 * Single debug component that keeps a list of the stories passed to AddStory and ignores repeats.
 * The instance getter finds the component or creates it, and Awake destroys any duplicate. Unlike
 * the settings component, it is not kept across scene loads.
 */
using System.Collections.Generic;
using UnityEngine;

namespace FictionEngine.Engine
{
    public class FictionEngineDebug : MonoBehaviour
    {
        private static FictionEngineDebug m_instance = null;

        private List<IStory> m_stories = null;


        public static FictionEngineDebug instance
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = FindObjectOfType<FictionEngineDebug>();
                    if (m_instance == null)
                    {
                        m_instance = new GameObject("Debug").AddComponent<FictionEngineDebug>();
                    }
                }

                return m_instance;
            }
        }

        public List<IStory> stories
        {
            get { return m_stories; }
        }


        private void Awake()
        {
            if (m_instance == null)
            {
                m_instance = this;
            }
            else
            {
                DestroyImmediate(gameObject);
                return;
            }

            // The list is created here, so Awake must run before AddStory is called.
            m_stories = new List<IStory>();
        }

        public void AddStory(IStory story)
        {
            if (!m_stories.Contains(story))
            {
                m_stories.Add(story);
            }
        }
    }
}
