/*
 * Passes when the interactor holds an item whose current state matches the state hash.
 */
using UnityEngine;

public class InteractorItemStateCondition : Condition
{
    [HashAttribute("state")]
    public int hash;
    public string state;

    public override bool Check(Interactor interactor)
    {
        Item item = interactor.inventory.GetItem();
        return item != null && item.currentState.hash == hash;
    }

    public override string ToString()
    {
        // Returns the separate `state` string, not anything derived from the hash.
        return state;
    }
}
