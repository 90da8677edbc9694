/*
 * Restacks the active Reorderable children from the top each time any of them changes, moving each
 * one with its MoveToUI. Children are found at Awake, before the Reorderables hide themselves in
 * Start. With active heights 50 and 30 and a hidden item between them, the targets are 0 and -50;
 * hidden items take no space.
 */
namespace Helper.UI
{
    using System.Collections;
    using UnityEngine;

    public class ReorderablesManager : MonoBehaviour
    {
        public float translationDuration = .2f;
        public AnimationCurve translationCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);

        private Reorderable[]   m_items;
        private Hashtable       m_hastable;

        private void Awake()
        {
            m_items = GetComponentsInChildren<Reorderable>();
            for(int i = 0; i < m_items.Length; ++i)
            {
                m_items[i].OnChange += OnItemChange;
            }

            m_hastable = new Hashtable();
            m_hastable.Add("Duration", translationDuration);
            m_hastable.Add("Curve", translationCurve);
            m_hastable.Add("Target", Vector2.zero);
        }

        private void OnItemChange()
        {
            float lHeight = 0f;
            for(int i = 0; i < m_items.Length; ++i)
            {
                if (m_items[i].active)
                {
                    m_hastable["Target"] = new Vector2(m_items[i].rectTransform.anchoredPosition.x, -lHeight);
                    // The shared table's Target is overwritten for each item before Initialize,
                    // then the move is reset and replayed.
                    m_items[i].moveTo.Initialize(m_hastable);
                    m_items[i].moveTo.ResetAll();
                    m_items[i].moveTo.Play();
                    lHeight += m_items[i].rectTransform.rect.height;
                }
            }
        }
    }
}
