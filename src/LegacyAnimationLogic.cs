/*
 * Scrubs the clip of the required Animation by progress. Awake sets the state's speed to 0 so
 * playback never advances on its own. normalizedTime is then set directly, or, when interpolate is
 * on, moved toward the target by interpolationSpeed per second in Update.
 */
using UnityEngine;

[RequireComponent(typeof(Animation))]
public class LegacyAnimationLogic : AnimationLogic
{
	public bool interpolate;
	[ConditionalHide("interpolate", hideInInspector = true)] public float interpolationSpeed = 10f;
	Animation m_animation;
	AnimationState m_state;
	float m_targetProgress;

	void Awake() {
		m_animation = GetComponent<Animation>();
		m_state = m_animation[m_animation.clip.name];
		m_state.speed = 0;
	}

	private void OnEnable() {
		m_animation.Play();
	}

	protected override void UpdateProgress(float progress) {
		
		m_targetProgress = progress;

		if (!interpolate)
			m_state.normalizedTime = progress;
	}

	private void Update() {
		if (!interpolate)
			return;

		m_state.normalizedTime = Mathf.MoveTowards(m_state.normalizedTime, m_targetProgress, Time.deltaTime * interpolationSpeed);
	}

}
