//==============================================================================
// BezierSpline.cs
// Version		: 1.0
//==============================================================================
using UnityEngine;
using System.Collections.Generic;



namespace Helper.Bezier
{



public partial class BezierSpline : MonoBehaviour
{



	/////////////////////////////////////////////////////////////
	private void Reset()
	{
		// Unity calls Reset when the component is added or reset in the editor; this gives one
		// curve of four points along x and two modes, one per end joint.
		m_points = new List<Vector3>
		{
			Vector3.right,
			Vector3.right * 2,
			Vector3.right * 3,
			Vector3.right * 4
		};

		m_modes = new List<BezierControlPointMode>
		{
			BezierControlPointMode.Free,
			BezierControlPointMode.Free
		};
	}



	/////////////////////////////////////////////////////////////
	[SerializeField]
	private List<Vector3> m_points;
	/// <summary>
	/// Holds one mode per joint (every third point), so with n curves there are 3n+1 points and n+1
	/// modes; for example, 7 points give curveCount 2.
	/// </summary>
	[SerializeField]
	private List<BezierControlPointMode> m_modes;



	/////////////////////////////////////////////////////////////
	public int curveCount { get { return (m_points.Count - 1) / 3;	} }
	public int controlPointCount { get { return m_points.Count; } }



	/////////////////////////////////////////////////////////////
	public void AddCurve()
	{
		// Each new point lies 1 unit further along x than the previous last point.
		Vector3 point = m_points[m_points.Count - 1];
		point.x += 1f;
		m_points.Add( point );
		point.x += 1f;
		m_points.Add( point );
		point.x += 1f;
		m_points.Add( point );
		
		// The old end joint takes the mode of the joint before it, and the new end copies it. The
		// old end, at index Count-4 (3 when growing from 4 to 7 points), is now an inner joint, so
		// its handles are enforced.
		m_modes[m_modes.Count - 1] = m_modes[m_modes.Count - 2];
		m_modes.Add( m_modes[m_modes.Count - 1] );
		
		EnforceMode( m_points.Count - 4 );
	}



	/////////////////////////////////////////////////////////////
	public void RemovePoint( int index )
	{
		// Maps the point to its joint: indices 2, 3 and 4 all give joint 1. The end joints drop
		// their three outermost points; for an inner joint index i, points i-1 to i+1 are removed.
		int curveIndex = (index + 1) / 3;

		if ( curveIndex == 0 )
		{
			m_modes.RemoveAt( 0 );
			m_points.RemoveRange( 0, 3 );
		}
		else if ( curveIndex == m_modes.Count - 1 )
		{
			m_modes.RemoveAt( m_modes.Count - 1 );
			m_points.RemoveRange( m_points.Count - 3, 3 );
		}
		else
		{
			m_modes.RemoveAt( curveIndex );
			m_points.RemoveRange( index - 1, 3 );
		}
	}



	/////////////////////////////////////////////////////////////
	public Vector3 GetPoint( float t ) // t == [0-1]
	{
		// Splits the global t into a curve index and a local t; with 2 curves, t = 0.75 gives 1.5,
		// so the curve uses points 3..6 at t = 0.5. A t of 1 or more uses the last curve at its
		// end, because the split would index past the list.
		int i;

		if ( t >= 1f )
		{
			t = 1f;
			i = m_points.Count - 4;
		}
		else
		{
			t = Mathf.Clamp01( t ) * curveCount;
			i = (int)t;
			t -= i;
			i *= 3;
		}

		return transform.TransformPoint(
			Bezier.GetPoint( m_points[i], m_points[i + 1], m_points[i + 2], m_points[i + 3], t ) );
	}



	public float GetProgress(  Vector3 point, int steps )
	{
		Vector3 tmp;
		return GetProgress( point, steps, out tmp );
	}



	/// <summary>
	/// Takes the two points and their progress values from GetSegment and replaces nearestPoint
	/// with the Math2D result. The fraction of the segment length up to that point interpolates
	/// between the two progress values, so progresses (0.4, 0.5) and a fraction of 0.3 give 0.43.
	/// </summary>
	public float GetProgress( Vector3 point, int steps, out Vector3 nearestPoint )
	{
		Vector2 segmentProgresses;
		Vector3[] segment = GetSegment( point, steps, out nearestPoint, out segmentProgresses );

		Vector3 projectedPoint = Helper.Geometry.Math2D.projectPointOnSegment2DIn3D( segment[0], segment[1], point );
		nearestPoint = projectedPoint;

		float segmentProgress = (projectedPoint - segment[0]).magnitude / (segment[1] - segment[0]).magnitude;

		return Mathf.Lerp( segmentProgresses[0], segmentProgresses[1], segmentProgress );
	}



	/// <summary>
	/// Samples each curve at t = j/steps and returns the first sample whose absolute progress
	/// (curveIndex + t)/curveCount reaches the request, rounding up to the sample grid; with 2
	/// curves, steps 4 and a request of 0.6, this is curve 1 at t 0.25, which is 0.625.
	/// </summary>
	public Vector3 GetPositionAtProgress( float _progress, int steps )
	{
		_progress = Mathf.Clamp01( _progress );

		float stepProgress = 1f / (curveCount); 

		float segmentProgress = -1f;

		int curveIndex = 0;
		for ( int i = 0; i < m_points.Count; i += 3 )
		{
			for ( int j = 0; j < steps; ++j )
			{
				float t = (float)j / (float)steps;
				Vector3 point = Vector3.zero;

				// The final pass starts at the last point, where fewer than four points remain; it
				// yields the end point at a progress of exactly 1.
				if ( i + 3 <= m_points.Count )
					point = transform.TransformPoint( Bezier.GetPoint( m_points[i], m_points[i + 1], m_points[i + 2], m_points[i + 3], t ) );
				else
					point = transform.TransformPoint( m_points[m_points.Count - 1] );
				
				segmentProgress = stepProgress * (curveIndex + t); // Absolute progress

				if ( segmentProgress >= _progress )
					return point;
			}
			++curveIndex;
		}

		// Reached only if no sample reaches the request, for example when steps is 0 or less.
		Debug.LogError( "WTF" );
		return Vector3.zero;
	}



	/////////////////////////////////////////////////////////////
	public Vector3 GetNearestPointOnCurve( Vector3 point, int steps )
	{
		// A brute-force search over the same t = j/steps samples in world space, seeded with the
		// first point; the strict comparison keeps the earliest sample on ties.
		Vector3 nearestPoint = transform.TransformPoint( m_points[0] );
		float shortestDistance = Vector3.Distance( point, nearestPoint );

		for ( int i = 0; i < m_points.Count - 1; i += 3 )
		{
			for ( int j = 0; j < steps; ++j )
			{
				float t = (float)j / (float)steps;
				Vector3 tmpPoint = transform.TransformPoint( Bezier.GetPoint( m_points[i], m_points[i + 1], m_points[i + 2], m_points[i + 3], t ) );
				float newDistance = Vector3.Distance( point, tmpPoint );

				if ( newDistance < shortestDistance )
				{
					shortestDistance = newDistance;
					nearestPoint = tmpPoint;
				}
			}
		} 

		return nearestPoint;
	}



	/////////////////////////////////////////////////////////////
	public Vector3 GetControlPoint( int index )
	{
		return m_points[index];
	}



	/////////////////////////////////////////////////////////////
	public void SetControlPoint( int index, Vector3 point )
	{
		// Moving a joint drags both of its handles by the same delta, so the curve shape around
		// the joint is kept.
		if ( index % 3 == 0 )
		{
			Vector3 delta = point - m_points[index];
			
			if ( index > 0 )
				m_points[index - 1] += delta;
			
			if ( index + 1 < m_points.Count )
				m_points[index + 1] += delta;
		}

		m_points[index] = point;

		EnforceMode( index );
	}



	/////////////////////////////////////////////////////////////
	public BezierControlPointMode GetControlPointMode( int index )
	{
		// A joint and its two neighbouring handles share one mode; indices 2, 3 and 4 map to mode
		// 1.
		return m_modes[(index + 1) / 3];
	}



	/////////////////////////////////////////////////////////////
	public void SetControlPointMode( int index, BezierControlPointMode mode )
	{
		m_modes[(index + 1) / 3] = mode;

		EnforceMode( index );
	}



	/////////////////////////////////////////////////////////////
	public Vector3 GetVelocity( float t ) // t == [0-1]
	{
		int i;
		
		if ( t >= 1f )
		{
			t = 1f;
			i = m_points.Count - 4;
		}
		else
		{
			t = Mathf.Clamp01( t ) * curveCount;
			i = (int)t;
			t -= i;
			i *= 3;
		}
	
		// TransformPoint of a derivative also adds the position, so subtracting transform.position
		// leaves only the rotated and scaled direction.
		return
			transform.TransformPoint(
				Bezier.GetFirstDerivative( m_points[i], m_points[i + 1], m_points[i + 2], m_points[i + 3], t ) ) - transform.position;
	}



	/////////////////////////////////////////////////////////////
	public Vector3 GetDirection( float t ) // t == [0-1]
	{
		return GetVelocity( t ).normalized;
	}



	/////////////////////////////////////////////////////////////
	private void EnforceMode( int index )
	{
		// Free mode and the two end joints, which have only one handle, leave the points as they
		// are.
		int modeIndex = (index + 1) / 3;
		BezierControlPointMode mode = m_modes[modeIndex];
		if ( mode == BezierControlPointMode.Free || modeIndex == 0 || modeIndex == m_modes.Count - 1 )
			return;

		int middleIndex = modeIndex * 3;
		int fixedIndex, enforcedIndex;

		// The handle on the edited side, or the one before it when the joint itself moved, stays
		// fixed, and the opposite handle is recomputed.
		if ( index <= middleIndex )
		{
			fixedIndex		= middleIndex - 1;
			enforcedIndex	= middleIndex + 1;
		}
		else
		{
			fixedIndex		= middleIndex + 1;
			enforcedIndex	= middleIndex - 1;
		}

		Vector3 middle = m_points[middleIndex];
		// The enforced handle mirrors the fixed one through the joint; Aligned keeps its current
		// length. For example, with joint (3,0,0), fixed (2,0,0) and enforced (4,1,0), any other
		// mode gives (4,0,0), while Aligned gives (4.414,0,0).
		Vector3 enforcedTangent = middle - m_points[fixedIndex];

		if ( mode == BezierControlPointMode.Aligned )
			enforcedTangent = enforcedTangent.normalized * Vector3.Distance( middle, m_points[enforcedIndex] );

		m_points[enforcedIndex] = middle + enforcedTangent;
	}
}

}
