/*
 * Registers its own alpha item with a GlobalColor in Init, then moves that item's alpha from the
 * GlobalColor's start alpha toward target as progress rises.
 */
using UnityEngine;

public class GlobalAlphaEmotionEvent : ProgressiveEmotionEvent {
	public GlobalColor globalColor;
	[Range(0, 1f)]
	public float target;

	private float m_originAlpha;
	private GlobalColor.AlphaItem m_item;

	private void Reset() {
		globalColor = transform.GetNearestComponent<GlobalColor>();
	}

	public override void Init() {
		m_originAlpha = globalColor.startAlpha;
		m_item = new GlobalColor.AlphaItem(m_originAlpha);
		globalColor.AddAlpha(m_item);
	}

	protected override void OnProgressUpdate(float progress) {
		// For example, start alpha 1, target 0.2 and progress 0.5 give 0.6.
		m_item.alpha = Mathf.Lerp(m_originAlpha, target, progress);
	}

	public override string ToString() {
		string text = string.Empty;
		if (globalColor) {
			text += base.ToString() + globalColor.name;
		}
		return text;
	}

}
