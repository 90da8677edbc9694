using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One choice of an interaction panel: a button with a label and an optional icon.
/// </summary>
[RequireComponent(typeof(Button))]
public class InteractionButton : MonoBehaviour
{
    public event System.Action OnShow;

    [SerializeField] private Button m_button;
    [SerializeField] private Text m_label;
    [SerializeField] private Image m_icon;

    public Button button
    {
        get { return m_button; }
    }

    private void Reset()
    {
        m_button = GetComponent<Button>();
        m_label = GetComponentInChildren<Text>();
    }

    public void Show(string label, Sprite icon, Color color)
    {
        gameObject.SetActive(true);

        m_label.text = label;
        m_label.color = color;
        m_icon.sprite = icon;
        m_icon.enabled = icon != null;

        if (OnShow != null)
            OnShow();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
