/*
 * Lerps the transform's local scale from its value at capture to the target, which can also come
 * as a Vector3 under "Target" in Initialize's table.
 */
using Helper.Animation;
using UnityEngine;



namespace Helper.Animation
{



public class Scale : AnimationBase
{
	private Vector3 m_origin;

	[SerializeField]
	private Vector3 m_target;



	public override void Initialize( System.Collections.Hashtable hastable )
	{
		base.Initialize( hastable );

		if ( hastable.Contains( "Target" ) )
			m_target = (Vector3)hastable[ "Target" ];
	}


	protected override void SetValues()
	{
		base.SetValues();

		m_origin = transform.localScale;
	}


	protected override void UpdateAnimation( float progress )
	{
		transform.localScale = Vector3.Lerp( m_origin, m_target, progress );
	}
}

}
