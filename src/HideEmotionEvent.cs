/*
 * Deactivates a GameObject at or above the threshold and reactivates it below, or the opposite
 * when inverse is set.
 */
using UnityEngine;

public class HideEmotionEvent : ThresholdEmotionEvent {
	public GameObject obj;
	public bool inverse;

	private void Reset() {
		obj = transform.GetParentRecursively().gameObject;
	}

	protected override void OnReachThreshold() {
		obj.SetActive(inverse);
	}

	protected override void OnPassUnderThreshold() {
		obj.SetActive(!inverse);
	}

	public override string ToString() {
		string text = string.Empty;
		if (obj) {
			text += base.ToString() + obj.name;
		}
		return text;
	}

}
