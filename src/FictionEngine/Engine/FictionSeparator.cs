/*
 * Decoration tied to one FictionButton. It shows and hides with that button through onSetActive,
 * flips horizontally to match the list's alignment, and colours itself and its first child
 * together.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace FictionEngine.Engine
{
    public class FictionSeparator : MonoBehaviour
    {
        public FictionButton associatedButton;

        Graphic graphic;
        Graphic plume;

        void Awake()
        {
			if (associatedButton)
			{
				associatedButton.onSetActive += OnButtonSetActive;
			}
            graphic = GetComponent<Graphic>();
            plume = transform.GetChild(0).GetComponent<Graphic>();
            // Starts hidden. The subscription is made first, so the separator still reacts to its
            // button while it is inactive.
            gameObject.SetActive(false);
        }

		private void OnDestroy()
		{
			if (associatedButton)
			{
				associatedButton.onSetActive -= OnButtonSetActive;
			}
		}

		void OnButtonSetActive(bool value)
		{
			gameObject.SetActive(value);
		}

		public void AlignLeft()
        {
            transform.localScale = new Vector3(1f, 1f, 1f);
        }

        public void AlignRight()
        {
            // A negative x scale mirrors the separator for right-aligned lists.
            transform.localScale = new Vector3(-1f, 1f, 1f);
        }

        public void SetArrowColor(Color color)
        {
            graphic.color = color;
            plume.color = color;
        }
    }
}
