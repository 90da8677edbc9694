/*
 * Applies the same toggle to a whole array: each listed behaviour is enabled at or above the
 * threshold and disabled below, flipped by inverse.
 */
using UnityEngine;

public class EnableMultipleEmotionEvent : ThresholdEmotionEvent {
	public bool inverse;

	public MonoBehaviour[] monoBehaviours = new MonoBehaviour[0];

	protected override void OnReachThreshold() {
		foreach (var monoBehaviour in monoBehaviours) {
			monoBehaviour.enabled = !inverse;
		}
	}

	protected override void OnPassUnderThreshold() {
		foreach (var monoBehaviour in monoBehaviours) {
			monoBehaviour.enabled = inverse;
		}
	}

	public override string ToString() {
		string text = string.Empty;
		if (monoBehaviours != null) {
			// Reports how many behaviours are listed rather than their names.
			text += base.ToString() + monoBehaviours.Length;
		}
		return text;
	}

}
