/*
 * Represents a 2D point with float coordinates that can be built from another Point, two floats or
 * a Unity Vector2. It offers Euclidean distance helpers, value-based equality and hashing so
 * points can act as dictionary keys, and an x-then-y ordering for sorting.
 */
using System;
using UnityEngine;

namespace AnalyticGeometry2D
{
    public class Point : IComparable
    {
        public float x;
        public float y;

        /// <summary>
        /// Copies both coordinates; a null argument throws NullReferenceException.
        /// </summary>
        public Point(Point point)
        {
            this.x = point.x;
            this.y = point.y;
        }

        public Point(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public Point(Vector2 v2)
        {
            this.x = v2.x;
            this.y = v2.y;
        }

        /// <summary>
        /// Straight-line distance, e.g. (0,0) to (3,4) gives sqrt(9+16) = 5; swapping the arguments
        /// gives the same result.
        /// </summary>
        public static float Distance(Point p1, Point p2)
        {
            float xd = p2.x - p1.x;
            float yd = p2.y - p1.y;
            return Mathf.Sqrt(xd * xd + yd * yd);
        }

        public static float Distance(Point p1, Vector2 p2)
        {
            float xd = p2.x - p1.x;
            float yd = p2.y - p1.y;
            return Mathf.Sqrt(xd * xd + yd * yd);
        }

        public float Distance(Point p)
        {
            float xd = p.x - x;
            float yd = p.y - y;
            return Mathf.Sqrt(xd * xd + yd * yd);
        }

        public float Distance(float _x, float _y)
        {
            float xd = x - _x;
            float yd = y - _y;
            return Mathf.Sqrt(xd * xd + yd * yd);
        }



        /// <summary>
        /// Orders by x, then by y, using exact float comparison: (1,5) against (2,0) returns -1 and
        /// (2,1) against (2,0) returns 1; a null argument sorts before this point.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj == null) return 1;
            Point other = obj as Point;
            if (x == other.x && y == other.y) return 0;
            if (x > other.x || (x == other.x && y > other.y))
                return 1;
            return -1;
        }

        public override bool Equals(object obj)
        {
            Point m_Point = obj as Point;
            return m_Point != null && x == m_Point.x && y == m_Point.y;
        }

        /// <summary>
        /// Casting to object compares references, so the null checks do not call this operator
        /// again.
        /// </summary>
        public static bool operator ==(Point p1, Point p2)
        {
            return (object)p1 == null ? (object)p2 == null : p1.Equals(p2);
        }

        public static bool operator !=(Point p1, Point p2)
        {
            return (object)p1 == null ? (object)p2 != null : !p1.Equals(p2);
        }

        /// <summary>
        /// Mixes the hashes of x and y with multiply-and-add; overflow wraps in the default
        /// unchecked context.
        /// </summary>
        public override int GetHashCode()
        {
            int hashCode = 1502939088;
            hashCode = hashCode * -1521134288 + x.GetHashCode();
            hashCode = hashCode * -1521134288 + y.GetHashCode();
        
            return hashCode;
        }
    }
}
