/*
 * Maps emotion progress onto Animator playback speed, going from speedRange.x at progress 0 to
 * speedRange.y at progress 1.
 */
using UnityEngine;

public class AnimatorSpeedProgressiveEmotionEvent : ProgressiveEmotionEvent {
	[Header("Animation Properties")]
	public Animator animator;
	public Vector2 speedRange = Vector2.one;

	private void Reset() {
		animator = transform.GetNearestComponent<Animator>();
	}

	protected override void OnProgressUpdate(float progress) {
		// For example, a range of (0.5, 2) at progress 0.5 gives a speed of 1.25.
		animator.speed = Mathf.Lerp(speedRange.x, speedRange.y, progress);
	}

	public override string ToString() {
		string text = string.Empty;
		if (animator) {
			text += base.ToString() + animator.name + " - " + speedRange.ToString();
		}
		return text;
	}

}
