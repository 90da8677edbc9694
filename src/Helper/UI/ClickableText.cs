/*
 * Makes every occurrence of one localized substring inside a UI Text act as a click target with
 * particles over it. The substring is the Language text at targetTextIndex, and GetLocalBoundsOf
 * regenerates the Text layout to return one rect per line that each occurrence spans. Update
 * refreshes the shared rects list on every visible frame, CheckParticles keeps the particles list
 * the same length by borrowing from or returning to UIManager, and SetParticlePosition places each
 * particle over its rect. A click tests the pointer against fresh rects and raises the success or
 * fail events; success recolors the substring and ends every particle.
 */
using Helper.Input;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Helper.UI
{
    //================================================= 
    ///<summary>
    /// not the most optimized , for now the text need to be entirely generated on the first frame 
    ///</summary>
    //================================================= 
    public class ClickableText : MonoBehaviour, IPointerClickHandler
    {
        //================================================= 
        //	[Variables]
        //================================================= 

        public Text targetUIText;
        /// <summary>
        /// Filled lazily by the canvas property below. A CanvasScaler must exist on this object or
        /// a parent, because every scaler ratio lookup reads it.
        /// </summary>
        CanvasScaler _canvas;
        private CanvasScaler canvas
        {
            get
            {
                if (_canvas == null)
                {
                    _canvas = GetComponentInParent<CanvasScaler>();
                }
                return _canvas;
            }
        }
        /// <summary>
        /// Reused buffers that the Text's generator fills with line and character layout.
        /// GetLocalBoundsOf and drawEachChar overwrite them on each call.
        /// </summary>
        List<UILineInfo> m_lines = new List<UILineInfo>();
        List<UICharInfo> m_characters = new List<UICharInfo>();
        /// <summary>
        /// CanvasGroups from this object up to the root, nearest first, gathered once in Awake.
        /// Later changes to the hierarchy are not picked up.
        /// </summary>
        List<CanvasGroup> m_canvasGroups;
        /// <summary>
        /// Passed to Language.GetTextAtIndex on every read of targetText to get the substring to
        /// find.
        /// </summary>
        public int targetTextIndex;
        Camera _mainCamera;

        /// <summary>
        /// Only the selection gizmo uses this: it draws each rect scaled by this value around the
        /// same center, while the click test uses the unscaled rects.
        /// </summary>
        public float HitBoxSizeMultiplier = 2.0f;


        /// <summary>
        /// Latest bounds of the substring, one per line spanned. Update, OnPointerClick and
        /// OnDrawGizmosSelected each replace it, and Update pairs rects[i] with particles[i].
        /// </summary>
        List<Rect> rects = new List<Rect>();

        public string targetText
        {
            get
            {
                return Language.GetTextAtIndex(targetTextIndex);
            }
        }
        string text { get { return targetUIText.text; } }

        // For debugging we save the last click Position
        Vector3 DebugLastClick = new Vector3();
        float scalerRatio;
        public UnityEvent OnSuccess;
        /// <summary>
        /// Receives targetText after OnSuccess fires; OnFailParam below does the same after OnFail.
        /// </summary>
        public Action<string> OnScuccessParam;
        public UnityEvent OnFail;
        public Action<string> OnFailParam;

        // just for fun , some particles :p 
        public List<UIParticlesManager.UIParticles> particles = new List<UIParticlesManager.UIParticles>();
        /// <summary>
        /// Pool that supplies particles. It must be assigned once any rect is found, because
        /// CheckParticles calls it to grow the list.
        /// </summary>
        public UIParticlesManager UIManager;

        [SerializeField]
        public Button m_padButton;

        Camera mainCamera
        {
            get
            {
                if (_mainCamera == null)
                {
                    _mainCamera = Camera.main;
                }
                return _mainCamera;
            }
        }

        //================================================= 
        //	[Functions]
        //================================================= 

        // Use this for initialization
        protected void Awake()
        {
            _canvas = GetComponentInParent<CanvasScaler>();
            scalerRatio = GetScalerRatio();

            // Walks from this transform up through every parent, so index 0 is the closest group.
            // IsInteractable and GetAlpha rely on that order to stop at the first group that
            // ignores its parents.
            m_canvasGroups = new List<CanvasGroup>();
            for (Transform transform = this.transform; transform != null; transform = transform.parent)
            {
                CanvasGroup canvasGroup = transform.GetComponent<CanvasGroup>();
                if (canvasGroup != null)
                    m_canvasGroups.Add(canvasGroup);
            }
            // The immediate call only clears particles here: rects is still empty, so
            // CheckParticles returns at once.
            Language.OnChange += OnLanguageChange;
            OnLanguageChange(Language.index);

        }

        private void Start()
        {
            if (m_padButton == null)
            {
                return;
            }
            m_padButton.gameObject.SetActive(false);
        }

        public void OnDestroy()
        {
            // Removes the handler added in Awake, so Language.OnChange stops calling into this
            // destroyed component.
            Language.OnChange -= OnLanguageChange;
        }

        public void OnLanguageChange(int LanguageIndex)
        {
            // Drops the references without marking them unused, because UIParticlesManager's own
            // language handler frees its entries. CheckParticles then borrows a new set sized to
            // the current rects.
            particles.Clear();
            CheckParticles();
        }

        public void CheckParticles()
        {
            // With no rects, no occurrence is laid out, and the list is left as it is.
            if (rects.Count == 0)
                return;
            // Grow: borrow one pooled particle per missing slot. For example, 1 particle and 3
            // rects requests 2 more.
            if (particles.Count < rects.Count)
            {
                for (int i = particles.Count; i < rects.Count; i++)
                {
                    particles.Add(UIManager.GetParticule());
                }
            }

            // Shrink: mark the surplus unused so the pool can hand it out again, then drop it.
            // With 5 particles and 3 rects, indices 3 and 4 are released and RemoveRange(3, 2)
            // removes them.
            if (particles.Count > rects.Count)
            {
                for (int i = rects.Count; i < particles.Count; i++)
                {
                    particles[i].used = false;
                }
                particles.RemoveRange(rects.Count, particles.Count - rects.Count);
            }
        }

        /// <summary>
        /// The element is interactable unless some group from here upward is not. A group with
        /// ignoreParentGroups ends the walk and its own flag decides, so groups above it are never
        /// checked.
        /// </summary>
        private bool IsInteractable()
        {
            for (int i = 0; i < m_canvasGroups.Count; ++i)
            {
                if (m_canvasGroups[i].ignoreParentGroups)
                    return m_canvasGroups[i].interactable;
                if (!m_canvasGroups[i].interactable)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Multiplies group alphas from the nearest group up to and including the first group that
        /// ignores its parents. For example, 0.5 and 0.4 give 0.2.
        /// </summary>
        private float GetAlpha()
        {
            float alpha = 1f;
            for (int i = 0; i < m_canvasGroups.Count; ++i)
            {
                alpha *= m_canvasGroups[i].alpha;
                if (m_canvasGroups[i].ignoreParentGroups)
                    return alpha;
            }
            return alpha;
        }

        // Update is called once per frame
        protected void Update()
        {

            // Skips all work while the text is fully transparent, leaving the particles where they
            // were last placed.
            if (Mathf.Approximately(GetAlpha(), 0f)) return;
            // Recomputed every frame so the particles follow any change in layout or position.
            rects = GetLocalBoundsOf(targetText, Vector2.zero, 0);

            // Reconciling counts here lets SetParticlePosition below index particles by rect
            // index.
            if (particles == null || particles.Count != rects.Count)
            {
                CheckParticles();
            }
            scalerRatio = GetScalerRatio();
            // GetLines can give us an idea about where to instance our particles :D 
            for (int i = 0; i < rects.Count; i++)
            {
                // Set Particles position 
                SetParticlePosition(rects[i], particles[i], scalerRatio);
            }
        }
        //-------------------------------------------------------------------------------------
        protected List<Rect> GetLocalBoundsOf(string part, Vector2 offset, int startSearchIndex = 0)
        {
            // Builds one rect per line covered by each occurrence of part at or after
            // startSearchIndex. Positions come from the generator's cursor positions plus the
            // Text's world position.
            List<Rect> rects = new List<Rect>();
            int indexOfPart = text.IndexOf(part, startSearchIndex);
            // An empty part must stop here: IndexOf returns the start index for an empty string,
            // so the recursion at the end would never stop.
            if (indexOfPart == -1 || part.Length == 0)
                return rects;
            // Exclusive end of the match. For "world" in "hello world", the start is 6 and this is
            // 11.
            int endindexOfPart = indexOfPart + part.Length;

            // Populating with the current rect size makes the character data match how the Text is
            // laid out right now.
            TextGenerationSettings genSettings = targetUIText.GetGenerationSettings(targetUIText.rectTransform.rect.size);
            TextGenerator textGenerator = targetUIText.cachedTextGenerator;
            // generate or update texts
            textGenerator.Populate(targetUIText.text, genSettings);
            // get text infos (lines and characters)
            textGenerator.GetLines(m_lines);
            textGenerator.GetCharacters(m_characters);

            // continue if text contains substring
            if (!text.ToLower().Contains(part.ToLower()))
                return rects;

            // flags
            bool seeked = false;
            Vector2 topleft = GetPosition();

            // Lines before the one holding the first matched character are skipped. After that,
            // each line adds one rect until the line that holds the last matched character.
            for (int i = 0; i < m_lines.Count; i++)
            {
                // if the next ones' first char is behind the text the part looking for
                // then the text continues on next lines
                if (i < m_lines.Count - 1)
                {
                    // A line is skipped while the next line still starts at or before the match.
                    // Once seeked is set, no more lines are skipped this way.
                    if (m_lines[i + 1].startCharIdx <= indexOfPart && !seeked)
                        continue;
                }

                seeked = true;

                // The rect starts at the match start, or at the line start for continuation lines,
                // using that character's cursor position.
                Rect localBounds = new Rect(m_characters[Mathf.Max(indexOfPart, m_lines[i].startCharIdx)].cursorPos + (Vector2)targetUIText.transform.position, Vector2.zero);
                // Height is negative because the rect extends downward from the cursor at the top
                // of the line. OnPointerClick passes allowInverse to Rect.Contains so it still
                // works.
                localBounds.height = -m_lines[i].height;

                // get the last character id of this line by getting the next starting character if there is one
                int lastCharIndex = i < m_lines.Count - 1 ? m_lines[i + 1].startCharIdx - 1 : m_characters.Count;
                // continue if part found in the lines
                if (i != m_lines.Count - 1)
                {
                    // Lines that start at or after the end of the match add no rect.
                    if (m_lines[i].startCharIdx >= endindexOfPart)
                        continue;
                }

                // we look for the substring in the currently processing lined text
                for (int j = Mathf.Max(indexOfPart, m_lines[i].startCharIdx); j < Mathf.Min(endindexOfPart, lastCharIndex); j++)
                {
                    // to be sure about the sizes of the char, just get how the Text component renders a single character, 
                    // no indentations and other stuff included (a character one?)
                    if (float.IsNaN(m_characters[j].charWidth) && !(m_characters[j].charWidth < 1.0F))
                        continue;
                    char currentChar = text[j];

                    // Width is the sum of character advances. For "world" in a one-line "hello
                    // world", characters 6 to 10 are summed into a single rect.
                    localBounds.width += m_characters[j].charWidth;
                }

                rects.Add(localBounds);

                // we end the loop if we have processed the last index of the part string 
                if (lastCharIndex >= endindexOfPart)
                    break;
            }
            // Searches again from just past this match, so the occurrences come back in text
            // order. The recursion ends when IndexOf finds nothing.
            rects.AddRange(GetLocalBoundsOf(part, offset, endindexOfPart));

            // return all the rects in the lines
            return rects;
        }
        public void OnPointerClickExternal(BaseEventData eventData)
        {
            // Adapter for callbacks that pass BaseEventData. The cast throws if the data is not a
            // PointerEventData.
            OnPointerClick((PointerEventData)eventData);
        }
        public void OnSubmit()
        {
            // Submit counts as a hit: the success events fire and the substring is recolored.
            OnSuccessMethod(true);
        }
        //-------------------------------------------------------------------------------------
        public void OnPointerClick(PointerEventData eventData)
        {
            // debud click position 
            DebugLastClick = eventData.position;
            // Rebuilt here so the test uses the current layout. The pointer's screen position is
            // compared directly with these rects.
            rects = GetLocalBoundsOf(targetText, Vector2.zero, 0);
            bool found = false;
            for (int i = 0; i < rects.Count; i++)
            {
                // allowInverse is needed because every rect has a negative height. Any single rect
                // containing the point is enough for a hit.
                if (rects[i].Contains(DebugLastClick, true))
                {
                    found = true;
                }
            }

            if (found)
            {
                OnSuccessMethod();
            }
            else
            {
                OnFailMethod();
            }
        }
        void ParticleAligment(Rect rect, int index)
        {
            if (particles.Count <= index || particles[index] == null) return;
            Vector3 pos = mainCamera.ViewportToWorldPoint(new Vector3(rect.position.x, rect.position.y, mainCamera.nearClipPlane));
        }
        /// <summary>
        /// Passing false for clicked skips both success events but still recolors the text and ends
        /// the particles. DisableAfter also turns this component off, which stops Update.
        /// </summary>
        public void OnSuccessMethod(bool clicked = true, bool DisableAfter = false)
        {
            if (clicked)
            {
                OnSuccess.Invoke();
                if (OnScuccessParam != null)
                    OnScuccessParam(targetText);
            }
            // StringExtentions.SetColor receives the full text, the substring and this color, and
            // its result becomes the Text content.
            targetUIText.text = StringExtentions.SetColor(text, targetText, new Color(0.8745f, 0.5568f, 0.0549f));
            for (int i = 0; i < particles.Count; i++)
            {
                particles[i].OnEnd();
            }
            if (DisableAfter)
                this.enabled = false;
        }
        /// <summary>
        /// Searches children of root in GetComponentsInChildren order and focuses the first pad
        /// button that is interactable. Returns null and leaves the selection unchanged when none
        /// qualifies.
        /// </summary>
        public static Selectable SelectFirstAvailable(GameObject root)
        {
            ClickableText[] texts = root.GetComponentsInChildren<ClickableText>();
            for (int i = 0; i < texts.Length; i++)
            {
                if (texts[i].m_padButton != null && texts[i].m_padButton.IsInteractable())
                {
                    Selectable validSelectable = texts[i].m_padButton;
                    EventSystem.current.SetSelectedGameObject(validSelectable.gameObject);
                    return validSelectable;
                }
            }
            return null;
        }
        public void OnFailMethod()
        {
            OnFail.Invoke();
            if (OnFailParam != null)
                OnFailParam(targetText);
        }
        //-------------------------------------------------------------------------------------
        // show/hide interactivity 
        public void Show()
        {
            // A disabled component stays hidden here, but Hide has no such check.
            if (!enabled)
                return;
            foreach (UIParticlesManager.UIParticles particle in particles)
            {
                particle.transform.gameObject.SetActive(true);
            }
            this.gameObject.SetActive(true);
        }
        public void Hide()
        {
            foreach (UIParticlesManager.UIParticles particle in particles)
            {
                particle.transform.gameObject.SetActive(false);
            }
            this.gameObject.SetActive(false);
        }
        //-------------------------------------------------------------------------------------
        // get the position of the 
        Vector2 GetPosition()
        {
            // Offset is half the rect width to the left and half its height up, divided by the
            // scaler ratio. A 200 by 100 rect at ratio 1 gives (-100, 50) from the object's
            // position.
            Vector3 pivotDifferenceVector = new Vector3(
                -targetUIText.rectTransform.rect.width,
                targetUIText.rectTransform.rect.height) / 2 / GetScalerRatio();
            return (transform.position + pivotDifferenceVector);
        }
        //-------------------------------------------------------------------------------------
        // Get the scaller of the rect transform (helps in calculations)
        float GetScalerRatio()
        {
            switch (canvas.uiScaleMode)
            {
                case CanvasScaler.ScaleMode.ConstantPixelSize:
                    return 1.0f;
                case CanvasScaler.ScaleMode.ScaleWithScreenSize:
                    float referenceWidth = canvas.referenceResolution.x;
                    float referenceHeight = canvas.referenceResolution.y;
                    Vector2 canvasSize = GetMainGameViewSize();
                    float screenWidth = canvasSize.x;
                    float screenHeight = canvasSize.y;
                    // Canvas units per screen pixel on each axis, blended by matchWidthOrHeight. A
                    // 1920x1080 reference on a 1280x1080 screen gives 1.5 and 1, and a match of
                    // 0.5 yields 1.25.
                    float widthRatio = referenceWidth / screenWidth;
                    float heightRatio = referenceHeight / screenHeight;
                    float weightedRatio = Mathf.Lerp(widthRatio, heightRatio, canvas.matchWidthOrHeight);
                    return weightedRatio;
                // All other modes are treated as one canvas unit per pixel.
                case CanvasScaler.ScaleMode.ConstantPhysicalSize:
                    return 1.0f;
                default:
                    return 1.0f;
            }
        }
        //-------------------------------------------------------------------------------------
        // Get the main View size (where the canvas is rendered)
        public static Vector2 GetMainGameViewSize()
        {
            return new Vector2(Screen.width, Screen.height);
        }
        //-------------------------------------------------------------------------------------
        public void SetParticlePosition(Rect pos, UIParticlesManager.UIParticles particle, float scalerRatio)
        {
            UIManager.usedOnLastFrame = true;

            Vector2 screenSIze = GetMainGameViewSize();
            float widthToHeight = screenSIze.x / screenSIze.y;
            // position 
            Vector2 percentPosition = new Vector2(pos.center.x / screenSIze.x, pos.center.y / screenSIze.y);
            // Shifts and doubles the screen fraction into the range -1 to 1. On a 1920x1080
            // screen, center (1440, 270) gives (0.75, 0.25), then (-0.25 shifted) (0.25, -0.25),
            // then (0.5, -0.5).
            percentPosition.x -= 0.5f;
            percentPosition.y -= 0.5f;
            percentPosition *= 2;
            // z is fixed at 1. Scale uses the same fraction-times-two without the shift, so a 192
            // pixel wide rect on a 1920 screen gets 0.2. Abs undoes the negative rect height.
            particle.localPosition = new Vector3(percentPosition.x, percentPosition.y, 1.0f);
            // scales
            particle.scale = new Vector3(Mathf.Abs(pos.width) / screenSIze.x, Mathf.Abs(pos.height) / screenSIze.y, 0) * 2;
        }
        private void OnDrawGizmosSelected()
        {

            // do nothing if null
            if (targetUIText == null)
                return;



            // Magenta draws the exact rect and green draws it scaled by HitBoxSizeMultiplier about
            // its center. The scaled rect is written back into rects, so after a gizmo pass the
            // field holds the enlarged version.
            rects = GetLocalBoundsOf(targetText, Vector2.zero, 0);
            for (int i = 0; i < rects.Count; i++)
            {
                Rect larger;
                larger = new Rect();
                larger.size = rects[i].size * HitBoxSizeMultiplier;
                larger.center = rects[i].center;
                Gizmos.color = Color.magenta;
                DrawRect(rects[i]);
                rects[i] = larger;
                Gizmos.color = Color.green;
                DrawRect(rects[i]);
            }
            // The last click position is only recorded during play.
            if (Application.isPlaying)
            {
                Gizmos.DrawSphere(DebugLastClick, 5.0f);
            }

            // draw the size of the lines and characters
            Gizmos.color = new Color(1, 1, 1, 0.25f);
            drawEachChar();
        }
        public static void DrawRect(Rect rect, Vector2 offset = new Vector2())
        {
            // Draws the four edges from (x, y), going right by width and up by height, so a
            // negative height draws downward. The offset shifts the whole outline.
            Vector3 position = new Vector3(rect.x, rect.y, 0);
            position += (Vector3)offset;
            Gizmos.DrawLine(position, position + Vector3.up * rect.height);
            Gizmos.DrawLine(position, position + Vector3.right * rect.width);
            Gizmos.DrawLine(position + Vector3.up * rect.height, position + Vector3.right * rect.width + Vector3.up * rect.height);
            Gizmos.DrawLine(position + Vector3.right * rect.width, position + Vector3.right * rect.width + Vector3.up * rect.height);
        }
        // helps drawing all chars and line gizmos
        void drawEachChar()
        {
            // gets lines and characters
            targetUIText.cachedTextGenerator.GetLines(m_lines);
            // Reads whatever the cached generator last produced without populating it, so the
            // boxes show the layout from the most recent generation.
            targetUIText.cachedTextGenerator.GetCharacters(m_characters);

            Vector2 cursor = GetPosition();

            for (int i = 0; i < m_lines.Count; i++)
            {
                // gets information about the line (so we can get the character size from the latest line's start-index to it's relative end)
                int startCharIdx = m_lines[i].startCharIdx;
                int lastCharIndex = i < m_lines.Count - 1 ? m_lines[i + 1].startCharIdx - 1 : m_characters.Count;

                // scale of sizes
                float scaleFactorX = (float)targetUIText.cachedTextGenerator.fontSizeUsedForBestFit / targetUIText.fontSize;
                // Each character box is the line height times the Text's lineSpacing tall, drawn
                // downward from that character's cursor.
                float lineHeigth = targetUIText.lineSpacing * m_lines[i].height;

                // loop through every character of the line. 
                for (int j = startCharIdx; j < Mathf.Min(lastCharIndex, text.Length); j++)
                {
                    float charWidth = m_characters[j].charWidth;
                    cursor = m_characters[j].cursorPos + (Vector2)targetUIText.transform.position;
                    // draw the rectangle for each character's width
                    Rect rect = new Rect(cursor, new Vector2(charWidth, -lineHeigth));
                    DrawRect(rect);
                }
            }
        }
    }
}
