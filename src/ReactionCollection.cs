/*
 * Initialises and runs every Reaction in the collection, in array order.
 */
using UnityEngine;

public class ReactionCollection : Collection<Reaction>
{
    void Start()
    {
        for (int i = 0; i < items.Length; i++)
        {
            // Calling through the DelayedReaction reference reaches DelayedReaction's own Init and
            // React, even if they hide, rather than override, the Reaction versions.
            DelayedReaction delayed = items[i] as DelayedReaction;
            // The Unity bool conversion is false when the cast gave null, so plain reactions take
            // the other branch.
            if (delayed)
            {
                delayed.Init();
            }
            else
            {
                items[i].Init();
            }
        }
    }

    /// <summary>
    /// Every item is told to react in array order; none is skipped on failure here.
    /// </summary>
    public void React(Interactor interactor)
    {
        for (int i = 0; i < items.Length; i++)
        {
            DelayedReaction delayed = items[i] as DelayedReaction;
            if (delayed)
            {
                delayed.React(interactor);
            }
            else
            {
                items[i].React(interactor);
            }
        }
    }
}
