/*
 * Drives the camera levels effect (gamma plus input and output ranges) between a start and an end
 * set of levels as emotion progress rises.
 */
using System;
using UnityEngine;

public class LevelsEmotionEvent : CameraEffectEmotionEvent {
	[Header("Levels Properties")]
	public bool useStartLevels = true;

	[ConditionalHide("useStartLevels", hideInInspector = true, inverse = true)]
	public LevelsProperties from;
	public LevelsProperties to;

	public override void Init() {
		base.Init();

		if (useStartLevels) {
			// Snapshots the effect's current levels as the start; the int casts truncate the four
			// range values.
			from = new LevelsProperties();
			from.gamma = cameraEffect.gamma;
			from.minInput = (int)cameraEffect.minInput;
			from.maxInput = (int)cameraEffect.maxInput;
			from.minOutput = (int)cameraEffect.minOutput;
			from.maxOutput = (int)cameraEffect.maxOutput;
		}
	}

	protected override void OnProgressUpdate(float progress) {
		cameraEffect.gamma = Mathf.Lerp(from.gamma, to.gamma, progress);
		// Range values are rounded to whole numbers after blending; for example, minInput going
		// from 0 to 40 at progress 0.25 gives 10.
		cameraEffect.minInput = Mathf.RoundToInt(Mathf.Lerp(from.minInput, to.minInput, progress));
		cameraEffect.maxInput = Mathf.RoundToInt(Mathf.Lerp(from.maxInput, to.maxInput, progress));
		cameraEffect.minOutput = Mathf.RoundToInt(Mathf.Lerp(from.minOutput, to.minOutput, progress));
		cameraEffect.maxOutput = Mathf.RoundToInt(Mathf.Lerp(from.maxOutput, to.maxOutput, progress));
	}

	[Serializable]
	public class LevelsProperties {
		public int minInput;
		public int minOutput;
		[Range(0, 10f)]
		public float gamma = 1;
		public int maxInput = 255;
		public int maxOutput = 255;
	}

}
