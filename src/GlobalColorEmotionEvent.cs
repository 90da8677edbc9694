/*
 * Registers a color item with a GlobalColor at zero weight, then as progress rises moves the
 * item's color toward targetColor and its weight toward weight.
 */
using UnityEngine;

public class GlobalColorEmotionEvent : ProgressiveEmotionEvent {
	public GlobalColor globalColor;

	[Range(0, 1f)]
	public float weight = 1f;
	public Color targetColor = Color.white;

	private Color m_originColor;
	private GlobalColor.ColorItem m_item;

	private void Reset() {
		globalColor = transform.GetNearestComponent<GlobalColor>();
	}

	public override void Init() {
		m_originColor = globalColor.startColor;
		m_item = new GlobalColor.ColorItem(m_originColor, 0);
		globalColor.AddColor(m_item);
	}

	protected override void OnProgressUpdate(float progress) {
		// For example, weight 0.8 at progress 0.5 gives an item weight of 0.4; at progress 0 the
		// item has no weight.
		m_item.weight = Mathf.Lerp(0, weight, progress);
		m_item.color = Color.Lerp(m_originColor, targetColor, progress);
	}

	public override string ToString() {
		string text = string.Empty;
		if (globalColor) {
			text += base.ToString() + globalColor.name;
		}
		return text;
	}

}
