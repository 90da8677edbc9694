/*
 * Fades the AudioSource volume from its value at capture to the inspector target; Initialize isn't
 * overridden, so a "Target" entry is ignored.
 */
using UnityEngine;
using Helper.Animation;

namespace Helper.Animation
{

[RequireComponent( typeof( AudioSource ) )]
public class VolumeFade : AnimationBase
{
	[SerializeField, Range( 0.0f, 1.0f ) ]
	private float m_target;

	private float m_origin;
	private AudioSource m_source;



	protected override void Awake()
	{
		base.Awake();

		m_source = GetComponent<AudioSource>();
	}

	
	protected override void SetValues()
	{
		base.SetValues();

		m_origin = m_source.volume;
	}


	protected override void UpdateAnimation( float progress )
	{
		m_source.volume = Mathf.Lerp( m_origin, m_target, progress );
	}
}

}
