//==============================================================================
// BezierSpline.Segment.cs
// Version		: 1.0
// Description	: The sampled segment of the spline nearest to a point.
//==============================================================================
using UnityEngine;
using Helper.Geometry;



namespace Helper.Bezier
{



public partial class BezierSpline
{



	/////////////////////////////////////////////////////////////
	// Samples each curve in steps, finds the sample nearest to the point and returns the piece of the
	// sampled line, before or after it, that passes closest to the point, with the progresses [0-1] of
	// its two ends.
	public Vector3[] GetSegment( Vector3 point, int steps, out Vector3 nearestPoint, out Vector2 segmentProgresses )
	{
		int count = curveCount * steps + 1;
		Vector3[] points = new Vector3[count];
		float[] progresses = new float[count];

		for ( int c = 0; c < curveCount; ++c )
		{
			int i = c * 3;
			for ( int j = 0; j < steps; ++j )
			{
				float t = (float)j / (float)steps;
				points[c * steps + j] = transform.TransformPoint( Bezier.GetPoint( m_points[i], m_points[i + 1], m_points[i + 2], m_points[i + 3], t ) );
				progresses[c * steps + j] = (c + t) / curveCount;
			}
		}
		points[count - 1] = transform.TransformPoint( m_points[m_points.Count - 1] );
		progresses[count - 1] = 1f;

		int nearest = 0;
		float shortestDistance = Vector3.Distance( point, points[0] );

		for ( int k = 1; k < count; ++k )
		{
			float newDistance = Vector3.Distance( point, points[k] );

			if ( newDistance < shortestDistance )
			{
				shortestDistance = newDistance;
				nearest = k;
			}
		}

		nearestPoint = points[nearest];

		int start = nearest;
		if ( nearest == count - 1 )
		{
			start = nearest - 1;
		}
		else if ( nearest > 0 )
		{
			Vector3 before = Math2D.projectPointOnSegment2DIn3D( points[nearest - 1], points[nearest], point );
			Vector3 after = Math2D.projectPointOnSegment2DIn3D( points[nearest], points[nearest + 1], point );

			if ( Vector3.Distance( point, before ) < Vector3.Distance( point, after ) )
				start = nearest - 1;
		}

		segmentProgresses = new Vector2( progresses[start], progresses[start + 1] );

		return new Vector3[] { points[start], points[start + 1] };
	}
}

}
