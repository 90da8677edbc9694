/*
 * Enables a behaviour at or above the threshold and disables it below, or the reverse when inverse
 * is set.
 */
using UnityEngine;

public class EnableEmotionEvent : ThresholdEmotionEvent {
	public MonoBehaviour monoBehaviour;
	public bool inverse;

	protected override void OnReachThreshold() {
		monoBehaviour.enabled = !inverse;
	}

	protected override void OnPassUnderThreshold() {
		monoBehaviour.enabled = inverse;
	}

	public override string ToString() {
		string text = string.Empty;
		if (monoBehaviour) {
			text += base.ToString() + monoBehaviour.name;
		}
		return text;
	}

}
