/*
 * Moves a UI element once around a circle of the set radius about its anchor point on each play,
 * starting at the chosen side and turning the chosen way. SetValues fixes the start angle and the
 * sign of rotation, and UpdateAnimation writes the position.
 */
using UnityEngine;
using Helper.Animation;
using Helper.Geometry;

namespace Helper.Animation
{

public class CircleMotionUI : AnimationBase
{
	public enum StartAt
	{
		Right,
		Up,
		Left,
		Bottom
	}

	public enum Direction
	{
		Clockwise,
		Anti_Clockwise
	}

	[SerializeField]
	private float		m_radius;
	[SerializeField]
	private StartAt	    m_startAt;
	[SerializeField]
	private Direction	m_direction;

	private RectTransform	m_rectTransform;

	private float		m_origin;
	private int			m_multiplicator;



	//
	// UNITY_EVENTS
	//

	protected override void Awake()
	{
		base.Awake();

		m_rectTransform	= GetComponent<RectTransform>();
	}



	//
	// LIFE_CYCLE
	//

	protected override void SetValues()
	{
		base.SetValues();

		m_origin = 0.0f;

		switch( m_startAt )
		{
			case StartAt.Up :
				m_origin = Mathf.PI * 0.5f;
				break;
			case StartAt.Left :
				m_origin = Mathf.PI;
				break;
			case StartAt.Bottom:
				m_origin = Mathf.PI * 1.5f;
				break;
		}

		// Clockwise on screen means a decreasing angle, hence -1.
		m_multiplicator = m_direction == Direction.Clockwise ? -1 : 1;
	}


	protected override void UpdateAnimation( float progress )
	{
		Vector2 point = Vector2.zero;

		// With start Up (π/2), clockwise and progress 0.25, the angle is 0, so the point is
		// (radius, 0).
		point.x = Mathf.Cos( m_origin + Mathf.PI * 2 * progress * m_multiplicator ) * m_radius;
		point.y = Mathf.Sin( m_origin + Mathf.PI * 2 * progress * m_multiplicator ) * m_radius;

		m_rectTransform.anchoredPosition = point;
	}
}

}
