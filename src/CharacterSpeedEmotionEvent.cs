/*
 * Scales a CharacterMotor's speed factor from a start value toward to as emotion progress rises
 * from 0 to 1.
 */
using UnityEngine;

public class CharacterSpeedEmotionEvent : ProgressiveEmotionEvent {
	public CharacterMotor motor;
	public float to;

	public bool useStartValue = true;
	[ConditionalHide("useStartValue", hideInInspector = true, inverse = true)]
	public float from = 1.0f;

	private void Reset() {
		motor = transform.GetNearestComponent<CharacterMotor>();
	}

	public override void Init() {
		// With useStartValue set, the motor's current speedFactor replaces the from value set in
		// the Inspector as the start.
		if (useStartValue && motor) {
			from = motor.speedFactor;
		}
	}

	protected override void OnProgressUpdate(float progress) {
		if (!motor) {
			return;
		}
		motor.SetSpeedFactor(Mathf.Lerp(from, to, progress));
	}

	public override string ToString() {
		string text = string.Empty;
		if (motor) {
			text += base.ToString() + motor.name;
		}
		return text;
	}

}
