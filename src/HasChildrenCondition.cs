/*
 * Passes when the target transform has at least the required number of children.
 */
using UnityEngine;

public class HasChildrenCondition : Condition
{
    public Transform target;
    /// <summary>
    /// With the default of 1, any single child is enough to pass.
    /// </summary>
    public int childrenNumberRequired = 1;

    public override bool Check(Interactor interactor)
    {
        if (target.childCount >= childrenNumberRequired)
            return true;

        return false;
    }

    /// <summary>
    /// Returns an empty string when no target is assigned.
    /// </summary>
    public override string ToString()
    {
        string name = string.Empty;
        if (target)
            name += target.name + " - " + childrenNumberRequired;
        return name;
    }
}
