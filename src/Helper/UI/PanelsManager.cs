/*
 * Navigates between child PanelItems as a stack. Going to a higher index slides the new panel in
 * over the current one; going to a lower index shows the target underneath while the current panel
 * slides out. Only one transition runs at a time, and requests made during one are dropped, not
 * queued. At Start, panels get a shared Duration/Curve table and only the first is left visible.
 */
namespace Helper.UI
{
    using System.Collections;
    using UnityEngine;

    public class PanelsManager : MonoBehaviour
    {
        [Header("Sounds")]
        public AudioSource source;
        public AudioClip forward;
        public AudioClip backward;

        [Header("Animation Settings")]
        public float duration = .3f;
        public AnimationCurve curve = AnimationCurve.Linear(0f, 0f, 1f, 1f);

        private PanelItem[] m_items;
        private int m_current;
        private bool m_isPlaying;

        private void Awake()
        {
            // Panels are found at Awake, so they must be active then; Start hides all but the
            // first.
            m_items = GetComponentsInChildren<PanelItem>();
        }

        private void Start()
        {
            Hashtable lHashtable = new Hashtable();
            lHashtable.Add("Duration", duration);
            lHashtable.Add("Curve", curve);

            for(int i = 0; i < m_items.Length; ++i)
            {
                m_items[i].SetAnimationParameters(lHashtable);
                m_items[i].gameObject.SetActive((i == 0) ? true : false);
            }

            m_current = 0;
        }

        public void ActivatePanel(int index)
        {
            if(index == m_current || index < 0 || index >= m_items.Length)
            {
                return;
            }

            if(m_isPlaying)
            {
                return;
            }

            m_isPlaying = true;
            if (index > m_current)
            {
                m_items[m_current].SetInteractable(false);
                m_items[index].Activate(delegate
                {
                    // The old panel is hidden before m_current is updated, so this index still
                    // names it.
                    m_items[m_current].gameObject.SetActive(false);
                    m_current = index;
                    m_isPlaying = false;
                });
                if (source != null)
                {
                    source.PlayOneShot(forward);
                }
            }
            else
            {
                m_items[index].gameObject.SetActive(true);
                // The target may still be blocked from an earlier forward move;
                // SetInteractable(true) in the callback clears that once the current panel has
                // rewound.
                m_items[index].SetFull();
                m_items[m_current].Deactivate(delegate
                {
                    m_items[index].SetInteractable(true);
                    m_current = index;
                    m_isPlaying = false;
                });
                if(source != null)
                {
                    source.PlayOneShot(backward);
                }
            }
        }

        /// <summary>
        /// Matches GameObject names; the first match wins, and no match does nothing.
        /// </summary>
        public void ActivatePanel(string name)
        {
            for (int i = 0; i < m_items.Length; ++i)
            {
                if (m_items[i].name == name)
                {
                    ActivatePanel(i);
                    break;
                }
            }
        }
    }
}
