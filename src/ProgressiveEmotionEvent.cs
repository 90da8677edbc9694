/*
 * Turns an emotion value into a 0 to 1 progress over the startAt to endAt window, shapes it with
 * progressCurve, and hands it on only when the raw progress changes.
 */
using UnityEngine;

public abstract class ProgressiveEmotionEvent : EmotionEvent {
	[Range(0, 100)]
	public int startAt;
	[Range(0, 100)]
	public int endAt = 100;
	public AnimationCurve progressCurve = AnimationCurve.Linear(0, 0, 1, 1);

	/// <summary>
	/// Starts at -1, which no real progress can equal, so the first value always triggers an
	/// update.
	/// </summary>
	private float m_progress = -1;

	public float progress {
		get {
			return progressCurve.Evaluate(m_progress);
		}
	}

	public override void OnValueChanged(float value) {
		value = Mathf.Clamp(value, startAt, endAt);

		// For example, startAt 20, endAt 60 and value 50 give 0.75; values outside 20 to 60 are
		// clamped to 0 or 1.
		float newProgress = Mathf.InverseLerp(startAt, endAt, value);

		if (m_progress != newProgress) {
			m_progress = newProgress;
			OnProgressUpdate(progress);
		}
	}

	protected abstract void OnProgressUpdate(float progress);

	public override string ToString() {
		return "(" + startAt + " - " + endAt + ") | ";
	}

}
