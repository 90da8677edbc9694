// Stand-in for UnityEngine.UI.Text: keeps its settings, lays text out with fixed-width glyphs and writes
// what a reader sees to the host's screen.
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        [SerializeField] protected string m_Text = "";
        int m_shownId;
        TextGenerator m_generator;

        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public FontStyle fontStyle { get; set; }
        public float lineSpacing { get; set; } = 1f;
        public bool supportRichText { get; set; } = true;
        public TextAnchor alignment { get; set; }
        public bool alignByGeometry { get; set; }
        public bool resizeTextForBestFit { get; set; }
        public int resizeTextMinSize { get; set; } = 10;
        public int resizeTextMaxSize { get; set; } = 40;
        public HorizontalWrapMode horizontalOverflow { get; set; }

        public virtual string text
        {
            get { return m_Text; }
            set
            {
                value = value ?? "";
                if (m_Text == value) return;
                m_Text = value;
                SetVerticesDirty();
                Show();
            }
        }

        void Show()
        {
            m_shownId = GetInstanceID();
            StandIn.Host.ShowText(this, supportRichText ? RichText.Visible(m_Text) : m_Text);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (m_Text.Length > 0 && m_shownId != GetInstanceID()) Show();
        }

        public TextGenerator cachedTextGenerator
        {
            get
            {
                if (m_generator == null) m_generator = new TextGenerator();
                // This stub lays the text out again on every read, so its characters and lines
                // always match the current text and rect. In Unity this generator is filled only
                // when the graphic's mesh is rebuilt.
                m_generator.Refresh(m_Text, GetGenerationSettings(rectTransform.rect.size));
                return m_generator;
            }
        }

        public TextGenerationSettings GetGenerationSettings(Vector2 extents)
        {
            Canvas c = canvas;
            return new TextGenerationSettings
            {
                font = font, color = color, fontSize = fontSize, lineSpacing = lineSpacing, richText = supportRichText,
                scaleFactor = c != null ? c.scaleFactor : 1f, fontStyle = fontStyle, textAnchor = alignment,
                resizeTextForBestFit = resizeTextForBestFit, horizontalOverflow = horizontalOverflow,
                generationExtents = extents, pivot = rectTransform.pivot,
            };
        }

        public virtual float preferredWidth => new TextGenerator().GetPreferredWidth(m_Text, GetGenerationSettings(Vector2.zero));
        public virtual float preferredHeight => new TextGenerator().GetPreferredHeight(m_Text, GetGenerationSettings(new Vector2(rectTransform.rect.width, 0f)));
    }

    internal static class RichText
    {
        // The text a reader sees: tags left out, and spans coloured fully transparent left out.
        internal static string Visible(string s)
        {
            var sb = new StringBuilder();
            var transparent = new Stack<bool>();
            int i = 0;
            foreach (Match m in TextGenerator.s_tag.Matches(s))
            {
                if (transparent.Count == 0 || !transparent.Peek()) sb.Append(s, i, m.Index - i);
                i = m.Index + m.Length;
                if (m.Groups[2].Value.ToLowerInvariant() != "color") continue;
                if (m.Groups[1].Value == "/") { if (transparent.Count > 0) transparent.Pop(); }
                else transparent.Push(IsTransparent(m.Groups[3].Value.TrimStart('=').Trim('"')));
            }
            if (transparent.Count == 0 || !transparent.Peek()) sb.Append(s, i, s.Length - i);
            return sb.ToString();
        }

        static bool IsTransparent(string c)
        {
            return c.StartsWith("#") && (c.Length == 9 && c.EndsWith("00") || c.Length == 5 && c.EndsWith("0"));
        }
    }
}
