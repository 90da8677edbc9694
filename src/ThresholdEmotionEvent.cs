/*
 * Tracks whether the emotion value is at or above threshold, and calls OnReachThreshold or
 * OnPassUnderThreshold only when that state flips.
 */
using UnityEngine;

public abstract class ThresholdEmotionEvent : EmotionEvent {
	public bool initAtStart = true;
	[Range(0, 100)]
	public int threshold = 50;

	private bool m_reachedThreshold = false;
	private bool m_initialized = false;

	public override void OnValueChanged(float value) {
		// The first value only sets the starting state; its callback fires only if initAtStart is
		// set.
		if (!m_initialized) {
			m_initialized = true;
			if (value < threshold) {
				m_reachedThreshold = false;
				if (initAtStart) {
					OnPassUnderThreshold();
				}
			} else {
				m_reachedThreshold = true;
				if (initAtStart) {
					OnReachThreshold();
				}
			}
		} else if (m_reachedThreshold) {
			if (value < threshold) {
				m_reachedThreshold = false;
				OnPassUnderThreshold();
			}
		} else {
			// A value exactly at threshold counts as reached: with threshold 50, a value of 50
			// reaches it and 49.9 stays under.
			if (value >= threshold) {
				m_reachedThreshold = true;
				OnReachThreshold();
			}
		}
	}

	protected abstract void OnReachThreshold();
	protected abstract void OnPassUnderThreshold();

	public override string ToString() {
		return threshold + " | ";
	}
}
