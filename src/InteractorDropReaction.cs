/*
 * Takes the held item out of the interactor's inventory. When specificLocation is on, it drops the
 * item at a given transform, optionally deactivating it and parenting it there.
 */
using UnityEngine;

public class InteractorDropReaction : DelayedReaction
{
    public bool specificLocation;
    [ConditionalHide("specificLocation", hideInInspector = true)]
    public Transform location;

    [ConditionalHide("specificLocation", hideInInspector = true)]
    public bool deactivateItemCollider;

    [ConditionalHide("specificLocation", hideInInspector = true)]
    public bool SetChildOfLocation;

    protected override void ImmediateReaction(Interactor interactor)
    {
        Item item = interactor.inventory.GetItem();
        // With nothing held, the reaction does nothing.
        if (item == null)
            return;

        interactor.inventory.Remove();
        // Without a specific location the item is only removed from the inventory here.
        if (specificLocation)
        {
            item.DropAt(location);
            if (deactivateItemCollider)
            {
                item.Deactivate();
            }
            if(SetChildOfLocation)
            {
                item.transform.SetParent(location);
            }
        }
    }
}
