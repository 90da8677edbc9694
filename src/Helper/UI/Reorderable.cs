/*
 * An element shown and hidden through an optional animation that announces each real change of its
 * active state through OnChange. ReorderablesManager uses that event to restack siblings, and
 * ConditionalItem drives the state through SetActive. It always hides itself at Start, then shows
 * itself again if startActive, so listeners are notified.
 */
namespace Helper.UI
{
    using UnityEngine;
    using Helper.Animation;

    public class Reorderable : MonoBehaviour
    {
        public event System.Action OnChange = null;

        public bool startActive;
        public AnimationBase animation;

        private bool m_active = false;
        public bool active { get { return m_active; } }

        private MoveToUI m_moveTo;
        public MoveToUI moveTo { get { return m_moveTo; } }

        private RectTransform m_rectTransform;
        public RectTransform rectTransform { get { return m_rectTransform; } }

        private void Awake()
        {
            m_rectTransform = GetComponent<RectTransform>();
            m_moveTo = GetComponent<MoveToUI>();
            // ReorderablesManager moves every item through this component, so one is added when
            // missing.
            if (m_moveTo == null)
            {
                m_moveTo = gameObject.AddComponent<MoveToUI>();
            }
        }

        private void Start()
        {
            gameObject.SetActive(false);
            if(startActive)
            {
                m_active = false;
                SetActive(true);
            }
        }

        public void SetActive(bool value)
        {
            // Repeated calls with the same state return without raising OnChange.
            if(m_active == value)
            {
                return;
            }
            
            if(value)
            {
                gameObject.SetActive(true);
                if(animation != null)
                {
                    animation.Play();
                }
            }
            else
            {
                if(animation != null)
                {
                    animation.Rewind(delegate {
                        gameObject.SetActive(false);
                    });
                }
                else
                {
                    gameObject.SetActive(false);
                }
            }
            // When hiding, the state and OnChange change immediately, before the rewind ends, so
            // siblings restack while this item is still animating out.
            m_active = value;
            if (OnChange != null)
            {
                OnChange();
            }
        }

        public override string ToString()
        {
            return "active : " + m_active;
        }
    }
}
