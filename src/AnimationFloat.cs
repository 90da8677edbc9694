/*
 * Update moves a 0..1 value toward 1 after Play or toward 0 after Rewind, at 1/Duration per second
 * once Delay has elapsed, and the value is read through a curve. Awake disables the component, and
 * Update disables it again on reaching the target, so it only ticks while moving.
 */
using System.Collections;
using UnityEngine;

public class AnimationFloat : MonoBehaviour
{
	float m_delay;
	float m_value;
	float m_target;
	float m_delayTimer;

	float m_speed = 1;
	AnimationCurve m_curve = AnimationCurve.Linear(0,0,1,1);

	public float value {
		get {return m_curve.Evaluate(m_value);}
	}

	void Awake() {
		enabled = false;
	}

	public void Init(Hashtable hashtable) {
		if (hashtable == null) return;
		if (hashtable.Contains("Duration"))
			m_speed = 1/(float)hashtable["Duration"];
		if (hashtable.Contains("Curve"))
			m_curve = hashtable["Curve"] as AnimationCurve;
		if (hashtable.Contains("Delay"))
			m_delay = (float)hashtable["Delay"];
	}

	public void Play() {
		enabled = true;
		m_target = 1;
		if (m_value == 0)
			m_delayTimer = 0;
	}

	public void Rewind() {
		enabled = true;
		m_target = 0;
		if (m_value == 1)
			m_delayTimer = 0;
	}

	public void Update() {
		if (m_delayTimer < m_delay) {
			m_delayTimer += Time.deltaTime;
			return;
		}
		m_value = Mathf.MoveTowards(m_value, m_target, m_speed * Time.deltaTime);
		if (m_value == m_target)
			enabled = false;
	}
}
