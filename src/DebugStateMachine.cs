/*
 * Animator state behaviour that logs its message, tied to the animator, on each state entry.
 */
using UnityEngine;

public class DebugStateMachine : StateMachineBehaviour
{
    public string message;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Debug.Log(message, animator);
    }
}
