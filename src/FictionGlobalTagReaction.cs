/*
 * Adds or removes a single global tag, chosen by its hash, in the Fiction object store.
 */
using UnityEngine;
using FictionEngine;

public class FictionGlobalTagReaction : Reaction
{
    [HashAttribute("tagName")]
    public int tagHash;
    public bool activate = true;

    protected override void ImmediateReaction(Interactor interactor)
    {
        if (activate)
        {
            // The tag is wrapped in a one-element array because the store's add and remove calls
            // take arrays.
            FictionEngine.Engine.FictionGlobalObjects.instance.AddTags(new int[] { tagHash });
        }
        else
        {
            FictionEngine.Engine.FictionGlobalObjects.instance.RemoveTags(new int[] { tagHash });
        }
    }
}
