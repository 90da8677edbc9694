/*
 * Fires an animation trigger on the assigned Animator once the inherited delay logic calls the
 * immediate reaction.
 */
using UnityEngine;

public class AnimationReaction : DelayedReaction
{
    public Animator animator;
    [HashAttribute("trigger")]
    public int triggerHash;

    void Reset()
    {
        // In the editor, defaults the animator to the nearest Animator found from this transform.
        animator = transform.GetNearestComponent<Animator>();
    }

    protected override void ImmediateReaction(Interactor interactor)
    {
        animator.SetTrigger(triggerHash);
    }
}
