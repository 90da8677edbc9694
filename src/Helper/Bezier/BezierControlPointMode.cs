//==============================================================================
// BezierControlPointMode.cs
// Version		: 1.0
//==============================================================================



namespace Helper.Bezier
{



public enum BezierControlPointMode
{
	Free,
	Aligned,
	Mirrored
}

}
