/*
 * Progress comes from the agent's position on the attached Bezier spline, through the spline's
 * GetProgress with steps. The spline getter fetches the component itself if Awake has not yet run.
 */
using UnityEngine;
using Helper.Bezier;

[RequireComponent(typeof(BezierSpline))]
public class PathAnimationController : AnimationController {

	public Transform agent;
	BezierSpline m_spline;
	public int steps = 10;

	BezierSpline spline {
		get {
			if (m_spline == null)
				m_spline = GetComponent<BezierSpline>();
			return m_spline;
		}
	}

	private void Awake() {
		m_spline = GetComponent<BezierSpline>();
	}

	protected override float Behavior() {
		return spline.GetProgress(agent.position, steps);
	}
}
