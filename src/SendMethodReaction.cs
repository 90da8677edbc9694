/*
 * Invokes the UnityEvent set up in the inspector when the reaction fires.
 */
using UnityEngine;
using UnityEngine.Events;

public class SendMethodReaction : Reaction
{
    public UnityEvent reaction;
    protected override void ImmediateReaction(Interactor interactor)
    {
        reaction.Invoke();
    }
}
