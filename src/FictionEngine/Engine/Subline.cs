/*
 * Resizes its own width to the widest laid-out line of a TextDisplayer's text each time the
 * displayer starts a new line. The width is adjusted by the widths of the listed images and an
 * extra amount.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace FictionEngine.Engine
{
    public class Subline : MonoBehaviour
    {
        #region Private SerializeField fields
        [SerializeField] private TextDisplayer m_displayer;
        [SerializeField] private Image[] m_toIgnore;
        [SerializeField] private float m_additionalWidth;
        #endregion

        #region Private fields
        private RectTransform m_rectTransform;
        private RectTransform m_canvas;
        private float m_widthToSubstract;
        #endregion

        void Reset()
        {
            m_displayer = transform.GetNearestComponent<TextDisplayer>();
        }

        void Awake()
        {
            m_rectTransform = GetComponent<RectTransform>();
            // The final width is the measured width minus the image widths plus m_additionalWidth:
            // 400 measured, with images of 30 and 20 and 10 extra, gives 360.
            m_widthToSubstract = -m_additionalWidth;
            for (int i = 0; i < m_toIgnore.Length; i++)
                m_widthToSubstract += m_toIgnore[i].rectTransform.rect.width;
        }

        void Start()
        {
            m_canvas = GetComponentInParent<Canvas>().GetComponent<RectTransform>();
        }

        void OnEnable()
        {
            if (m_displayer != null)
                m_displayer.start += OnTextUpdated;
        }

        void OnDisable()
        {
            if (m_displayer != null)
                m_displayer.start -= OnTextUpdated;
        }

        void OnTextUpdated()
        {
            StartCoroutine(SetWidth());
        }

        IEnumerator SetWidth()
        {
            m_rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 0);
            // Measures only after the next frame has rendered, by which point the displayer has
            // written its text. In letter-by-letter mode, unrevealed characters are present as
            // transparent text, so the whole line counts.
            yield return null;
            yield return new WaitForEndOfFrame();
            float width = 0;

            if (m_displayer.textComponent.cachedTextGenerator.lineCount == 1)
                width = m_displayer.textComponent.preferredWidth;
            else
            {
                UICharInfo[] characters = m_displayer.textComponent.cachedTextGenerator.GetCharactersArray();
                IList<UILineInfo> lines = m_displayer.textComponent.cachedTextGenerator.lines;
                for (int i = 0; i < lines.Count; i++)
                {
                    // Each line ends one character before the next line's start, leaving out the
                    // character at the wrap; the last line runs to the end of the array.
                    int end = (i == lines.Count - 1 ? characters.Length : lines[i + 1].startCharIdx - 1);
                    float w = GetLineWidth(lines[i].startCharIdx, end, characters);
                    if (w > width)
                        width = w;
                }
            }

            width -= m_widthToSubstract;
            m_rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
        }

        float GetLineWidth(int start, int end, UICharInfo[] characters)
        {
            float width = 0;

            for (int i = start; i < end; i++)
                width += characters[i].charWidth * (1f / m_canvas.localScale.x);

            return width;
        }
    }
}
