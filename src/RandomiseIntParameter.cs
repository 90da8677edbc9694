/*
 * Animator state behaviour that, on state entry, sets an integer parameter to a random value
 * between min and max, both inclusive.
 */
using UnityEngine;

public class RandomiseIntParameter : StateMachineBehaviour
{
    [Range(-10,10)]
    public int min, max;
    public string paraName;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // The int Random.Range excludes its upper bound, hence max + 1: min 1 and max 3 give 1, 2
        // or 3.
        int newValue = Random.Range(min, max + 1);
        animator.SetInteger(paraName, newValue);
    }
}
