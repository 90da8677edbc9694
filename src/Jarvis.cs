/*
 * Computes the convex hull of 2D points with the gift-wrapping method. The array overload converts
 * its input to a list and forwards it. The list overload copies the input, removes duplicates and
 * starts from the point with the lowest x, taking the lowest y on ties. It then keeps picking the
 * next point that leaves no other point on its turning side, until it comes back to the start.
 * orientation classifies the turn made by three points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;
public static class Jarvis
{
    public static List<Vector2> GetConvexHull(Vector2[] _points)
    {
        return GetConvexHull(_points.ToList());
    }

    public static List<Vector2> GetConvexHull(List<Vector2> _points, bool checkDuplicates = true)
    {
        List<Vector2> points = new List<Vector2>(_points);

        // Zero or one point gives null. Two or three points come back as a plain copy, with no
        // duplicate removal and no reordering.
        if (points.Count <= 1)
            return null;

        if(points.Count <= 3)
        {
            return new List<Vector2>(points.ToArray());
        }
            

        List<Vector2> convexHull = new List<Vector2>();

        if(checkDuplicates)
            for (int i = 0; i < points.Count - 1; i++)
            {
                for (int j = i + 1; j < points.Count; j++)
                {
                    // Unity's Vector2 == counts points within a tiny distance of each other as
                    // equal. When a match is removed, j is stepped back so the element that
                    // shifted into its slot is checked too.
                    if (points[i] == points[j])
                    {
                        points.RemoveAt(j);
                        j--;
                    }
                }
            }

        // Find the left most point on the line
        int leftmost = 0;
        for (int i = 1; i < points.Count; i++)
        {
            if(points[i].x < points[leftmost].x)
            {
                leftmost = i;
            }else if(points[i].x == points[leftmost].x)
            {
                if(points[i].y < points[leftmost].y)
                {
                    leftmost = i;
                }
            }
        }

        int p = leftmost;
        int q;

        do
        {
            // Add the current point to convex hull
            convexHull.Add(points[p]);

            // q is used to find the point q such that orientation(p, x, q) is counterclockwise for all other points x
            q = (p + 1) % points.Count;

            for (int i = 0; i < points.Count; i++)
            {
                int or = orientation(points[p], points[i], points[q]);
                // A point replaces q if p, i, q turn counterclockwise, or if it lies on the same
                // line as p and q but farther from p. So collinear points in the middle of an edge
                // are left out of the hull.
                if(or == 2 || (or == 0 && (points[i] - points[p]).magnitude > (points[q] - points[p]).magnitude) )
                    q = i;
            }

            p = q; // Set point as current point

        } while (p != leftmost);

        return convexHull; 
    }


    private static int orientation(Vector2 p, Vector2 q, Vector2 r)
    {
        // val is the cross product of (q-p) and (r-q). For p=(0,0), q=(1,0), r=(1,1): 0*0 - 1*1 =
        // -1, so the result is 2, a counterclockwise turn. A positive val gives 1, a clockwise
        // turn.
        float val = (q.y - p.y) * (r.x - q.x) - (q.x - p.x) * (r.y - q.y);

        if (val == 0) return 0;  
        return (val > 0) ? 1 : 2;
    } 
}
