using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Raises its UnityEvents and the TriggerEvent components of its GameObject; subclasses decide when.
/// </summary>
public abstract class BaseTrigger : MonoBehaviour
{
    public UnityEvent onTriggerEnter = new UnityEvent();
    public UnityEvent onTriggerExit = new UnityEvent();

    public void TriggerEnterEvent()
    {
        onTriggerEnter.Invoke();

        TriggerEvent[] events = GetComponents<TriggerEvent>();
        for (int i = 0; i < events.Length; i++)
        {
            events[i].OnCustomTriggerEnter();
        }
    }

    public void TriggerExitEvent()
    {
        onTriggerExit.Invoke();

        TriggerEvent[] events = GetComponents<TriggerEvent>();
        for (int i = 0; i < events.Length; i++)
        {
            events[i].OnCustomTriggerExit();
        }
    }
}
