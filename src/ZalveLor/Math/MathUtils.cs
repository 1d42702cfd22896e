/*
 * 2D geometry helpers for work on the XZ plane. Line stores either slope-intercept or vertical
 * form, and Segment derives its Line from two points. MathUtils converts between a Vector3's xz
 * and a Vector2, and intersects an ellipse centred on the origin with a line or a segment. The
 * segment version solves the infinite line first, then keeps points inside the segment's bounding
 * box.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ZalveLor.Math
{
    public struct Line
    {
        public float m;
        public float q;
        /// <summary>
        /// When true, only x0 is meaningful. The slope constructor leaves x0 at 0.
        /// </summary>
        public bool isVertical;
        public float x0;

        public Line(float m, float q)
        {
            this.isVertical = false;
            this.m = m;
            this.q = q;

            this.x0 = 0;
        }

        public Line(float x0)
        {
            this.isVertical = true;
            this.m = 0;
            this.q = 0;
            this.x0 = x0;
        }
    }

    public struct PolarCoords
    {
        public float r;
        public float alpha;

        public PolarCoords(float r, float alpha)
        {
            this.r = r;
            this.alpha = alpha;
        }
    }

    public static class MathUtils
    {
        /// <summary>
        /// Drops y. xy2xz below puts y back as 0, so a round trip flattens the height.
        /// </summary>
        public static Vector2 xz2xy(this Vector3 v)
        {
            return (new Vector2(v.x, v.z));
        }

        public static Vector3 xy2xz(this Vector2 v)
        {
            return (new Vector3(v.x, 0, v.y));
        }

        public static List<Vector2> intersect(Ellipsis ellipsis, Line line)
        {
            // Vertical lines are not solved and yield an empty list.
            if (line.isVertical)
            {
                return (new List<Vector2>());
            }

            float a2 = ellipsis.a * ellipsis.a;
            float b2 = ellipsis.b * ellipsis.b;
            float m2 = line.m * line.m;
            float q2 = line.q * line.q;
            float A = a2 * m2;
            float Q = A + b2;
            float W = -a2 * line.m * line.q;
            // Solves x²/a² + (mx+q)²/b² = 1. Example: a=2, b=1, m=0, q=0 gives Q=1, W=0, E=2, so x
            // is -2 and 2 with y 0. If a²m²+b² is less than q², the line misses, Sqrt returns NaN,
            // and both points are NaN.
            float E = Mathf.Sqrt(a2 * b2 * (A + b2 - q2));
            float x1 = (W - E) / Q;
            float x2 = (W + E) / Q;
            float y1 = line.m * x1 + line.q;
            float y2 = line.m * x2 + line.q;
            Vector2 p1_2 = new Vector2(x1, y1);
            Vector2 p2_2 = new Vector2(x2, y2);

            // Always two entries. A tangent line gives the same point twice.
            List<Vector2> end = new List<Vector2>();
            end.Add(p1_2);
            end.Add(p2_2);
            return (end);
        }

        /// <summary>
        /// NaN points fail every comparison and are dropped here. Because the points already lie on
        /// the line, the bounding-box test keeps exactly those on the segment. A vertical segment
        /// always gives an empty list.
        /// </summary>
        public static List<Vector2> intersect(Ellipsis ellipsis, Segment segment)
        {
            // find intersection with infinite line
            List<Vector2> ps = intersect(ellipsis, segment.line);

            // keep only the point in the segment
            return ps.Where<Vector2>(
                    (p) => p.x >= Mathf.Min(segment.p1.x, segment.p2.x) && p.x <= Mathf.Max(segment.p1.x, segment.p2.x) &&
                           p.y >= Mathf.Min(segment.p1.y, segment.p2.y) && p.y <= Mathf.Max(segment.p1.y, segment.p2.y))
                .ToList();
        }

        public static void SchifoDiddio()
        {
        }
    }

    public struct Segment
    {
        public Vector2 p1;
        public Vector2 p2;

        public Line line
        {
            get
            {
                Vector2 p21 = p2 - p1;

                // Exactly equal x values give a vertical Line at p1.x. Otherwise, for example,
                // (0,1) to (2,5) gives m 2 and q 1.
                if (p21.x == 0f)
                    return new Line(p1.x);

                float m = p21.y / p21.x;
                float q = p1.y - m * p1.x;
                return new Line(m, q);
            }
        }
    }
}
