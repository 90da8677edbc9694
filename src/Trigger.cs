using UnityEngine;

/// <summary>
/// Trigger zone fired by the player's collider entering or leaving this object's trigger collider.
/// </summary>
public class Trigger : BaseTrigger
{
    private void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Player"))
            return;
        TriggerEnterEvent();
    }

    private void OnTriggerExit(Collider other)
    {
        if (!other.CompareTag("Player"))
            return;
        TriggerExitEvent();
    }
}
