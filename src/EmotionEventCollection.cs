/*
 * Hooks each listed emotion event to the emotion state chosen by hash in the scene's
 * EmotionCollection: subscribed on Start, unsubscribed on destroy.
 */
using UnityEngine;

public class EmotionEventCollection : Collection<EmotionEvent> {
	public int hash;

	private EmotionCollection m_emotionCollection;

	private void Start() {
		m_emotionCollection = FindObjectOfType<EmotionCollection>();

		for (int i = 0; i < items.Length; i++) {
			items[i].Init();
			m_emotionCollection.AddListener(hash, items[i].OnValueChanged);
			// Sends the current value at once so each event starts in sync; Init runs just before,
			// so start values are captured first.
			items[i].OnValueChanged(m_emotionCollection.GetStateValue(hash));
		}
	}

	private void OnDestroy() {
		if (m_emotionCollection) {
			for (int i = 0; i < items.Length; i++) {
				m_emotionCollection.RemoveListener(hash, items[i].OnValueChanged);
			}
		}
	}
}
