/*
 * Shows a speaker's lines in a bubble, one chunk at a time. Activate splits the text at '</cut>'
 * markers, and also at sentence punctuation where a piece has more visible characters than
 * maxCharacters. It queues the chunks, places the bubble, and either sends 'Enable' to the FSM or
 * shows the bubble and calls Continue. Each Continue hands the next chunk to the TextDisplayer,
 * with the speaker name on the first only. With automaticContinue the displayer calls Continue
 * back after its reading wait, and an empty queue deactivates the bubble and raises
 * onDeactivation.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace FictionEngine.Engine
{
    public class SpeechBubble : MonoBehaviour
    {
        public enum ScreenRegionX
        {
            Left,
            Right
        }
        public enum ScreenRegionY
        {
            Top,
            Bottom
        }
        /// <summary>
        /// Matches a run without . ! ? or , plus up to three following marks, so 'Wait... what?!
        /// ok' yields 'Wait...', ' what?!' and ' ok', each keeping its leading space.
        /// </summary>
        private static readonly string m_pattern =
              "[^" + Regex.Escape(".!?,") + "]+("
            +        Regex.Escape(".") + "|"
            +             "!"          + "|"
            +        Regex.Escape("?") + "|"
            +             ","          + "){0,3}";
        private static readonly string[] m_separators = { "</cut>" };
        #region Public fields
        public Color speakerColor = Color.white;
        public string speakerName;
        public int maxCharacters = 50;
        public bool autoPlacement = true;
        [ConditionalHideAttribute("autoPlacement", hideInInspector = true, inverse = true)] public ScreenRegionX screenRegionX;
        [ConditionalHideAttribute("autoPlacement", hideInInspector = true, inverse = true)] public ScreenRegionY screenRegionY;
        public PlayMakerFSM fsm;
        public GameObject bubble;
        #endregion

        [HideInInspector]
        public FictionCharacter fictionCharacter;

        private RectTransform m_rectTransform;
        private RectTransform m_bubbleRectTransform;
        private RectTransform m_canvasRectTransform;
        private TextDisplayer m_textDisplayer;
        [SerializeField] private Image Separator;
        private SetTextShadow m_textShadow;
        private string m_hexColor;
        private List<string> m_queue;
        private bool m_showSpeakerName;
        private float textPosXOffset;
        private bool m_textDisplayed;

        #region Events
        public event System.Action onDeactivation;
        #endregion

        #region Public properties
        public bool active { get; set; }
        public RectTransform rectTransform { get { return m_rectTransform; } }
        public RectTransform canvasRectTransform { get { return m_canvasRectTransform; } }
        public TextDisplayer displayer { get { return m_textDisplayer; } }
        public bool automaticContinue { get; set; }
        #endregion

        void Awake()
        {
            m_rectTransform = GetComponent<RectTransform>();
            m_canvasRectTransform = GetComponentInParent<Canvas>().GetComponent<RectTransform>();
            m_bubbleRectTransform = transform.GetChild(0).transform as RectTransform;
            m_textDisplayer = GetComponentInChildren<TextDisplayer>();
            // These two handlers track whether the current chunk is fully shown, which
            // ForceContinue uses to choose between finishing the reveal and moving on.
            m_textDisplayer.start += () => m_textDisplayed = false;
            m_textDisplayer.displayed += () => m_textDisplayed = true;
            m_textDisplayer.bubble = this;
            // Called here because this Awake can run before the displayer's own; Init only runs
            // once.
            m_textDisplayer.Init();
            m_textShadow = m_textDisplayer.GetComponent<SetTextShadow>();
            // Computed once, so changing speakerColor after Awake does not change the name colour.
            m_hexColor = ColorUtility.ToHtmlStringRGB(speakerColor);
            m_queue = new List<string>();
            automaticContinue = true;

            Canvas canvas = GetComponentInParent<Canvas>();
            canvas.sortingOrder = 750;

            // The authored horizontal text offset, reused by CheckScreenPos for both sides.
            textPosXOffset = (m_textDisplayer.transform as RectTransform).anchoredPosition.x;
            Deactivate();
        }

        public void Activate(CustomPunchline punchline)
        {
            Activate(punchline.GetText(), !punchline.hideSpeaker);
        }

        public void Activate(string text, bool showSpeakerName)
        {
            // Any chunks left from a previous activation are discarded.
            m_queue.Clear();
            m_queue.AddRange(SplitText(text));
            active = true;
            m_showSpeakerName = showSpeakerName;

            CheckScreenPos();

            // With an FSM, only 'Enable' is sent here, and this method does not start the first
            // chunk.
            if (fsm)
                fsm.SendEvent("Enable");
            else
            {
                bubble.SetActive(true);
                Continue();
            }
        }

        List<string> SplitText(string text)
        {
            List<string> list = new List<string>();
            string[] cuts = text.Split(m_separators, System.StringSplitOptions.None);
            foreach (string cut in cuts)
            {
                // Lengths ignore markup inside angle brackets. A piece within the limit is kept
                // whole, and an empty piece, such as one after a trailing '</cut>', becomes an
                // empty chunk.
                if (GetLength(cut) <= maxCharacters)
                {
                    list.Add(cut.Trim());
                    continue;
                }
                
                MatchCollection collection = Regex.Matches(cut, m_pattern);
                List<string> sentences = new List<string>();
                foreach (Match match in collection)
                    if (!string.IsNullOrEmpty(match.Value.Trim()))
                        sentences.Add(match.Value);

                // Sentences are packed greedily: with maxCharacters 50 and sentences of 30, 15 and
                // 20 visible characters, the chunks are 45 and 20. A single sentence over the
                // limit stays one chunk.
                while (sentences.Count > 0)
                {
                    string final = sentences[0];
                    sentences.RemoveAt(0);
                    while (sentences.Count > 0 && GetLength(final) + GetLength(sentences[0]) <= maxCharacters)
                    {
                        // Sentences keep their leading spaces, so joining them keeps the original
                        // spacing; only the finished chunk is trimmed.
                        final += sentences[0];
                        sentences.RemoveAt(0);
                    }
                    list.Add(final.Trim());
                }
            }

            return list;
        }

        /// <summary>
        /// Counts visible characters only, so '&lt;b&gt;Hi&lt;/b&gt;' gives 2; everything after an
        /// unclosed '&lt;' is skipped.
        /// </summary>
        private int GetLength(string input)
        {
            int count = 0;
            bool insideBrackets = false;
            foreach (char c in input)
            {
                if (insideBrackets)
                {
                    if (c == '>')
                        insideBrackets = false;
                    continue;
                }
                if (c == '<')
                {
                    insideBrackets = true;
                    continue;
                }

                count++;
            }

            return count;
        }

        public void Continue()
        {
            if (m_queue.Count > 0)
                MoveNext();
            else
                Deactivate();
        }

        void MoveNext()
        {
            if (m_queue.Count == 0)
                return;

            string line = m_queue[0];
            m_queue.RemoveAt(0);
            // Gives for example '<color=#FF0000>Name</color> :\n'. Clearing m_showSpeakerName
            // limits the name to the first chunk of an activation.
            string prefix = string.IsNullOrEmpty(speakerName) || !m_showSpeakerName ? string.Empty : string.Format("<color=#{0}>{1}</color> :\n", m_hexColor, speakerName);
            m_showSpeakerName = false;

            System.Action callback = null;
            // Without automaticContinue no callback is passed, and the next chunk waits for
            // ForceContinue or an outside Continue.
            if (automaticContinue)
                callback = Continue;

            m_textDisplayer.SetText(line, prefix, callback);

            if (fsm)
                fsm.SendEvent("MoveNext");
        }

        public void Deactivate()
        {
            if (fsm)
                fsm.SendEvent("Disable");
            else
                bubble.SetActive(false);

            active = false;
            if (onDeactivation != null)
                onDeactivation();
        }

        /// <summary>
        /// The first call finishes the current reveal at once. A second call, after the displayer
        /// has raised displayed, moves to the next chunk or closes the bubble.
        /// </summary>
        public void ForceContinue()
        {
            if (!active)
                return;

            if (!m_textDisplayed)
                m_textDisplayer.ForceTextDisplay();
            else
                Continue();
        }

        /// <summary>
        /// Mirrors the separator image and moves and aligns the text for the chosen corner.
        /// Left-bottom gives separator scale (1, 1), text x at the authored offset, y 0 and
        /// upper-left alignment. Right-top gives (-1, -1), x = -bubble width - offset, y = -bubble
        /// height and lower-right alignment; a 300-wide bubble with offset 20 puts the text at x =
        /// -320.
        /// </summary>
        public void CheckScreenPos()
        {
            // Bubbles without a separator image keep their authored layout.
            if (Separator == null)
                return;

            RectTransform textRectTransform = m_textDisplayer.transform as RectTransform;
            
            Vector3 separatorScale = Separator.transform.localScale;
            Vector2 textPos = textRectTransform.anchoredPosition;

            Separator.transform.localScale = new Vector3(screenRegionX == ScreenRegionX.Left ? 1f : -1f, screenRegionY == ScreenRegionY.Bottom ? 1f : -1f, 1f);
            textRectTransform.anchoredPosition = new Vector2(screenRegionX == ScreenRegionX.Left ? 0f : -m_bubbleRectTransform.sizeDelta.x, textRectTransform.anchoredPosition.y);

            if (screenRegionX == ScreenRegionX.Left)
            {
                separatorScale.x = 1f;
                textPos.x = textPosXOffset;
                if (screenRegionY == ScreenRegionY.Bottom)
                {
                    m_textDisplayer.textComponent.alignment = TextAnchor.UpperLeft;
                    separatorScale.y = 1f;
                    textPos.y = 0;
                }
                else
                {
                    m_textDisplayer.textComponent.alignment = TextAnchor.LowerLeft;
                    separatorScale.y = -1f;
                    textPos.y = -m_bubbleRectTransform.sizeDelta.y;
                }
            }
            else
            {
                separatorScale.x = -1f;
                textPos.x = -m_bubbleRectTransform.sizeDelta.x - textPosXOffset;
                if (screenRegionY == ScreenRegionY.Bottom)
                {
                    m_textDisplayer.textComponent.alignment = TextAnchor.UpperRight;
                    separatorScale.y = 1f;
                    textPos.y = 0;
                }
                else
                {
                    m_textDisplayer.textComponent.alignment = TextAnchor.LowerRight;
                    separatorScale.y = -1f;
                    textPos.y = -m_bubbleRectTransform.sizeDelta.y;
                }
            }
            Separator.transform.localScale = separatorScale;
            textRectTransform.anchoredPosition = textPos;
        }

        public void SetBlack(bool isBlack)
        {
            // Black text passes false to the shadow component's CustomEnable, and white text
            // passes true.
            m_textShadow.CustomEnable(!isBlack);
            m_textDisplayer.globalColor.startColor = isBlack ? Color.black : Color.white;
        }

        public void SetMiddle(bool isMiddle)
        {
            // A middle bubble gets local y 0; otherwise its anchored y is set to 0, which places
            // it relative to its anchors instead.
            if (isMiddle)
                transform.localPosition = new Vector3(transform.localPosition.x, 0f, transform.localPosition.z);
            else
                m_rectTransform.anchoredPosition = new Vector2(m_rectTransform.anchoredPosition.x, 0f);
        }
    }
}
