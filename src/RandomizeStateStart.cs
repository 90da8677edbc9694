/*
 * On entering an Animator state, replays the state given by hash on the same layer from a random
 * normalized time between 0 and 1.
 */
using UnityEngine;

public class RandomizeStateStart : StateMachineBehaviour
{
    public string stateName;
    public int hash;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, stateInfo, layerIndex);

        animator.Play(hash, layerIndex, Random.Range(0f, 1f));
    }
}
