/*
 * Uses PlayMaker FSMs as reveal targets: their transforms are the targets, and revealing an index
 * sends playmakerEvent to the FSM at that index.
 */
using System.Linq;
using UnityEngine;

public class FSM_RAM : RevealAnimationManager
{
    public PlayMakerFSM[] FSMs;

    public string playmakerEvent = "Reveal";

    public override Transform[] GetTransforms()
    {
        if (FSMs == null || FSMs.Length == 0) return null;
        else return FSMs.Select((x) => x.transform).ToArray();
    }

    public override void RevealObjectAtIndex(int index)
    {
        FSMs[index].SendEvent(playmakerEvent);
    }
}
