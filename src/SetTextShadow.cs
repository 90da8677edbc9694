/*
 * Places a sliced, dark, semi-transparent Image behind a UI Text and sizes it to the text's
 * laid-out lines. Awake creates the "Shadow" object as the first sibling under the text's parent.
 * It subscribes RecalculateSize to a TextDisplayer's OnBegin on this object, or else to an
 * InteractionButton's OnShow in a parent, and OnDestroy removes those handlers. RecalculateSize
 * measures the widest line and the summed line heights, then scales that box by expand, the
 * CanvasScaler ratios and scale. Update keeps the shadow's alpha at the text's alpha times
 * maxAlpha.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class SetTextShadow : MonoBehaviour
{
    [Range(-100, 100)]
    public float expand = 10;
    public Text targetUIText;

    private Image image;

    private RectTransform imageRT;
    private RectTransform rectTr;
    public Sprite sprite;
    public float scale = 0.5f;

    [Range(0f, 1f)]
    public float maxAlpha = 0.25f;

    private string text
    {
        get
        {
            return targetUIText.text;
        }
    }

    private Vector2 targetPosition;
    private Vector2 targetSize;
    private bool active;

    private List<UILineInfo> m_lines = new List<UILineInfo>();
    private List<UICharInfo> m_characters = new List<UICharInfo>();

    CanvasScaler _canvas;
    /// <summary>
    /// Looks up the CanvasScaler in a parent on first use and caches it. Both ratio methods read
    /// it.
    /// </summary>
    CanvasScaler canvas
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

    [Range(-100, 100)]
    public float fixedExpandX;

    [Range(-100, 100)]
    public float fixedExpandY;

    private FictionEngine.Engine.TextDisplayer textDisplayer;
    private InteractionButton interactionButton;


    /// <summary>
    /// In the editor, falls back to a Text on this same object when none is assigned.
    /// </summary>
    private void OnValidate()
    {
        if (targetUIText == null)
            targetUIText = GetComponent<Text>();
    }

    private void Awake()
    {
        rectTr = transform as RectTransform;
        GameObject go = new GameObject("Shadow");
        image = go.AddComponent<Image>();
        image.transform.SetParent(transform.parent);
        // UI draws siblings in hierarchy order, so index 0 puts the shadow behind the text and the
        // other siblings.
        image.transform.SetSiblingIndex(0);
        image.transform.position = transform.position;
        image.type = Image.Type.Sliced;
        imageRT = image.GetComponent<RectTransform>();
        imageRT.sizeDelta = rectTr.sizeDelta;
        image.sprite = sprite;
        // The shadow starts fully transparent until Update copies the text's alpha into it.
        image.color = new Color(0, 0, 0, 0);
        image.transform.localScale = Vector3.one * scale;

        textDisplayer = GetComponent<FictionEngine.Engine.TextDisplayer>();
        if (textDisplayer != null)
        {
            textDisplayer.OnBegin += RecalculateSize;
        }
        else
        {
            interactionButton = GetComponentInParent<InteractionButton>();
            if (interactionButton != null)
            {
                interactionButton.OnShow += RecalculateSize;
            }
        }


    }

    private void OnDestroy()
    {
        if (textDisplayer != null)
        {
            textDisplayer.OnBegin -= RecalculateSize;
        }

        if (interactionButton != null)
        {
            interactionButton.OnShow -= RecalculateSize;
        }
    }

    public void RecalculateSize()
    {
        // Scale is applied again here because every size below is divided by it.
        image.transform.localScale = Vector3.one * scale;

        var settings = targetUIText.GetGenerationSettings(targetUIText.rectTransform.rect.size);
        var gen = targetUIText.cachedTextGenerator;

        // Populate lays the text out for the current rect, so the line and character lists reflect
        // real wrapping.
        gen.Populate(targetUIText.text, settings);

        gen.GetLines(m_lines);
        gen.GetCharacters(m_characters);

        // The box starts at the first character's cursor position, shifted by the text's world
        // position, with zero size.
        Rect rect = new Rect (m_characters[0].cursorPos + (Vector2) targetUIText.transform.position, Vector2.zero);
        for (int lineIndex = 0; lineIndex < m_lines.Count; lineIndex++)
        {
            // Height grows downward as a negative value. The first line counts at full height,
            // later lines are multiplied by lineSpacing. For two lines of 20 at spacing 1.2,
            // height = -20 - 24 = -44.
            rect.height -= m_lines[lineIndex].height * (lineIndex == 0 ? 1 : targetUIText.lineSpacing);

            float width = 0f;
            // On every line but the last, the loop stops one character before the next line's
            // start, so that character is not counted. The last line runs to the end of the
            // character list.
            int endCharIndex = lineIndex < m_lines.Count - 1 ? m_lines[lineIndex + 1].startCharIdx - 1 : m_characters.Count;
            for (int charIndex = m_lines[lineIndex].startCharIdx; charIndex < endCharIndex; charIndex++)
            {
                width += m_characters[charIndex].charWidth;
            }

            if (rect.width < width)
                rect.width = width;
        }

        targetPosition = rect.center;
        // Example: width 200, height -44, expand 10, both ratios 1, scale 0.5 gives (200, 44) *
        // 1.1 / 0.5 = (440, 96.8). Dividing by scale offsets the shadow's local scale.
        targetSize = new Vector2 (rect.size.x * GetScalerDiffRatio(), -rect.size.y) * (100 + expand) / 100 * GetScalerRatio() / scale;
        // The fixed margins are divided by scale too, so they keep their size after the shadow is
        // scaled.
        targetSize.x += fixedExpandX / scale;
        targetSize.y += fixedExpandY / scale;
        image.transform.position = targetPosition;
        imageRT.sizeDelta = targetSize;

        active = true;

    }

    private void Update()
    {
        // When the text is fully transparent, the shadow keeps whatever color it already had.
        if (targetUIText.color.a <= 0) return;
        image.color = new Color(0, 0, 0, targetUIText.color.a * maxAlpha);
    }

    private Vector2 GetPosition()
    {
        Vector3 position = new Vector3(-targetUIText.rectTransform.rect.width, targetUIText.rectTransform.rect.height) / 2f / GetScalerRatio();
        return transform.position + position;
    }

    /// <summary>
    /// In ScaleWithScreenSize mode, this returns the reference-to-screen ratio, blended between
    /// width and height by matchWidthOrHeight. With reference 1920x1080, screen 960x540 and match
    /// 0.5: kX = 2, kY = 2, result 2. The other modes return 1.
    /// </summary>
    private float GetScalerRatio()
    {
        switch(canvas.uiScaleMode)
        {
            case CanvasScaler.ScaleMode.ConstantPixelSize:
                return 1;
            case CanvasScaler.ScaleMode.ScaleWithScreenSize:

                // Get matches
                float refX = canvas.referenceResolution.x;
                float refY = canvas.referenceResolution.y;

                Vector2 screenSize = SetTextShadow.GetMainGameViewSize();
                float scrX = screenSize.x;
                float scrY = screenSize.y;

                float kX = refX / scrX;
                float kY = refY / scrY;

                return Mathf.Lerp(kX, kY, canvas.matchWidthOrHeight);
            case CanvasScaler.ScaleMode.ConstantPhysicalSize:
                return 1;
        }

        return 1;
    }

    /// <summary>
    /// Screen aspect divided by reference aspect. For 2560x1080 against 1920x1080: 2.370 / 1.778 ≈
    /// 1.33, which widens the shadow on wider screens.
    /// </summary>
    private float GetScalerDiffRatio()
    {
        float refX = canvas.referenceResolution.x;
        float refY = canvas.referenceResolution.y;

        float refRatio = refX / refY;

        Vector2 screenSize = SetTextShadow.GetMainGameViewSize();
        float scrRatio = screenSize.x / screenSize.y;

        return scrRatio / refRatio;
    }

    public static Vector2 GetMainGameViewSize()
    {
        return new Vector2(Screen.width, Screen.height);
    }

    /// <summary>
    /// Turning the component off also stops Update, so the shadow image is toggled with it.
    /// </summary>
    public void CustomEnable(bool _enabled)
    {
        enabled = _enabled;
        image.enabled = _enabled;
    }
}
