/*
 * Adds to, or removes, a named counter in the global Fiction object store.
 */
using UnityEngine;
using FictionEngine;

public class FictionGlobalCounterReaction : Reaction
{
    [HashAttribute("counterName")]
    public int counterHash;
    public string operatorToUse;
    public int value;
    public bool activate = true;

    protected override void ImmediateReaction(Interactor interactor)
    {
        // When active, the counter is updated with the given value and the operator's first
        // character. When inactive, the counter is removed.
        if (activate)
        {
            // operatorToUse must hold at least one character, because only index 0 is read.
            FictionEngine.Engine.FictionGlobalObjects.instance.UpdateCounter(counterHash, value, false, operatorToUse[0]);
        }
        else
        {
            FictionEngine.Engine.FictionGlobalObjects.instance.RemoveCounter(counterHash);
        }
    }
}
