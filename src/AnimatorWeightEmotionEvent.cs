/*
 * Fades the weight of the Animator layer at index layer between weightMinValue and weightMaxValue
 * as emotion progress goes from 0 to 1.
 */
using UnityEngine;

public class AnimatorWeightEmotionEvent : ProgressiveEmotionEvent {
	[Header("Animation Properties")]
	public Animator animator;
	[AnimatorLayer]
	public string layerName;
	[Range(0, 1f)]
	public float weightMinValue;
	[Range(0, 1f)]
	public float weightMaxValue = 1.0f;

	[HideInInspector]
	public int layer;

	private void Reset() {
		animator = transform.GetNearestComponent<Animator>();
		if (!animator) {
			return;
		}
		// Looks for a layer named like this GameObject; if none matches, layerName keeps its
		// previous value.
		for (int i = 0; i < animator.layerCount; i++) {
			string name = animator.GetLayerName(i);
			if (name == base.name) {
				layerName = name;
			}
		}
	}

	protected override void OnProgressUpdate(float progress) {
		// For example, min 0.2, max 1 and progress 0.5 give a weight of 0.6.
		animator.SetLayerWeight(layer, Mathf.Lerp(weightMinValue, weightMaxValue, progress));
	}

	public override string ToString() {
		string text = string.Empty;
		if (animator) {
			text += base.ToString() + animator.name + " - " + layerName;
		}
		return text;
	}

}
