/*
 * Blends a post-process volume's weight from its value at Init toward target as emotion progress
 * rises.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public class PostProcessVolumeEmotionEvent : ProgressiveEmotionEvent {
	public PostProcessVolume postProcessVolume;
	[Range(0, 1f)]
	public float target = 1.0f;

	private float m_originWeight;

	public override void Init() {
		m_originWeight = postProcessVolume.weight;
	}

	protected override void OnProgressUpdate(float progress) {
		// For example, a weight of 0.2 at Init, target 1 and progress 0.5 give 0.6.
		postProcessVolume.weight = Mathf.Lerp(m_originWeight, target, progress);
	}

	public override string ToString() {
		string text = string.Empty;
		if (postProcessVolume) {
			text += base.ToString() + postProcessVolume.name;
		}
		return text;
	}

}
