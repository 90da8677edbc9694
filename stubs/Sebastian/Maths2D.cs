// Stand-in for Sebastian.Geometry.Maths2D: 2D side-of-line test and convex quad overlap (separating axis test).
using UnityEngine;

namespace Sebastian.Geometry
{
    public static class Maths2D
    {
        // Cross product of (b - a) and (p - a): positive when p lies left of the line a->b, negative right, 0 on it.
        public static float IsLeft(Vector2 a, Vector2 b, Vector2 p)
        {
            return (b.x - a.x) * (p.y - a.y) - (p.x - a.x) * (b.y - a.y);
        }

        // True when the convex quads a1b1c1d1 and a2b2c2d2 (corners in order) overlap or touch.
        public static bool RectanglesIntersects(Vector2 a1, Vector2 b1, Vector2 c1, Vector2 d1, Vector2 a2, Vector2 b2, Vector2 c2, Vector2 d2)
        {
            Vector2[] p = { a1, b1, c1, d1 };
            Vector2[] q = { a2, b2, c2, d2 };
            return !HasSeparatingEdge(p, q) && !HasSeparatingEdge(q, p);
        }

        static bool HasSeparatingEdge(Vector2[] p, Vector2[] q)
        {
            for (int i = 0; i < p.Length; i++)
            {
                Vector2 edge = p[(i + 1) % p.Length] - p[i];
                Vector2 axis = new Vector2(-edge.y, edge.x);
                if (axis.sqrMagnitude == 0f) continue;
                Project(p, axis, out float minP, out float maxP);
                Project(q, axis, out float minQ, out float maxQ);
                if (maxP < minQ || maxQ < minP) return true;
            }
            return false;
        }

        static void Project(Vector2[] points, Vector2 axis, out float min, out float max)
        {
            min = max = Vector2.Dot(points[0], axis);
            for (int i = 1; i < points.Length; i++)
            {
                float d = Vector2.Dot(points[i], axis);
                if (d < min) min = d;
                if (d > max) max = d;
            }
        }
    }
}
