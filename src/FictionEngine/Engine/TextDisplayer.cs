/*
 * Plays one line of text as a queue of TextEvents. SetText picks a background sprite for the line
 * count and splits the line into plain-text runs, each a RevealTextEvent, and tags, each an event
 * class found by name. It then enables the component. Update runs the head event each frame and
 * drops it once done. After the last one, displayed fires, and after a reading wait the component
 * disables itself and raises end and the caller's callback.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace FictionEngine.Engine
{
    [RequireComponent(typeof(Text))]
    public class TextDisplayer : MonoBehaviour
    {
        public static float speedMultiplicator = 1f;

        #region Public enums
        public enum TextDisplayMode
        {
            LetterByLetter,
            Fade
        }
        #endregion

        #region Event fields
        public event System.Action start;
        public event System.Action<bool> pause;
        public event System.Action displayed;
        public event System.Action end;
        #endregion

        [HideInInspector]
        public SpeechBubble bubble;
        public TextDisplayMode appearMode;

        private const string m_baseEventClassName = "TextEvent";
        private System.Action m_update;
        [HideInInspector]
        public List<TextEvent> m_events;
        private float m_timer;
        private float m_toWait;
        private System.Action m_callback;

        #region Bubble background fields
        public Sprite[] imagesForEachLines;
        public Image m_bubbleBackground;
        #endregion

        private Text m_text;
        public Color textColor;
        [HideInInspector]
        public GlobalColor globalColor;

        #region Public events
        public System.Action OnBegin;
        public System.Action OnEnd;
        #endregion

        #region Public properties
        public Text textComponent { get { return m_text; } }
        public int textSpeedLevel { get; set; }
        public string fullText { get; private set; }
        public int visibleTextIndex { get; set; }
        #endregion

        private bool initialised;

        void Awake()
        {
            Init();
        }

        public void Init()
        {
            // Runs only once, even when both Awake and SpeechBubble.Awake call it.
            if (initialised)
                return;
            initialised = true;
            m_text = GetComponent<Text>();
            m_events = new List<TextEvent>();
            // Update only runs while enabled, so the displayer idles until SetText has events to
            // play.
            enabled = false;
            // The parent's GlobalColor holds the start alpha and colour that reveal events and
            // SetBlack change.
            globalColor = transform.parent.GetComponent<GlobalColor>();
        }

        public void SetText(string text, string prefix, System.Action callback)
        {
            // Alpha restarts at 0, which Fade-mode reveals raise back to 1.
            globalColor.startAlpha = 0;
            globalColor.ForceUpdate();

            // Measured on the raw text, tags included, before it is parsed.
            ComputeNumberOfLines(text);

            m_text.text = string.Empty;
            textSpeedLevel = 2;
            fullText = string.Empty;
            m_callback = callback;

            GenerateEventsList(text);
            // The prefix, such as the speaker name, is added after parsing, so its markup never
            // becomes an event; visibleTextIndex starts after it, so the first reveal keeps it
            // visible.
            fullText = prefix + fullText;

            visibleTextIndex = prefix.Length;

            // OnBegin listeners see the complete text. Afterwards, letter-by-letter mode clears it
            // for the reveals, while Fade mode keeps it and animates alpha instead.
            m_text.text = fullText;

            if (m_text.enabled && OnBegin != null)
                OnBegin();

            if (appearMode != TextDisplayMode.Fade)
                m_text.text = string.Empty;

            // With no events the component stays disabled, so neither end nor the callback is
            // raised for this line.
            if (m_events.Count > 0)
            {
                m_update = EventsUpdate;
                enabled = true;
                if (start != null)
                    start();
            }
        }

        public void SetTextColor(bool isLight)
        {
            // A light background gets the dark colour, and a dark one the light colour.
            textColor = isLight ? AnalyseScreenPixels.darkColor : AnalyseScreenPixels.lightColor;
            if (globalColor)
                globalColor.startColor = textColor;
            else
                textComponent.color = textColor;
        }

        /// <summary>
        /// Splits on angle brackets: text before a '&lt;' becomes one piece, the bracketed tag
        /// another, and the text after '&gt;' starts the next piece.
        /// </summary>
        void GenerateEventsList(string text)
        {
            m_events.Clear();

            bool stock = false;
            string currentString = string.Empty;
            foreach (char c in text)
            {
                if (stock)
                {
                    if (c == '>')
                    {
                        currentString += c;
                        stock = false;
                        CreateEventFrom(currentString);
                        currentString = string.Empty;
                    }
                    else
                        currentString += c;
                }
                else
                {
                    if (c == '<')
                    {
                        if (!string.IsNullOrEmpty(currentString))
                        {
                            CreateEventFrom(currentString);
                            currentString = string.Empty;
                        }
                        currentString += c;
                        stock = true;
                    }
                    else
                        currentString += c;
                }
            }
            if (!string.IsNullOrEmpty(currentString))
                CreateEventFrom(currentString);
        }

        void CreateEventFrom(string input)
        {
            if (input[0] == '<')
            {
                string[] splitform = input.Split('=');
                // The two leading characters are dropped and the next letter is upper-cased, so a
                // name that then reads 'wait' creates WaitTextEvent. The trimmed text between '='
                // and '>' becomes its parameter.
                string t = splitform[0].Substring(2);
                t = t[0].ToString().ToUpper() + t.Substring(1);
                TextEvent evt = System.Activator.CreateInstance(System.Type.GetType(typeof(TextDisplayer).Namespace + "." + t + m_baseEventClassName)) as TextEvent;
                evt.Init(this, splitform[1].Substring(0, splitform[1].Length - 1).Trim());
                m_events.Add(evt);
            }
            else
            {
                RevealTextEvent evt = new RevealTextEvent();
                evt.Init(this, input);
                m_events.Add(evt);
                // Only plain text counts toward fullText, so tags take no room in the revealed
                // line.
                fullText += input;
            }
        }

        public void Pause(bool value)
        {
            if (pause != null)
                pause(value);
        }

        public void ForceTextDisplay()
        {
            // Clearing m_update stops the event queue. The callback is not run and the component
            // stays enabled, so moving on needs a later Continue.
            m_update = null;
            m_text.text = fullText;
            if (displayed != null)
                displayed();
            if (end != null)
                end();
        }

        public void ForceEnd()
        {
            if (end != null)
                end();
        }

        void Update()
        {
            if (m_update != null)
                m_update();
        }

        void EventsUpdate()
        {
            m_events[0].Update();
            if (m_events[0].done)
            {
                // OnRemove runs while the event is still in the list, which RevealTextEvent relies
                // on to tell that it is last.
                m_events[0].OnRemove();
                m_events.RemoveAt(0);
                if (m_events.Count == 0)
                {
                    m_timer = 0;
                    // At 0.02 seconds per character of the component text, markup included, a
                    // 150-character text waits 3 seconds.
                    m_toWait = CalculateIdealReadingTime(m_text.text);
                    m_update = AdditionalWait;
                    if (OnEnd != null)
                        OnEnd();
                    if (displayed != null)
                        displayed();
                }
            }
        }

        void AdditionalWait()
        {
            m_timer += Time.deltaTime;
            if (m_timer >= m_toWait)
            {
                enabled = false;
                if (end != null)
                    end();

                if (m_callback != null)
                    m_callback();
            }
        }

        float CalculateIdealReadingTime(string text)
        {
            return text.Length * 0.02f;
        }

        void ComputeNumberOfLines(string text)
        {
            m_text.text = text;
            m_text.Rebuild(CanvasUpdate.PostLayout);
            TextGenerationSettings settings = m_text.GetGenerationSettings(m_text.rectTransform.rect.size);
            m_text.cachedTextGenerator.Populate(m_text.text, settings);

            int numberOfLines = m_text.cachedTextGenerator.lineCount;
            if (numberOfLines == 0)
            {
                Debug.LogError("Zero lines in bubble, why??", this);
                return;
            }

            // The sprite index is the line count minus one, so three lines use the third sprite;
            // more lines than sprites keep the current sprite.
            if (imagesForEachLines.Length < numberOfLines)
                return;

            m_bubbleBackground.sprite = imagesForEachLines[numberOfLines - 1];
        }
    }
}
