//==============================================================================
// AnimationBase.cs
// Version		: 1.1
// Description	: Abstract class to animate stuff within from Start to Target or
// 				  the other direction.
//==============================================================================
using System;
using System.Collections;

using UnityEngine;



namespace Helper.Animation
{



/// <summary>
/// Moves a linear 0–1 progress toward 1 (Play) or 0 (Rewind) at 1/duration per second, passes its
/// curve-shaped value to the subclass's UpdateAnimation, then disables itself and runs the stored
/// callback.
/// </summary>
public abstract class AnimationBase : MonoBehaviour
{
	public enum Type
	{
		None,
		Loop
	};

	[SerializeField]
	private float		m_duration   = 1.0f;
	[SerializeField]
	private AnimationCurve	m_curve	     = AnimationCurve.Linear( 0, 0, 1, 1 );
	[ SerializeField] 
	private bool		m_playAtStart;

	private float		m_progress;
	private float		m_targetProgress;

	/// <summary>
	/// Progress units per second; a duration of 2 gives 0.5, so a full play takes two seconds.
	/// </summary>
	private float		m_speed;
	
	[SerializeField]
	private float		m_delay;
	[SerializeField]
	private Type		m_type;
	[SerializeField]
	private float		m_loopDelay;
	
	private float		m_delayTimer;
	private Action		m_callback;


	public float progress
	{
		get { return m_curve.Evaluate( m_progress ); }
	}



	//
	// UNITY EVENTS
	//

	protected virtual void Awake()
	{
		// Stays disabled, so Update does nothing, until Play or Rewind enables it.
		enabled = m_playAtStart;
	}


	protected virtual void Start()
	{
		SetValues();

		// A zero duration makes the step huge, so the first Update jumps straight to the target.
		if ( m_duration != 0.0f )
			m_speed = 1.0f / m_duration;
		else
			m_speed = float.MaxValue;

		if ( m_playAtStart )
			Play();	
	}



	//
	// PUBLIC FUNCTIONS
	//

	public virtual void Initialize( Hashtable hastable )
	{
		if ( hastable.Contains( "Duration" ) )
		{
			m_duration	= (float)hastable[ "Duration" ];
			m_speed		= 1.0f / m_duration;
		}

		if ( hastable.Contains( "Curve" ) )
			m_curve = (AnimationCurve)hastable[ "Curve" ];
	
		if ( hastable.Contains( "Delay" ) )
			m_delay = (float)hastable[ "Delay" ];
		
		if ( hastable.Contains( "Type" ) )
			m_type = (Type)hastable[ "Type" ];
		
		if ( hastable.Contains( "Loop Delay" ) )
			m_loopDelay = (float)hastable[ "Loop Delay" ];
	}


	//
	// LIFE_CYCLE
	//

	protected virtual void SetValues() {}

	public virtual void ResetProgress( bool updateAnimation = false )
	{
		m_progress = 0.0f;

		if ( updateAnimation )
			UpdateAnimation( progress );
	}


	public void ResetAll()
	{
		ResetProgress();
		SetValues();
	}


	public void SetFull( bool updateAnimation = false )
	{
		m_progress = 1.0f;

		if ( updateAnimation )
			UpdateAnimation( progress );
	}


	//
	// PLAY / REWIND
	//

	public void Play()
	{
		Play( null );
	}


	public void Play( Action callback )
	{
		m_targetProgress	= 1.0f;
		enabled				= true;
		m_callback			= callback;

		// The start delay applies only when starting from the beginning; resuming from a mid-way
		// point begins at once.
		if ( progress == 0.0f )
			m_delayTimer = m_delay;
	}


	public void Rewind()
	{
		Rewind( null );
	}


	public void Rewind( Action callback )
	{
		m_targetProgress	= 0.0f;
		enabled 			= true;
		m_callback			= callback;
	
		if ( progress == 1.0f )
			m_delayTimer = m_delay;
	}

	
	//
	// UPDATE
	//

	protected void Update()
	{
		// While the delay runs, progress is frozen; FixedUpdate counts it down, and only while the
		// component is enabled.
		if ( m_delayTimer > 0.0f )
			return;

		// MoveTowards never overshoots, so the exact equality below is reached.
		m_progress = Mathf.MoveTowards( m_progress, m_targetProgress, m_speed * Time.deltaTime );

		UpdateAnimation( progress );

		if ( m_progress == m_targetProgress )
			OnComplete();
	}


	private void FixedUpdate()
	{
		if ( m_delayTimer > 0.0f )
			m_delayTimer -= Time.deltaTime;
	}


	protected virtual void OnComplete()
	{
		enabled = false;

		if ( null != m_callback )
			m_callback();

		switch( m_type )
		{
			case Type.Loop:
				// Looping restarts from zero with the same callback and replaces the start delay
				// with the loop delay, so the callback runs once per cycle.
				ResetProgress();
				Play( m_callback );
				m_delayTimer = m_loopDelay;
				break;
		}
	}


	protected abstract void UpdateAnimation( float progress );


	//
	// STATIC FUNCTIONS
	//

	private void Destroy()
	{
		Destroy( this );
	}


	public static void Transition( AnimationBase from, AnimationBase to, Action callback )
	{
		// The combined delegate runs the caller's callback and then starts to once from has
		// finished rewinding.
		callback += to.Play;
		from.Rewind( callback );
	}


	public static T Create<T>( GameObject gameObject, Hashtable hastable, bool destroyOnComplete = true ) where T : AnimationBase
	{
		T animation = (T)gameObject.GetComponent( typeof( T ) );

		// An existing component is reused after resetting its progress and recapturing its start
		// values.
		if ( animation == null )
			animation = (T)gameObject.AddComponent( typeof( T ) );
		else
			animation.ResetAll();

		animation.Initialize( hastable );

		// Destroy removes only this component once the animation completes.
		if ( destroyOnComplete )
			animation.Play( animation.Destroy );
		else
			animation.Play();

		return animation;
	}
}

}
