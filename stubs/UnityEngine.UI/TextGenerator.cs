// Stand-in for UnityEngine.TextGenerator and its settings/infos: fixed-width glyphs (fontSize * 0.5 wide),
// words wrapped at the rect's width, rich-text tags take no width.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public enum HorizontalWrapMode { Wrap, Overflow }

    public struct UICharInfo
    {
        public Vector2 cursorPos;
        public float charWidth;
    }

    public struct UILineInfo
    {
        public int startCharIdx;
        public int height;
        public float topY;
        public float leading;
    }

    public struct TextGenerationSettings
    {
        public Font font;
        public Color color;
        public int fontSize;
        public float lineSpacing;
        public bool richText;
        public float scaleFactor;
        public FontStyle fontStyle;
        public TextAnchor textAnchor;
        public bool resizeTextForBestFit;
        public HorizontalWrapMode horizontalOverflow;
        public Vector2 generationExtents;
        public Vector2 pivot;
    }

    [Serializable]
    public sealed class TextGenerator
    {
        internal static readonly Regex s_tag = new Regex(@"<(/?)([a-zA-Z]+)(=[^<>]*)?>");
        readonly List<UICharInfo> m_chars = new List<UICharInfo>();
        readonly List<UILineInfo> m_lines = new List<UILineInfo>();
        string m_lastText;
        TextGenerationSettings m_lastSettings;
        float m_width, m_height;

        public TextGenerator() { }
        public TextGenerator(int initialCapacity) { }

        public IList<UICharInfo> characters => m_chars;
        public IList<UILineInfo> lines => m_lines;
        public int characterCount => m_chars.Count;
        public int lineCount => m_lines.Count;
        public int fontSizeUsedForBestFit { get; private set; }
        public UICharInfo[] GetCharactersArray() { return m_chars.ToArray(); }
        public UILineInfo[] GetLinesArray() { return m_lines.ToArray(); }
        public void GetCharacters(List<UICharInfo> result) { result.Clear(); result.AddRange(m_chars); }
        public void GetLines(List<UILineInfo> result) { result.Clear(); result.AddRange(m_lines); }
        public void Invalidate() { m_lastText = null; }

        public float GetPreferredWidth(string str, TextGenerationSettings settings)
        {
            settings.horizontalOverflow = HorizontalWrapMode.Overflow;
            Populate(str, settings);
            return m_width / Scale(settings);
        }
        public float GetPreferredHeight(string str, TextGenerationSettings settings)
        {
            Populate(str, settings);
            return m_height / Scale(settings);
        }

        internal void Refresh(string str, TextGenerationSettings settings)
        {
            if (m_lastText != str || !m_lastSettings.Equals(settings)) Populate(str, settings);
        }

        static float Scale(TextGenerationSettings s) { return s.scaleFactor > 0f ? s.scaleFactor : 1f; }

        public bool Populate(string str, TextGenerationSettings settings)
        {
            str = str ?? "";
            m_lastText = str; m_lastSettings = settings;
            m_chars.Clear(); m_lines.Clear();
            // Best fit is ignored here: the size used is always the given fontSize, and no min or
            // max size is passed in. Unity, with best fit on, picks a size between the text's min
            // and max that fits the rect.
            fontSizeUsedForBestFit = settings.fontSize;
            float scale = Scale(settings), glyph = settings.fontSize * 0.5f * scale, lineHeight = settings.fontSize * scale;
            float spacing = settings.lineSpacing == 0f ? 1f : settings.lineSpacing;
            float maxWidth = settings.generationExtents.x * scale;
            bool wrap = settings.horizontalOverflow == HorizontalWrapMode.Wrap && maxWidth > 0f;

            var widths = new float[str.Length];
            for (int i = 0; i < str.Length; i++) widths[i] = str[i] == '\n' ? 0f : glyph;
            if (settings.richText)
                foreach (Match m in s_tag.Matches(str))
                    for (int i = m.Index; i < m.Index + m.Length; i++) widths[i] = 0f;

            var starts = new List<int> { 0 };
            float x = 0f;
            int lastSpace = -1;
            for (int i = 0; i < str.Length; i++)
            {
                if (str[i] == '\n') { starts.Add(i + 1); x = 0f; lastSpace = -1; continue; }
                if (wrap && widths[i] > 0f && str[i] != ' ' && x > 0f && x + widths[i] > maxWidth + 1e-3f)
                {
                    int start = lastSpace >= starts[starts.Count - 1] ? lastSpace + 1 : i;
                    starts.Add(start);
                    x = 0f;
                    for (int j = start; j < i; j++) x += widths[j];
                    lastSpace = -1;
                }
                if (str[i] == ' ') lastSpace = i;
                x += widths[i];
            }

            float total = lineHeight + (starts.Count - 1) * lineHeight * spacing;
            float areaW = settings.generationExtents.x * scale, areaH = settings.generationExtents.y * scale;
            int col = (int)settings.textAnchor % 3, row = (int)settings.textAnchor / 3;
            float top = (1f - settings.pivot.y) * areaH - (areaH - total) * row * 0.5f;
            m_width = 0f;
            for (int l = 0; l < starts.Count; l++)
            {
                int start = starts[l], end = l + 1 < starts.Count ? starts[l + 1] : str.Length;
                float lineWidth = 0f;
                for (int i = start; i < end; i++) lineWidth += widths[i];
                if (end < str.Length && end > start && str[end - 1] == ' ') lineWidth -= widths[end - 1];
                m_width = Mathf.Max(m_width, lineWidth);
                float y = top - l * lineHeight * spacing;
                m_lines.Add(new UILineInfo { startCharIdx = start, height = (int)lineHeight, topY = y });
                float cx = -settings.pivot.x * areaW + (areaW - lineWidth) * col * 0.5f;
                for (int i = start; i < end; i++)
                {
                    m_chars.Add(new UICharInfo { cursorPos = new Vector2(cx, y), charWidth = widths[i] });
                    cx += widths[i];
                }
            }
            m_height = total;
            return true;
        }
    }
}
