/*
 * Sends one named event to every listed PlayMaker FSM when the threshold is reached, and another
 * when the value drops below it.
 */
using UnityEngine;

public class FSMEmotionEvent : ThresholdEmotionEvent {
	public PlayMakerFSM[] FSMs;
	public string onReachEventName = "Reach";
	public string onPassUnderEventName = "PassUnder";

	private void Reset() {
		// Collects the FSMs on this object and on all of its children.
		FSMs = GetComponentsInChildren<PlayMakerFSM>();
	}

	protected override void OnReachThreshold() {
		if (FSMs != null) {
			for (int i = 0; i < FSMs.Length; i++) {
				FSMs[i].SendEvent(onReachEventName);
			}
		}
	}

	protected override void OnPassUnderThreshold() {
		if (FSMs != null) {
			for (int i = 0; i < FSMs.Length; i++) {
				FSMs[i].SendEvent(onPassUnderEventName);
			}
		}
	}
}
