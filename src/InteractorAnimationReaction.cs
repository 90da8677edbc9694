/*
 * Fires an animation trigger on the interactor's animator. When a target is set, it also uses
 * Animator.MatchTarget to line a body part up with that target. The matching waits in a coroutine
 * until layer 0 is no longer in a transition. It uses the window from normalizedStartTime to
 * normalizedEndTime and the weight mask built in SpecificInit.
 */
using UnityEngine;
using System.Collections;

public class InteractorAnimationReaction : DelayedReaction
{
    [HashAttribute("trigger")]
    public int triggerHash;
    public Transform target;
    /// <summary>
    /// These match settings are hidden in the inspector unless a target is assigned.
    /// </summary>
    [ConditionalHide("target", hideInInspector = true)]
    public AvatarTarget bodyPart;
    [ConditionalHide("target", hideInInspector = true)]
    public float normalizedStartTime;
    [ConditionalHide("target", hideInInspector = true)]
    public float normalizedEndTime = 1;
    [ConditionalHide("target", hideInInspector = true)]
    public Vector3 matchPositionWeight = Vector3.one;
    [ConditionalHide("target", hideInInspector = true)]
    public float matchRotationWeight = 1;

    private MatchTargetWeightMask m_weightMask;

    /// <summary>
    /// The weight mask is built only when a target is present at init, so it reflects the weights
    /// as they were then.
    /// </summary>
    protected override void SpecificInit()
    {
        if (target)
        {
            m_weightMask = new MatchTargetWeightMask(matchPositionWeight, matchRotationWeight);
        }
    }

    protected override void ImmediateReaction(Interactor interactor)
    {
        interactor.animator.SetTrigger(triggerHash);
        if (target)
        {
            // The coroutine runs on this component, so disabling it stops the pending match.
            StartCoroutine(WaitForTargetInitialization(interactor));
        }
    }

    private IEnumerator WaitForTargetInitialization(Interactor interactor)
    {
        while (interactor.animator.IsInTransition(0))
        {
            yield return null;
        }

        interactor.animator.MatchTarget(target.position, target.rotation, bodyPart, m_weightMask, normalizedStartTime, normalizedEndTime);
    }
}
