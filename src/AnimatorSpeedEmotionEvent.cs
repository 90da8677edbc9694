/*
 * Switches an Animator to a fixed playback speed while the emotion is at or above the threshold,
 * and restores the earlier speed when it drops below.
 */
using UnityEngine;

public class AnimatorSpeedEmotionEvent : ThresholdEmotionEvent {
	public Animator animator;
	public float speed = 1f;

	private float m_originSpeed;

	private void Reset() {
		animator = transform.GetNearestComponent<Animator>();
	}

	public override void Init() {
		base.Init();

		if (animator) {
			m_originSpeed = animator.speed;
		}
	}

	protected override void OnReachThreshold() {
		// The speed is captured again here, so passing under restores the speed the Animator had
		// just before this crossing.
		m_originSpeed = animator.speed;
		animator.speed = speed;
	}

	protected override void OnPassUnderThreshold() {
		animator.speed = m_originSpeed;
	}

	public override string ToString() {
		string text = string.Empty;
		if (animator) {
			text += base.ToString() + animator.name + " - " + speed;
		}
		return text;
	}

}
