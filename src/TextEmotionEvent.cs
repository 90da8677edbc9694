/*
 * Shows a randomly chosen text line through the scene's TextUI each time the threshold is reached;
 * dropping below does nothing.
 */
using UnityEngine;

public class TextEmotionEvent : ThresholdEmotionEvent {
	public bool overrideDefaultTextColor;
	[ConditionalHide("overrideDefaultTextColor", hideInInspector = true)]
	public Color textColor = Color.white;
	[HideInInspector]
	public int[] hashes = new int[0];

	private TextUI m_textUI;

	public override void Init() {
		m_textUI = FindObjectOfType<TextUI>();
	}

	protected override void OnReachThreshold() {
		// Integer Random.Range excludes its upper bound, so the index runs from 0 to hashes.Length
		// - 1.
		int randomHash = Random.Range(0, hashes.Length);
		SendMessage(hashes[randomHash]);
	}

	protected override void OnPassUnderThreshold() {

	}

	private void SendMessage(int hash) {
		string message = TextManager.GetLine(hash);
		// textColor is passed only when overrideDefaultTextColor is set; otherwise the overload
		// without a color is called.
		if (overrideDefaultTextColor) {
			m_textUI.DisplayMessage(message, textColor, 0f);
		} else {
			m_textUI.DisplayMessage(message, 0f);
		}
	}

	public override string ToString() {
		return threshold.ToString();
	}

}
