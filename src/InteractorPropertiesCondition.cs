/*
 * Passes when the held item's current state shares at least one property bit with the mask.
 */
using UnityEngine;

public class InteractorPropertiesCondition : Condition
{
    [PropertiesMask]
    public int properties;

    public override bool Check(Interactor interactor)
    {
        Item item = interactor.inventory.GetItem();
        if (item == null)
            return false;

        // This is the same as a non-zero AND of the two masks. For example, a mask of 0b0101
        // against properties of 0b0100 matches on bit 2. The loop covers all 32 bits, including
        // the sign bit.
        for (int i = 0; i < 32; i++)
        {
            if ((properties & (1 << i)) != 0 && (item.currentState.properties & (1 << i)) != 0)
            {
                return true;
            }
        }
        return false;
    }
}
