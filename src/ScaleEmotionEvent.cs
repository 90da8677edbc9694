/*
 * Sets a target transform's local scale between a start vector and to as emotion progress rises
 * from 0 to 1.
 */
using UnityEngine;

public class ScaleEmotionEvent : ProgressiveEmotionEvent {
	[Header("Scale Properties")]
	public Transform target;

	public bool useStartScale = true;
	[ConditionalHide("useStartScale", hideInInspector = true, inverse = true)]
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	private void Reset() {
		// Defaults the target to the transform of the nearest MeshRenderer; if none is found,
		// target stays unset.
		MeshRenderer meshRenderer = transform.GetNearestComponent<MeshRenderer>();
		if (meshRenderer) {
			target = meshRenderer.transform;
		}
	}

	public override void Init() {
		if (useStartScale) {
			from = target.localScale;
		}
	}

	protected override void OnProgressUpdate(float progress) {
		target.localScale = Vector3.Lerp(from, to, progress);
	}

	public override string ToString() {
		string text = string.Empty;
		if (target) {
			text += base.ToString() + target.name;
		}
		return text;
	}

}
