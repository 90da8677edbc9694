/*
 * Sets an Animator bool parameter, given by its hash, to true on reaching the threshold and to
 * false below it.
 */
using UnityEngine;

public class AnimationEmotionEvent : ThresholdEmotionEvent {
	public Animator animator;
	[Hash("boolean")]
	public int booleanHash;

	protected override void OnReachThreshold() {
		animator.SetBool(booleanHash, true);
	}

	protected override void OnPassUnderThreshold() {
		animator.SetBool(booleanHash, false);
	}

}
