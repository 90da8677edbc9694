/*
 * Rotates a point about a pivot by Euler angles in degrees: it rotates the point's offset from the
 * pivot and adds the pivot back. For example, (1,0,0) rotated about the origin by (0,90,0) becomes
 * (0,0,-1).
 */
using UnityEngine;

public static class VectorUtility
{
    public static Vector3 RotateAroundPivot(this Vector3 point, Vector3 pivot, Vector3 angles)
    {
        Vector3 dir = point - pivot; // get point direction relative to pivot
        dir = Quaternion.Euler(angles) * dir; // rotate it
        point = dir + pivot; // calculate rotated point
        return point; // return it
    }


}
