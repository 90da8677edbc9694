/*
 * Modules receive a selected IListItem. ActivationListModule shows its object while an item is
 * selected, hides it when the selection is null, and starts in the startActive state at Awake.
 */
namespace Helper.UI
{
    using UnityEngine;

    public abstract class ListModule : MonoBehaviour
    {
        public virtual void OnSelection(IListItem item)
        {
        }
    }

    public class ActivationListModule : ListModule
    {
        public bool startActive;

        private void Awake()
        {
            gameObject.SetActive(startActive);
        }

        public override void OnSelection(IListItem item)
        {
            base.OnSelection(item);
            if (item == null)
            {
                this.gameObject.SetActive(false);
            }
            else
            {
                this.gameObject.SetActive(true);
            }
        }
    }
}
