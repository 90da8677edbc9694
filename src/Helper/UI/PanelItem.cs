/*
 * A panel that slides in with an EnterFromRightUI animation added at Awake and slides back out on
 * Deactivate. A full-size Blocker child carrying a Button is kept active during both animations,
 * and after SetInteractable(false), to take clicks meant for the panel's content. onEnable fires
 * once the entry animation ends; onDisable fires as soon as the exit begins.
 */
namespace Helper.UI
{
    using Helper.Animation;
    using System.Collections;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;

    public class PanelItem : MonoBehaviour
    {
        public UnityEvent onEnable;
        public UnityEvent onDisable;

        private RectTransform m_blocker;
        private AnimationBase m_animation;

        private void Awake()
        {
            RectTransform lRect = GetComponent<RectTransform>();

            // Created after the existing children, the blocker is the last sibling and so sits
            // above them.
            GameObject lObject = new GameObject("Blocker");
            m_blocker = lObject.AddComponent<RectTransform>();
            m_blocker.SetParent(transform);
            m_blocker.anchorMin = Vector2.zero;
            m_blocker.anchorMax = Vector2.one;
            m_blocker.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, lRect.rect.width);
            m_blocker.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, lRect.rect.height);

            m_blocker.gameObject.AddComponent<NonDrawingGraphic>();
            Button lButton = m_blocker.gameObject.AddComponent<Button>();
            lButton.transition = Selectable.Transition.None;

            m_blocker.gameObject.SetActive(false);

            m_animation = gameObject.AddComponent<EnterFromRightUI>();
        }

        public void SetAnimationParameters(Hashtable hastable)
        {
            m_animation.Initialize(hastable);
        }

        public void SetInteractable(bool value)
        {
            m_blocker.gameObject.SetActive(!value);
        }

        public void Activate()
        {
            Activate(null);
        }

        public void Activate(System.Action callback)
        {
            m_animation.ResetProgress(true);
            gameObject.SetActive(true);
            m_blocker.gameObject.SetActive(true);
            // The caller's callback runs first, then the blocker is removed and onEnable invoked;
            // a null callback simply becomes this delegate.
            callback += delegate
            {
                m_blocker.gameObject.SetActive(false);
                onEnable.Invoke();
            };
            m_animation.Play(callback);
        }

        public void Deactivate()
        {
            Deactivate(null);
        }

        public void Deactivate(System.Action callback)
        {
            onDisable.Invoke();
            // The blocker stays on after the panel is hidden; the next Activate or
            // SetInteractable(true) turns it off.
            m_blocker.gameObject.SetActive(true);
            callback += delegate
            {
                gameObject.SetActive(false);
            };
            m_animation.Rewind(callback);
        }

        public void SetFull()
        {
            m_animation.SetFull(true);
        }
    }
}
