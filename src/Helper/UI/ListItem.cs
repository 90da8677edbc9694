/*
 * Defines the entry contract that List drives, plus a Button-based base implementation of it. A
 * click disables the entry's button to mark it chosen and raises onSelection; List then calls
 * OnOtherSelection on the other entries, which re-enables their buttons. Showing and hiding run
 * the optional animation forward or backward, and subclasses react through the empty virtual
 * hooks.
 */
namespace Helper.UI
{
    // Unity
    using UnityEngine;
    using UnityEngine.UI;

    // C# Libs
    using System;

    // Helper
    using Helper.Animation;

    public interface IListItem
    {
        RectTransform rectTransform { get; }
        GameObject gameObject { get; }
        object GetValue();
        void SetActive(bool value);
        void Destroy();
        void OnOtherSelection();

        event System.Action<IListItem> onSelection;
    }

    [RequireComponent(typeof(Button))]
    public abstract class ListItem : MonoBehaviour, IListItem
    {
        public AnimationBase animation;
        private RectTransform m_rectTransform;
        public RectTransform rectTransform { get { return m_rectTransform; } }

        private Button m_button;
        GameObject IListItem.gameObject { get { return gameObject; } }

        public event Action<IListItem> onSelection;
        public abstract object GetValue();

        /// <summary>
        /// Subclasses extend startup through SpecificAwake, which runs after the transform and
        /// button are cached and the click listener is in place.
        /// </summary>
        protected void Awake()
        {
            m_rectTransform = GetComponent<RectTransform>();
            m_button = GetComponent<Button>();

            m_button.onClick.AddListener(OnSelection);

            SpecificAwake();
        }

        protected virtual void SpecificAwake()
        {

        }

        /// <summary>
        /// The object is switched on in both branches so the animation can run; when hiding, it is
        /// switched off only after the rewind finishes, through OnInternalDeactivate.
        /// </summary>
        public virtual void SetActive(bool value)
        {
            m_button.interactable = true;
            gameObject.SetActive(true);
            if (value)
            {
                if(animation != null)
                {
                    animation.Play(OnActivate);
                }
                else
                {
                    OnActivate();
                }
            }
            else
            {
                if (animation != null)
                {
                    animation.Rewind(OnInternalDeactivate);
                }
                else
                {
                    OnInternalDeactivate();
                }
            }
        }

        protected virtual void OnActivate()
        {

        }

        private void OnInternalDeactivate()
        {
            gameObject.SetActive(false);
            OnDeactivate();
        }

        protected virtual void OnDeactivate()
        {

        }

        /// <summary>
        /// Only deactivates the object, with no animation; the GameObject itself is kept.
        /// </summary>
        public void Destroy()
        {
            m_button.interactable = true;
            gameObject.SetActive(false);
            OnItemDestroy();
        }

        protected virtual void OnItemDestroy()
        {

        }

        public void OnOtherSelection()
        {
            m_button.interactable = true;
            OnOtherItemSelection();
        }

        protected virtual void OnOtherItemSelection()
        {

        }

        /// <summary>
        /// The hook runs before subscribers are told, so a subclass's own selection state is set
        /// first.
        /// </summary>
        protected void OnSelection()
        {
            m_button.interactable = false;
            OnItemSelection();
            if (onSelection != null)
            {
                onSelection(this);
            }
        }

        protected virtual void OnItemSelection()
        {

        }
    }
}
