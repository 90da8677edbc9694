/*
 * Keeps a vertical stack of IListItem entries under this RectTransform, placing each one below the
 * previous and sizing the list to their total height. It records the clicked entry as its value,
 * tells every other entry it was not chosen, and forwards the choice to onSelection. Insert and
 * Remove animate the remaining entries with MoveToUI, built from one shared Hashtable whose Target
 * is overwritten for each entry.
 */
namespace Helper.UI
{
    // Unity
    using UnityEngine;
    using UnityEngine.Events;

    // C# Libs
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    // Helper
    using Helper.Animation;

    public class List : Item
    {
        [System.Serializable]
        public class ItemSelectionEvent : UnityEvent<IListItem> {}

        public float                translationDuration = .2f;
        public AnimationCurve       translationCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
        public ItemSelectionEvent   onSelection;

        private RectTransform       m_rectTransform;
        private Hashtable           m_hastable;

        private List<IListItem>     m_items;
        public List<IListItem> items { get { return m_items; } }

        private void Awake()
        {
            m_rectTransform = GetComponent<RectTransform>();
            // Only children active at Awake are collected, and they keep their scene positions
            // until the next reposition.
            m_items = GetComponentsInChildren<IListItem>().ToList();
            for (int i = 0; i < m_items.Count; ++i)
            {
                m_items[i].onSelection += OnItemSelection;
            }

            m_hastable = new Hashtable();
            m_hastable.Add("Duration", translationDuration);
            m_hastable.Add("Curve", translationCurve);
            m_hastable.Add("Target", Vector2.zero);
        }

        public void Add(IListItem item)
        {
            // Entries added here snap into place without translation, while Insert and Remove
            // animate the others.
            m_items.Add(item);
            SetItem(item);
            RepositionItems(false);
            item.SetActive(true);

            item.onSelection += OnItemSelection;
        }

        public void Insert(IListItem item, int at)
        {
            m_items.Insert(at, item);
            SetItem(item);
            RepositionItems(true);
            item.SetActive(true);

            item.onSelection += OnItemSelection;
        }

        public void Remove(IListItem item)
        {
            item.onSelection -= OnItemSelection;
            m_items.Remove(item);
            item.SetActive(false);
            RepositionItems(true);

            // Removing the selected entry clears the selection, which raises Change and
            // onSelection with null.
            if(m_value == item)
            {
                OnItemSelection(null);
            }
        }

        public void RemoveCurrent()
        {
            if(value != null)
            {
                Remove((IListItem)value);
            }
        }

        public void Clear()
        {
            // Returns early if called before Awake has built the list.
            if(m_items == null)
            {
                return;
            }
            for (int i = 0; i < m_items.Count; ++i)
            {
                m_items[i].onSelection -= OnItemSelection;
                // Each entry is told to Destroy before the list is emptied, then the selection is
                // cleared so listeners receive null.
                m_items[i].Destroy();
            }

            m_items.Clear();
            OnItemSelection(null);
        }

        /// <summary>
        /// Also called with null to clear the selection; every entry then gets OnOtherSelection,
        /// which for ListItem makes its button clickable again.
        /// </summary>
        private void OnItemSelection(IListItem item)
        {
            m_value = item;
            Change();
            for (int i = 0; i < m_items.Count; ++i)
            {
                if (m_items[i] != item)
                {
                    m_items[i].OnOtherSelection();
                }
            }

            if (onSelection != null)
            {
                onSelection.Invoke(item);
            }
        }

        /// <summary>
        /// Anchors the entry across the list's top edge with a top-centre pivot, so
        /// anchoredPosition.y measures down from the list's top, and stretches it to the list's
        /// width.
        /// </summary>
        private void SetItem(IListItem item)
        {
            item.rectTransform.SetParent(m_rectTransform);
            item.rectTransform.localScale = Vector3.one;
            item.rectTransform.anchoredPosition3D = Vector3.zero;
            item.rectTransform.pivot = new Vector2(.5f, 1f);
            item.rectTransform.anchorMin = Vector2.up;
            item.rectTransform.anchorMax = Vector2.one;
            item.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, m_rectTransform.rect.width);
        }

        /// <summary>
        /// Each entry goes at minus the sum of the heights above it: heights 40, 60 and 30 give y
        /// of 0, -40 and -100 and a list height of 130. Entries already in place are left alone.
        /// </summary>
        private void RepositionItems(bool translate)
        {
            float lHeigth = 0;
            for(int i = 0; i < m_items.Count; ++i)
            {
                if(m_items[i].rectTransform.anchoredPosition.y != -lHeigth)
                {
                    if (translate)
                    {
                        m_hastable["Target"] = new Vector2(m_items[i].rectTransform.anchoredPosition.x, -lHeigth);
                        AnimationBase.Create<MoveToUI>(m_items[i].gameObject, m_hastable, false);
                    }
                    else
                    {
                        m_items[i].rectTransform.anchoredPosition = new Vector2(m_items[i].rectTransform.anchoredPosition.x, -lHeigth);
                    }
                }

                lHeigth += m_items[i].rectTransform.rect.height;
            }

            m_rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, lHeigth);
        }
    }
}
