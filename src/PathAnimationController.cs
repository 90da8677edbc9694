using UnityEngine;
using Helper.Bezier;

[RequireComponent(typeof(BezierSpline))]
public class PathAnimationController : AnimationController {

	public Transform agent;
	BezierSpline spline;
	public int steps = 10;

	BezierSpline m_spline {
		get {
			if (spline == null)
				spline = GetComponent<BezierSpline>();
			return spline;
		}
	}

	private void Awake() {
		spline = GetComponent<BezierSpline>();
	}

	protected override float Behavior() {
		return m_spline.GetProgress(agent.position, steps);
	}
}
