/*
 * Each frame Update asks the subclass's Behavior for a raw progress and clamps it to 0..1. When
 * that value changed, it passes the curve-shaped value to every AnimationLogic in m_animations.
 * Enabling or disabling this component enables or disables those logics along with it.
 */
using UnityEngine;

public abstract class AnimationController : MonoBehaviour
{
	[SerializeField] AnimationLogic[] m_animations;
	[HideInInspector] public float m_progress;
	[HideInInspector] public float deltaProgress;
	[HideInInspector] public float deltaProgressRealTime
	{
		get {
			return deltaProgress * Time.deltaTime;
		}
	}

	protected abstract float Behavior();

	[Header("Settings")]
	public AnimationCurve curve = AnimationCurve.Linear(0, 0, 1, 1);

	private void OnEnable() {
		for (int i = 0; i < m_animations.Length; i++) {
			m_animations[i].enabled = true;
		}
	}

	private void OnDisable() {
		for (int i = 0; i < m_animations.Length; i++) {
			if (!m_animations[i])
				continue;
			m_animations[i].enabled = false;
		}
	}

	public float GetProgress() {
		return curve.Evaluate(m_progress);
	}

	void SetProgress(float value) {
		value = Mathf.Clamp01(value);
		// Set before the early return, so it reads 0 on frames where the value did not change;
		// going from 0.4 to 0.5 gives 0.1.
		deltaProgress = value-m_progress;
		if (m_progress == value)
			return;
		m_progress = value;
		for (int i = 0; i < m_animations.Length; i++) {
			m_animations[i].SetProgress(curve.Evaluate(m_progress));
		}
	}

	private void Update() {
		SetProgress(Behavior());
	}
}
