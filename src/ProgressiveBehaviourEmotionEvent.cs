/*
 * Passes the curved emotion progress, unchanged, into another ProgressiveBehaviour's progress, so
 * that behaviour follows the same 0-to-1 value.
 */
using UnityEngine;

public class ProgressiveBehaviourEmotionEvent : ProgressiveEmotionEvent {
	public ProgressiveBehaviour behaviour;

	private void Reset() {
		behaviour = transform.GetNearestComponent<ProgressiveBehaviour>();
	}

	protected override void OnProgressUpdate(float progress) {
		behaviour.progress = progress;
	}

	public override string ToString() {
		string text = string.Empty;
		if (behaviour) {
			text += base.ToString() + behaviour.name;
		}
		return text;
	}

}
