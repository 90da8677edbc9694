/*
 * Fades the alpha of the Image on this object from its value when captured to the set target,
 * leaving its RGB untouched.
 */
using UnityEngine;
using UnityEngine.UI;
using Helper.Animation;



namespace Helper.Animation
{



[RequireComponent( typeof( Image ) )]
public class Fade : AnimationBase
{
	[SerializeField, Range( 0.0f, 1.0f ) ]
	private float m_target;
	[HideInInspector]
	public Image m_image;

	private float m_origin;



	protected override void Awake()
	{
		base.Awake();

		m_image = GetComponent<Image>();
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

		m_origin = m_image.color.a;
	}


	protected override void UpdateAnimation( float progress )
	{
		// Color is a struct, so it is read, changed and written back.
		Color color = m_image.color;
		color.a		= Mathf.Lerp( m_origin, m_target, progress );
		m_image.color = color;
	}
}

}
