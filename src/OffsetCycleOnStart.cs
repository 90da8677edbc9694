/*
 * On each entry into the attached state, sets the animator's CycleOffset float to a random 0 to 1
 * and its Speed float to a random 0.6 to 1.4.
 */
using UnityEngine;

public class OffsetCycleOnStart : StateMachineBehaviour 
{
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		animator.SetFloat("CycleOffset", Random.value);
		animator.SetFloat("Speed", 0.6f+Random.value*0.8f);


	}
}
