///===========================================================
///CanvasFade.cs
///Version	: 1.2
///Last Edit: 2017/02/18
///		Add Initialize method
///===========================================================
using UnityEngine;
using Helper.Animation;



namespace Helper.Animation
{



public class CanvasFade : AnimationBase
{
	[ SerializeField, Range( 0.0f, 1.0f ) ]
	private float m_target;
	
	private float m_origin;
	
	private CanvasGroup m_canvasGroup;
	/// <summary>
	/// Optional; when present, its startAlpha is faded instead of the CanvasGroup alpha.
	/// </summary>
	private GlobalColor m_globalColor;


	protected override void Awake()
	{
		base.Awake();

		m_canvasGroup	= GetComponent<CanvasGroup>();
		m_globalColor   = GetComponent<GlobalColor>();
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
		
		// The origin is read at Start and on ResetAll, so the fade begins from whatever alpha is
		// current then.
		if ( m_globalColor )
			m_origin = m_globalColor.startAlpha;
		else
			m_origin = m_canvasGroup.alpha;
	}


	protected override void UpdateAnimation( float progress )
	{
		// An origin of 1, a target of 0.2 and a curved progress of 0.5 give an alpha of 0.6.
		if ( m_globalColor )
			m_globalColor.startAlpha = Mathf.Lerp( m_origin, m_target, progress );
		else
			m_canvasGroup.alpha = Mathf.Lerp( m_origin, m_target, progress );
	}
}

}
