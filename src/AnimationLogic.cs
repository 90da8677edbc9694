/*
 * Base for progress-driven animations: SetProgress clamps the value to 0..1 before the subclass's
 * UpdateProgress sees it.
 */
using UnityEngine;


public abstract class AnimationLogic : MonoBehaviour
{
	protected abstract void UpdateProgress(float progress);

	public void SetProgress(float progress) {
		progress = Mathf.Clamp01(progress);
		UpdateProgress(progress);
	}
}
