/*
 * Reveals one run of plain text, either letter by letter or, in Fade mode, by raising the shared
 * alpha over one second. Start runs only once the event heads the displayer's queue, so
 * visibleTextIndex then marks where earlier runs ended. It keeps the text before that index and
 * the text after this run, then advances the index for the next run. Later text stays laid out but
 * transparent.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace FictionEngine.Engine
{
    public class RevealTextEvent : TextEvent
    {
        private string m_text;
        private string m_before;
        private string m_after;
        private float m_timer;
        private bool preDone;
        private readonly char[] m_toIgnore = new char[] { '\n', ' ', '\'' };
        private float m_speed;
        private float[] m_speeds;

        protected override void SpecificInit(string[] parameters)
        {
            m_speeds = EngineSettings.instance.fields["Text Scrolling Speeds"] as float[];
            m_text = parameters[0];
            m_timer = 0;
            m_before = m_after = string.Empty;
        }

        protected override void Start()
        {
            // Stops a fade-out that an earlier event's OnRemove may have started on the same
            // displayer.
            displayer.StopAllCoroutines();

            // Level 2 picks index 1, and out-of-range levels clamp to the first or last entry. The
            // result is a per-character delay in seconds.
            m_speed = m_speeds[Mathf.Clamp(displayer.textSpeedLevel - 1, 0, m_speeds.Length - 1)];
            m_speed *= TextDisplayer.speedMultiplicator;

            int visibleIndex = displayer.visibleTextIndex;
            if (visibleIndex != 0)
                m_before = displayer.fullText.Substring(0, visibleIndex);

            if (visibleIndex + m_text.Length < displayer.fullText.Length)
                m_after = displayer.fullText.Substring(visibleIndex + m_text.Length);

            displayer.visibleTextIndex += m_text.Length;
        }

        protected override void SpecificUpdate()
        {
            m_timer += Time.deltaTime;
            switch (displayer.appearMode)
            {
                case TextDisplayer.TextDisplayMode.LetterByLetter:
                    displayer.textComponent.text = m_before + GetTextFromTime(m_text, m_timer);
                    if (!string.IsNullOrEmpty(m_after))
                        displayer.textComponent.text += "<color=#00000000>" + m_after + "</color>";
                    break;
                case TextDisplayer.TextDisplayMode.Fade:
                    displayer.globalColor.startAlpha = Mathf.Clamp01(m_timer);
                    if (m_timer >= 1f)
                    {
                        if (!preDone)
                            displayer.StartCoroutine(WaitForDone());
                    }
                    break;
            }
        }

        string GetTextFromTime(string s, float t)
        {
            string output = string.Empty;
            float pos = 0;
            foreach (char c in s)
            {
                // A character appears once the delays of the characters before it have elapsed:
                // with 0.05, 'ab' shows 'a' at once and 'b' from 0.05 s. Newlines, spaces and
                // apostrophes cost nothing, so they appear together with the next character.
                if (pos <= t)
                    output += c;

                pos += GetCharTime(c);
            }

            if (output.Length == s.Length)
            {
                done = true;
                return output;
            }
            return output + "<color=#00000000>" + s.Substring(output.Length) + "</color>";
        }

        float GetCharTime(char c)
        {
            return m_toIgnore.Contains(c) ? 0 : m_speed;
        }

        IEnumerator WaitForDone()
        {
            preDone = true;
            // With a delay of 0.05 and 100 characters this gives ln(21) × 1.5, about 4.6 seconds
            // before done.
            float timeToWait = (1f / m_speed / 100f) * displayer.fullText.Length;
            timeToWait = Mathf.Log(timeToWait + 1f) * 1.5f;
            yield return new WaitForSeconds(timeToWait);
            done = true;
        }

        public override void OnRemove()
        {
            base.OnRemove();
            // OnRemove runs before the displayer drops this event from its list, so a count of one
            // means this is the last event, and the line fades out.
            if (displayer.appearMode == TextDisplayer.TextDisplayMode.Fade && displayer.m_events.Count <= 1)
            {
                displayer.StopAllCoroutines();
                displayer.StartCoroutine(FadeOut());
            }
        }

        IEnumerator FadeOut()
        {
            // Starting from at most 1 and falling by 2 per second, the fade-out takes at most half
            // a second.
            m_timer = Mathf.Clamp01(m_timer);
            while (m_timer > 0f)
            {
                m_timer -= Time.deltaTime * 2f;
                displayer.globalColor.startAlpha = m_timer;
                yield return null;
            }
        }
    }
}
