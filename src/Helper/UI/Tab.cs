/*
 * Bundles a tab's button, content object and animation. Any unassigned one is filled from a child
 * named Button, a child named Content, or an AnimationBase on this object. Select and Deselect
 * only toggle the button's interactable state, so the current tab's button can't be clicked again.
 */
namespace Helper.UI
{
    // Unity
    using UnityEngine;
    using UnityEngine.UI;

    using Helper.Animation;

    public class Tab : MonoBehaviour
    {
        [SerializeField]
        private Button m_button;
        public Button button { get { return m_button; } }

        [SerializeField]
        private AnimationBase m_animation;

        private GameObject m_content = null;
        public GameObject content { get { return m_content;  } }

        public AnimationBase animation { get { return m_animation; } }

        private void Awake()
        {
            if(m_button == null)
            {
                Transform lObject = transform.Find("Button");
                if (lObject != null)
                {
                    m_button = lObject.GetComponent<Button>();
                }
            }
            // Content has no serialized field, so a direct child named Content is required.
            m_content = transform.Find("Content").gameObject;

            if(m_animation == null)
            {
                m_animation = GetComponent<AnimationBase>();
            }
        }

        public void Select()
        {
            if(m_button != null)
            {
                m_button.interactable = false;
            }
        }

        public void Deselect()
        {
            if(m_button != null)
            {
                m_button.interactable = true;
            }
        }
    }
}
