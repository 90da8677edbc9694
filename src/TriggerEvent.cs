/*
 * Base for trigger responses, with abstract enter and exit hooks.
 */
using UnityEngine;

public abstract class TriggerEvent : MonoBehaviour
{
    public abstract void OnCustomTriggerEnter();
    public abstract void OnCustomTriggerExit();
}
