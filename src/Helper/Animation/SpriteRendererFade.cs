/*
 * Fades the SpriteRenderer's alpha from its value at capture to the target, which is set in the
 * inspector or as a float under "Target". The color is copied, changed and written back because
 * Color is a struct.
 */
using UnityEngine;
using Helper.Animation;



namespace Helper.Animation
{



[RequireComponent( typeof( SpriteRenderer ) )]
public class SpriteRendererFade : AnimationBase
{
	[SerializeField, Range( 0.0f, 1.0f ) ]
	private float m_target;



	private float            m_origin;
	private SpriteRenderer  m_renderer;



	protected override void Awake()
	{
		base.Awake();

		m_renderer = GetComponent<SpriteRenderer>();
	}


	public override void Initialize( System.Collections.Hashtable hastable )
	{
		base.Initialize( hastable );

		if ( hastable.Contains( "Target" ) )
			m_target = (float)hastable[ "Target" ];
	}


	protected override void SetValues()
	{
		base.SetValues();

		m_origin = m_renderer.color.a;
	}


	protected override void UpdateAnimation( float progress )
	{
		Color color = m_renderer.color;
		color.a		= Mathf.Lerp( m_origin, m_target, progress );
		m_renderer.color = color;
	}
}

}
