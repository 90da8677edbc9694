/*
 * Forwards trigger enter and exit to a PlayMaker state machine as named events, with the machine
 * taken from the same object by Reset; an empty event name sends nothing for that side.
 */
using UnityEngine;

public class FSMTriggerEvent : TriggerEvent
{
    public PlayMakerFSM fsm;
    public string onTriggerEnterEvent;
    public string onTriggerExitEvent;

    void Reset()
    {
        fsm = GetComponent<PlayMakerFSM>();
    }

    public override void OnCustomTriggerEnter()
    {
        if(!string.IsNullOrEmpty(onTriggerEnterEvent))
            fsm.SendEvent(onTriggerEnterEvent);
    }

    public override void OnCustomTriggerExit()
    {
        if (!string.IsNullOrEmpty(onTriggerExitEvent))
            fsm.SendEvent(onTriggerExitEvent);
    }
}
