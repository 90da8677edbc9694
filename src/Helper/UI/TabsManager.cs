/*
 * Switches between Tabs so that only the current one's content is active, with start -1 meaning no
 * tab is shown at first. Select updates the buttons at once, runs an AnimationBase transition
 * between the two tabs' animations, and swaps the content only when that transition reports
 * completion; further Select calls are ignored until then. InstantSelect swaps content and replays
 * the new tab's animation without a transition.
 */
namespace Helper.UI
{
    // Unity
    using UnityEngine;

    // Helper
    using Helper.Animation;

    public class TabsManager : MonoBehaviour
    {
        public int              start = 0;
        public bool             reorganizeTabs = false;
        public Tab[]            tabs;

        private int             m_current;
        public int              current { get { return m_current; } }

        private bool            m_onTransition = false;
        private int             m_to = 0;

        private void Awake()
        {
            m_current = start;
            for (int i = 0; i < tabs.Length; ++i)
            {
                tabs[i].content.SetActive(false);
            }
            if(start != -1)
            { 
                tabs[start].content.SetActive(true);
                tabs[start].Select();
                tabs[start].animation.Play();
            }
        }

        public void Select(int index)
        {
            Select(index, null);
        }

        public void Select(int index, System.Action onTransition)
        {
            // Re-selecting the current tab does nothing, and a request during a transition is
            // dropped rather than queued.
            if (m_current == index || m_onTransition)
            {
                return;
            }

            m_to = index;

            if(m_current != -1)
            {
                tabs[m_current].Deselect();
            }
            tabs[m_to].Select();

            // Added after the caller's callback, so that callback runs before the content swap.
            onTransition += OnTransition;
            // With no tab shown yet (start -1), the chosen tab's own animation, still at its start, is the one rewound.
            AnimationBase.Transition(tabs[m_current != -1 ? m_current : m_to].animation, tabs[m_to].animation, onTransition);
            m_onTransition = true;

            // Optionally moves the chosen tab's button to the end of its parent's children, which
            // puts it on top in UI drawing order.
            if(reorganizeTabs && tabs[index].button != null)
            {
                tabs[index].button.transform.SetAsLastSibling();
            }
        }

        /// <summary>
        /// m_current changes only here, so during a transition it still names the outgoing tab.
        /// </summary>
        private void OnTransition()
        {
            m_onTransition = false;
            if(m_current != -1)
            {
                tabs[m_current].content.SetActive(false);
            }
            tabs[m_to].content.SetActive(true);
            m_current = m_to;
        }

        public void InstantSelect(int index)
        {
            if (m_current == index)
            {
                return;
            }

            if(m_current != -1)
            {
                tabs[m_current].Deselect();
                tabs[m_current].animation.ResetProgress(false);
                tabs[m_current].content.SetActive(false);
            }

            tabs[index].Select();
            tabs[index].content.SetActive(true);
            tabs[index].animation.ResetProgress(false);
            tabs[index].animation.Play();

            m_current = index;

            if (reorganizeTabs && tabs[index].button != null)
            {
                tabs[index].button.transform.SetAsLastSibling();
            }
        }
    }
}
