/*
 * Fades a SpriteRenderer's alpha between the fixed from and to values as progress rises, leaving
 * its RGB channels untouched.
 */
using UnityEngine;

public class SpriteAlphaEmotionEvent : ProgressiveEmotionEvent {
	[Header("Renderer properties")]
	public SpriteRenderer spriteRenderer;
	[Range(0, 1f)]
	public float to;
	[Range(0, 1f)]
	public float from = 1f;

	private void Reset() {
		spriteRenderer = transform.GetNearestComponent<SpriteRenderer>();
	}

	protected override void OnProgressUpdate(float progress) {
		Color c = spriteRenderer.color;
		// For example, from 1, to 0 and progress 0.25 give an alpha of 0.75.
		c.a = Mathf.Lerp(from, to, progress);
		spriteRenderer.color = c;
	}

	public override string ToString() {
		string text = string.Empty;
		if (spriteRenderer) {
			text += base.ToString() + spriteRenderer.name + " - " + string.Format("({0}-{1})", from, to);
		}
		return text;
	}

}
