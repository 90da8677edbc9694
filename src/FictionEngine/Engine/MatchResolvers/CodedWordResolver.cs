/*
 * Resolves "coded" placeholders to the word's current value from CodedWords, optionally
 * upper-cased and wrapped in a rich-text color tag; the display settings are read once, at
 * construction.
 */
using FictionEngine.Engine;
using Helper.Serialization;
using UnityEngine;

namespace FictionEngine.Engine.MatchResolvers
{
    public class CodedWordResolver : FictionMatchResolver
    {
        public CodedWordResolver()
        {
            m_type = Animator.StringToHash("coded");
            m_hex = ColorUtility.ToHtmlStringRGB((EngineSettings.instance.fields["Coded Words Color"] as SerializableColor).color);
            m_toUpper = (bool)EngineSettings.instance.fields["Coded Words To Upper"];
            m_overrideColor = (bool)EngineSettings.instance.fields["Coded Words Custom Color"];
        }

        public override string Resolve(string[] parameters)
        {
            // The word key is the third token. Regex.Replace does not rescan its replacements, so
            // the added color tag is not taken for another placeholder.
            string value = CodedWords.instance.GetWordValue(parameters[2]);

            if (m_toUpper)
                value = value.ToUpper();

            if (m_overrideColor)
                value = string.Format("<color=#{0}>{1}</color>", m_hex, value);

            return value;
        }
        private string m_hex;
        private bool m_toUpper;
        private bool m_overrideColor;
    }
}
