/*
 * Puts an item into the interactor's inventory with Switch. The item is either one fixed item or,
 * in multiple-objects mode, the first child of a parent transform.
 */
using UnityEngine;

public class InteractorPickUpReaction : DelayedReaction
{
    public bool multipleObjects;
    [ConditionalHide("multipleObjects", hideInInspector = true, inverse = true)]
    public Item item;
    [ConditionalHide("multipleObjects", hideInInspector = true)]
    public Transform parent;

    /// <summary>
    /// Defaults the item to the nearest Item found from this transform when the component is reset
    /// in the editor.
    /// </summary>
    private void Reset()
    {
        item = transform.GetNearestComponent<Item>();
    }

    protected override void ImmediateReaction(Interactor interactor)
    {
        Item pickedItem = null;
        if (!multipleObjects)
        {
            pickedItem = item;
        }
        else
        {
            // An empty parent makes the reaction do nothing. Otherwise the first child must carry
            // an Item component.
            if (parent.childCount == 0)
                return;
            pickedItem = parent.GetChild(0).GetComponent<Item>();
        }

        // The item is activated before Switch, so a hidden item can be picked up.
        pickedItem.gameObject.SetActive(true);
        interactor.inventory.Switch(pickedItem);
    }

    /// <summary>
    /// Uses the single `item` field even in multiple-objects mode.
    /// </summary>
    public override string ToString()
    {
        string name = string.Empty;
        if (item)
            name += item.name;
        return name;
    }
}
