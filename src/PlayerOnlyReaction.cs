/*
 * Restricts a delayed reaction to interactors tagged "Player", on top of the base validity check.
 */
using UnityEngine;

public abstract class PlayerOnlyReaction : DelayedReaction
{
    protected override bool IsValid(Interactor interactor)
    {
        return base.IsValid(interactor) && interactor.gameObject.CompareTag("Player");
    }
}
