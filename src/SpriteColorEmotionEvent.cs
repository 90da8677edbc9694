/*
 * Tints a SpriteRenderer between two colors as emotion progress rises, optionally starting from
 * the sprite's color at Init.
 */
using UnityEngine;

public class SpriteColorEmotionEvent : ProgressiveEmotionEvent {
	[Header("Renderer properties")]
	public SpriteRenderer spriteRenderer;
	public bool affectAlphaChannel;

	public bool useStartColor = true;
	[ConditionalHide("useStartColor", hideInInspector = true, inverse = true)]
	public Color from = Color.white;
	public Color to = Color.white;

	private void Reset() {
		spriteRenderer = transform.GetNearestComponent<SpriteRenderer>();
	}

	public override void Init() {
		if (useStartColor) {
			// The color is captured once at Init, so later edits to the sprite color do not move
			// the start.
			from = spriteRenderer.color;
		}
	}

	protected override void OnProgressUpdate(float progress) {
		// The current alpha is read before the write so it survives unless affectAlphaChannel is
		// set.
		float alphaValue = spriteRenderer.color.a;
		Color c = Color.Lerp(from, to, progress);
		if (!affectAlphaChannel) {
			c.a = alphaValue;
		}

		spriteRenderer.color = c;
	}

	public override string ToString() {
		string text = string.Empty;
		if (spriteRenderer) {
			text += base.ToString() + spriteRenderer.name;
		}
		return text;
	}

}
