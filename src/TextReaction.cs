/*
 * Shows a line of text, looked up by id hash, through the scene's TextUI. It can override the text
 * colour and passes a delay along.
 */
using UnityEngine;

public class TextReaction : Reaction
{
    private TextUI m_textUI;

    [HashAttribute("id")]
    public int hash;
    public bool overrideDefaultTextColor;
    [ConditionalHide("overrideDefaultTextColor", hideInInspector = true)]
    public Color textColor = Color.white;
    /// <summary>
    /// This delay is passed to the UI call and does not hold back the reaction itself.
    /// </summary>
    public float delay = 0;

    protected override void SpecificInit()
    {
        // TextUI is found once at init, so it must exist in the scene by then.
        m_textUI = FindObjectOfType<TextUI>();
    }

    protected override void ImmediateReaction(Interactor interactor)
    {
        string txt = TextManager.GetLine(hash);
        // Without the override, TextUI uses its own default colour.
        if (overrideDefaultTextColor)
        {
            m_textUI.DisplayMessage(txt, textColor, delay);
        }
        else
        {
            m_textUI.DisplayMessage(txt, delay);
        }
    }
}
