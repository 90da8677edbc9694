//==============================================================================
// Math2D.cs
// Version		: 1.0
// Description	: 2D geometry on the ground plane (XZ) of 3D points.
//==============================================================================
using UnityEngine;



namespace Helper.Geometry
{



public static class Math2D
{
	/////////////////////////////////////////////////////////////
	// Projects p on the segment ab in the XZ plane, clamped to the segment; the result lies on ab.
	public static Vector3 projectPointOnSegment2DIn3D( Vector3 a, Vector3 b, Vector3 p )
	{
		Vector2 ab = new Vector2( b.x - a.x, b.z - a.z );
		Vector2 ap = new Vector2( p.x - a.x, p.z - a.z );

		float t = Mathf.Clamp01( Vector2.Dot( ap, ab ) / ab.sqrMagnitude );

		return a + (b - a) * t;
	}
}

}
