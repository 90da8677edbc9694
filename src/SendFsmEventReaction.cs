/*
 * Sends a named event to one PlayMaker FSM.
 */
using UnityEngine;

public class SendFsmEventReaction : DelayedReaction
{
    public PlayMakerFSM fsm;
    public string eventName;

    protected override void ImmediateReaction(Interactor interactor)
    {
        fsm.SendEvent(eventName);
    }

    /// <summary>
    /// Shows the FSM name and event for display, or an empty string without an FSM.
    /// </summary>
    public override string ToString()
    {
        string name = string.Empty;
        if (fsm)
            name += fsm.name + " - " + eventName;
        return name;
    }
}
