// Stand-in for TextMeshPro's TMP_Text and TextMeshProUGUI: keeps text and style, fixed-width glyph measures,
// writes what a reader sees to the host's screen.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    [System.Flags]
    public enum FontStyles
    {
        Normal = 0, Bold = 1, Italic = 2, Underline = 4, LowerCase = 8, UpperCase = 16, SmallCaps = 32,
        Strikethrough = 64, Superscript = 128, Subscript = 256, Highlight = 512
    }

    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = "";
        [SerializeField] protected Material m_sharedMaterial;
        int m_shownId;

        public float fontSize { get; set; } = 36f;
        public FontStyles fontStyle { get; set; }
        public bool richText { get; set; } = true;
        public float alpha { get { return color.a; } set { Color c = color; c.a = value; color = c; } }
        public Material fontSharedMaterial
        {
            get { return m_sharedMaterial ?? (m_sharedMaterial = new Material(Shader.Find("TextMeshPro/Distance Field"))); }
            set { m_sharedMaterial = value; }
        }

        public virtual string text
        {
            get { return m_text; }
            set
            {
                value = value ?? "";
                if (m_text == value) return;
                m_text = value;
                SetVerticesDirty();
                Show();
            }
        }
        public void SetText(string sourceText) { text = sourceText; }

        void Show()
        {
            m_shownId = GetInstanceID();
            StandIn.Host.ShowText(this, richText ? RichText.Visible(m_text) : m_text);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (m_text.Length > 0 && m_shownId != GetInstanceID()) Show();
        }

        string[] Lines => (richText ? TextGenerator.s_tag.Replace(m_text, "") : m_text).Split('\n');
        /// <summary>
        /// Width here is the longest line's character count times half the font size (10 characters
        /// at size 36 give 180), and height is line count times font size, unlike TextMeshPro,
        /// which measures the font's glyphs.
        /// </summary>
        public float preferredWidth
        {
            get
            {
                int longest = 0;
                foreach (string line in Lines) longest = Mathf.Max(longest, line.Length);
                return longest * fontSize * 0.5f;
            }
        }
        public float preferredHeight => Lines.Length * fontSize;
    }

    public class TextMeshProUGUI : TMP_Text { }
}
