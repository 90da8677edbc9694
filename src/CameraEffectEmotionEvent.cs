/// <summary>
/// Base for progressive events that adjust the SaturationLevels component on the main camera, which
/// is fetched in Init.
/// </summary>
public abstract class CameraEffectEmotionEvent : ProgressiveEmotionEvent {
	protected SaturationLevels cameraEffect {
		get { return m_effect; }
	}

	private SaturationLevels m_effect;

	public override void Init() {
		base.Init();

		m_effect = UnityEngine.Camera.main.GetComponent<SaturationLevels>();
	}
}
