/*
 * Plays a particle system at or above the threshold and stops it below; inverse swaps the two.
 */
using UnityEngine;

public class ParticlesEmotionEvent : ThresholdEmotionEvent {
	public ParticleSystem particleSystem;
	public bool inverse;

	private void Reset() {
		particleSystem = transform.GetNearestComponent<ParticleSystem>();
	}

	protected override void OnReachThreshold() {
		if (inverse) {
			particleSystem.Stop();
		} else {
			particleSystem.Play();
		}
	}

	protected override void OnPassUnderThreshold() {
		if (inverse) {
			particleSystem.Play();
		} else {
			particleSystem.Stop();
		}
	}

	public override string ToString() {
		string text = string.Empty;
		if (particleSystem) {
			// Includes the inverse flag so the summary shows which direction is in use.
			text += base.ToString() + particleSystem.name + " - " + inverse;
		}
		return text;
	}

}
