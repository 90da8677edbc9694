/*
 * Switches the held item to the state with the given hash.
 */
using UnityEngine;

public class InteractorItemStateReaction : DelayedReaction
{
    [HashAttribute("stateName")]
    public int hash;

    protected override void ImmediateReaction(Interactor interactor)
    {
        // Requires the interactor to be holding an item.
        Item item = interactor.inventory.GetItem();
        item.ChangeState(hash);
    }
}
