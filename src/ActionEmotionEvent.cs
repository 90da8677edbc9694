/*
 * Forwards threshold crossings to two UnityEvents wired in the Inspector, one for reaching the
 * threshold and one for dropping below it.
 */
using UnityEngine.Events;

public class ActionEmotionEvent : ThresholdEmotionEvent {
	public UnityEvent OnPassUnderAction;
	public UnityEvent OnReachThresholdAction;

	protected override void OnPassUnderThreshold() {
		OnPassUnderAction.Invoke();
	}

	protected override void OnReachThreshold() {
		OnReachThresholdAction.Invoke();
	}

}
