/*
 * A node that carries a line of text and serializes its private fields. GetText passes the text
 * through FictionRegex only when the dynamic flag is set.
 */
using ProtoBuf;
using System;

namespace FictionEngine.Engine
{
    [Serializable]
    [ProtoContract]
    public class Punchline : Node
    {
        [ProtoMember(2)]
        private string m_text;

        [ProtoMember(3)]
        private bool m_hasDynamicText;


        public Punchline()
        {
            m_text = string.Empty;
        }


        [ProtoMember(1)]
        public bool neutral { get; set; }


        public virtual string GetText()
        {
            return m_hasDynamicText ? FictionRegex.Substitute(m_text) : m_text;
        }

        /// <summary>
        /// Replaces a null or empty text with a placeholder so the line always shows something.
        /// </summary>
        public void CheckMissingText()
        {
            if (!string.IsNullOrEmpty(m_text))
            {
                return;
            }

            m_text = "Missing text";
        }

        public override string ToString()
        {
            return GetText();
        }
    }
}
