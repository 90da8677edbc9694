using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a line on screen for a while. A newer message replaces the one shown.
/// </summary>
public class TextUI : MonoBehaviour
{
    [SerializeField] private Text m_text;
    [SerializeField] private float m_displayDuration = 3f;

    private Color m_defaultColor;
    private int m_messageCount;

    private void Awake()
    {
        m_defaultColor = m_text.color;
        m_text.text = string.Empty;
    }

    public void DisplayMessage(string message, float delay)
    {
        DisplayMessage(message, m_defaultColor, delay);
    }

    public void DisplayMessage(string message, Color color, float delay)
    {
        StartCoroutine(Display(message, color, delay));
    }

    private IEnumerator Display(string message, Color color, float delay)
    {
        if (delay > 0)
            yield return new WaitForSeconds(delay);

        int id = ++m_messageCount;
        m_text.color = color;
        m_text.text = message;

        yield return new WaitForSeconds(m_displayDuration);

        // Only clears the text if no later message replaced it.
        if (id == m_messageCount)
            m_text.text = string.Empty;
    }
}
