/*
 * Passes when the global tag set contains tagHash, or, with isActive false, when it does not.
 */
using UnityEngine;
using FictionEngine.Engine;

public class GlobalTagCondition : Condition
{
    [Hash("tagName")]
    public int tagHash;
    public bool isActive = true;

    public override void Init()
    {
        base.Init();
    }

    public override bool Check(Interactor interactor)
    {
        bool contains = FictionGlobalObjects.instance.ContainsTag(tagHash);
        return isActive ? contains : !contains;
    }
}
