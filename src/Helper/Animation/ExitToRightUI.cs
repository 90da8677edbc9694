/*
 * Slides a UI element from its captured anchored position to just past its parent's right edge,
 * using the same offscreen x as EnterFromRightUI but leaving it in place at capture.
 */
using Helper.Animation;
using UnityEngine;
using UnityEngine.UI;



namespace Helper.Animation
{



[RequireComponent( typeof( RectTransform ) )]
public class ExitToRightUI : AnimationBase
{
	private Vector2 m_origin;
	private Vector2 m_target;
	
	private RectTransform m_rectTransform;
	

	protected override void Awake()
	{
		base.Awake();

		m_rectTransform = GetComponent<RectTransform>();
	}


	protected override void SetValues()
	{
		base.SetValues();

		m_origin = m_rectTransform.anchoredPosition;

		RectTransform parent = m_rectTransform.parent.GetComponent<RectTransform>();
		m_target = new Vector2( parent.rect.width + m_rectTransform.pivot.x * m_rectTransform.rect.width, m_rectTransform.anchoredPosition.y );
	}

	protected override void UpdateAnimation( float progress )
	{
		// Unclamped, so a curve going outside 0–1 overshoots or pulls back past the ends.
		m_rectTransform.anchoredPosition = Vector2.LerpUnclamped( m_origin, m_target, progress );
	}
}

}
