/*
 * Blends the camera effect's saturation from from toward to as progress rises; with
 * useStartSaturation set, Init takes the start from the effect.
 */
using UnityEngine;

public class SaturationEmotionEvent : CameraEffectEmotionEvent {
	[Header("Saturation Properties")]
	public bool useStartSaturation = true;
	[Range(0, 5f)]
	public float to;
	[ConditionalHide("useStartSaturation", hideInInspector = true, inverse = true)]
	public float from = 1.0f;

	public override void Init() {
		base.Init();

		if (useStartSaturation) {
			from = cameraEffect.saturation;
		}
	}

	protected override void OnProgressUpdate(float progress) {
		if (cameraEffect) {
			cameraEffect.saturation = Mathf.Lerp(from, to, progress);
		}
	}

	public override string ToString() {
		return base.ToString() + "(" + from + " - " + to + ")";
	}

}
