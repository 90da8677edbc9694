/*
 * Moves a UI element's anchored position from where it was when its values were captured to a
 * target set in the inspector or by a Vector2 under "Target" in Initialize.
 */
using Helper.Animation;
using UnityEngine;
using UnityEngine.UI;



namespace Helper.Animation
{



[RequireComponent( typeof( RectTransform ) )]
public class MoveToUI : AnimationBase
{
	private Vector2 m_origin;

	[SerializeField]
	private Vector2 m_target;

	private RectTransform m_rectTransform;



	protected override void Awake()
	{
		base.Awake();

		m_rectTransform = GetComponent<RectTransform>();
	}


	public override void Initialize( System.Collections.Hashtable hastable )
	{
		base.Initialize( hastable );

		if ( hastable.Contains( "Target" ) )
			m_target = (Vector2)hastable[ "Target" ];
	}


	protected override void SetValues()
	{
		base.SetValues();

		m_origin = m_rectTransform.anchoredPosition;
	}


	protected override void UpdateAnimation( float progress )
	{
		// Unclamped, so curve values beyond 0–1 overshoot the ends.
		m_rectTransform.anchoredPosition = Vector2.LerpUnclamped( m_origin, m_target, progress );
	}
}

}
