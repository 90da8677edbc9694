/*
 * Turns raw click events into single or double clicks. The first OnClick starts a timer coroutine.
 * A second OnClick inside doubleClickMaxDelay fires onDoubleClick and cancels the timer; otherwise
 * onClick fires when the wait ends. While _enabled is false, incoming clicks are ignored.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class Click : MonoBehaviour
{
    [System.Serializable]
    public class ClickEvent : UnityEvent<BaseEventData> { }

    [Space]
    public ClickEvent onClick;
    public ClickEvent onDoubleClick;

    public bool _enabled = true;

    public float doubleClickMaxDelay = 0.5f;

    private bool m_click;
    private WaitForSeconds m_waitForSeconds;

    private void Awake()
    {
        // Cached once, so changing doubleClickMaxDelay after Awake has no effect.
        m_waitForSeconds = new WaitForSeconds(doubleClickMaxDelay);
    }

    public void OnClick(BaseEventData eventData)
    {
        if (!_enabled) return;

        if (m_click)
        {
            m_click = false;
            onDoubleClick.Invoke(eventData);
            // Stops the pending wait so onClick is not also raised for the same pair of clicks.
            StopAllCoroutines();
        }
        else
        {
            StartCoroutine(WaitForDoubleClick(eventData));
        }
    }

    private IEnumerator WaitForDoubleClick(BaseEventData eventData)
    {
        m_click = true;

        yield return m_waitForSeconds;

        if (m_click)
        {
            onClick.Invoke(eventData);
        }

        m_click = false;
    }

    public void SetEnable(bool state)
    {
        _enabled = state;
    }
}
