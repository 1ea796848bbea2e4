/*
 * Represents a 2D line segment by its two endpoints and gathers the segment math used elsewhere:
 * direction angle, normal, cross products, crossing tests, point-on-segment tests, line
 * intersection, and perpendicular foot and distance. Equality ignores endpoint order, and
 * GetHashCode sums the endpoint hashes so reversed edges hash alike. The three IsCross overloads
 * run one algorithm over Vector2, Point or Edge input: an optional shared-endpoint filter, then
 * bounding-box rejection, then a straddle test. Chamfer combines CrossProduct and CrossPoint to
 * snap two edges onto their common corner, mutating both. The GetQuad family turns segments into
 * flat rectangles on the XZ plane.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace AnalyticGeometry2D
{
  /// <summary>
  /// Endpoints are public and mutable; Chamfer rewrites them in place, and because Equals and
  /// GetHashCode read them, an edge held in a hashed collection must not be chamfered there.
  /// </summary>
  public  class Edge
    {
        public Point p1;
        public Point p2;
        public Edge(Point _p1, Point _p2)
        {
            p1 = _p1;
            p2 = _p2;
        }

        /// <summary>
        /// Each Vector2 is wrapped in a new Point, so the edge does not hold the caller's vectors.
        /// </summary>
        public Edge(Vector2 _p1, Vector2 _p2)
        {
            this.p1 = new Point(_p1);
            this.p2 = new Point(_p2);
        }


        /// <summary>
        /// Signed mode returns Atan2 in (-π, π]; unsigned mode maps it to [0, 2π). For a direction
        /// of (0,-1) the signed result is -π/2 and the unsigned one is 3π/2.
        /// </summary>
        public float AngleToX(bool unSigned = true)
        {
            //边到 x 轴的角度
            if (unSigned)
            {
                var a = Mathf.Atan2(p2.y - p1.y, p2.x - p1.x);
                // Only negative angles are shifted, so 0 stays 0 and nothing reaches 2π.
                if (a < 0)
                    a = a + 2 * Mathf.PI;
                return a;
            }
            return Mathf.Atan2(p2.y - p1.y, p2.x - p1.x);

        }


        public override bool Equals(object obj)
        {
            var edge = obj as Edge;
            // Matches in either endpoint order, so (A,B) equals (B,A); null or a non-Edge gives
            // false.
            return edge != null &&
                   ((EqualityComparer<Point>.Default.Equals(p1, edge.p1) &&
                    EqualityComparer<Point>.Default.Equals(p2, edge.p2)) ||
                    (EqualityComparer<Point>.Default.Equals(p1, edge.p2) &&
                    EqualityComparer<Point>.Default.Equals(p2, edge.p1)));
        }

        public static bool operator ==(Edge e1, Edge e2)
        {
            // When e1 is null the result is whether e2 is also null, so two nulls compare equal
            // without calling Equals.
            return e1?.Equals(e2) ?? (object)e2 == null;
        }

        public static bool operator !=(Edge e1, Edge e2)
        {
            // Mirrors ==: with e1 null the result is true only when e2 is non-null.
            return !e1?.Equals(e2) ?? (object)e2 != null;
        }

        public override int GetHashCode()
        {
            int hashCode = 1369944177;
            hashCode *= -1521134295;
            // Adding the two endpoint hashes is order-independent, which keeps the hash consistent
            // with Equals treating (A,B) and (B,A) as the same edge.
            hashCode = hashCode +
                EqualityComparer<Point>.Default.GetHashCode(p1) +
                EqualityComparer<Point>.Default.GetHashCode(p2);
            return hashCode;
        }

        // 边法线
        public Vector2 Normal()
        {
            // Rotates the direction 90° counterclockwise without normalizing, so the length equals
            // the edge length: an edge from (0,0) to (2,0) gives (0,2).
            return Quaternion.Euler(0, 0, 90) * new Vector2(p2.x - p1.x, p2.y - p1.y);
        }


        // 向量积
        // 有向线段AB，AC的向量积，AC在AB的顺时针方向时，向量积<0
        public static double CrossProduct(Point A, Point B, Point C)
        {
            // Computes (B-A)×(C-A) in double. For A=(0,0), B=(1,0), C=(0,1) it gives 1·1 - 0·0 =
            // 1, positive because C lies counterclockwise of AB.
            return ((double)B.x - (double)A.x) * ((double)C.y - (double)A.y) - ((double)C.x - (double)A.x) * ((double)B.y - (double)A.y);
        }

        // 两向量的叉积,向量积<0表示v2在v1的顺时针方向
        public static double CrossProduct(Point v1, Point v2)
        {
            // Same value as the three-point form with A at the origin, computed in the operands'
            // own precision.
            return (v1.x * v2.y - v1.y * v2.x);
        }


        /// <summary>
        /// Returns whether two segments touch or cross. With inclusive set, segments that share an
        /// endpoint are first reported as not crossing, so polygon edges meeting at a vertex are
        /// not counted.
        /// </summary>
        public static bool IsCross(Vector2 l1P1, Vector2 l1P2, Vector2 l2P1, Vector2 l2P2, bool inclusive = false)
        {
            //检查是否有重合的部分
            if (inclusive)
            {
                float angle = Mathf.Atan2(l1P2.y - l1P1.y, l1P2.x - l1P1.x) - Mathf.Atan2(l2P2.y - l2P1.y, l2P2.x - l2P1.x);
                // Equal signed directions within 0.0001 rad: exactly one shared endpoint means the
                // segments only join end to end, so false; identical segments fall through to the
                // full test.
                if (System.Math.Abs(angle) < 0.0001f)
                {
                    //有重合部分
                    if ((l1P1 == l2P1 && l1P2 != l2P2) || (l1P1 == l2P2 && l1P2 != l2P1) || (l1P2 == l2P1 && l1P1 != l2P2) || (l1P2 == l2P2 && l1P1 != l2P1))
                        return false;
                }
                else
                {
                    // Non-parallel segments sharing any endpoint meet only at that vertex, which
                    // inclusive mode treats as no crossing.
                    if ((l1P1 == l2P1) || (l1P1 == l2P2) || (l1P2 == l2P1) || (l1P2 == l2P2))
                        return false;
                }
            }

            // 快速排斥
            if ((l1P1.x > l1P2.x ? l1P1.x : l1P2.x) < (l2P1.x < l2P2.x ? l2P1.x : l2P2.x)
                    || (l1P1.y > l1P2.y ? l1P1.y : l1P2.y) < (l2P1.y < l2P2.y ? l2P1.y : l2P2.y)
                    || (l2P1.x > l2P2.x ? l2P1.x : l2P2.x) < (l1P1.x < l1P2.x ? l1P1.x : l1P2.x)
                    || (l2P1.y > l2P2.y ? l2P1.y : l2P2.y) < (l1P1.y < l1P2.y ? l1P1.y : l1P2.y))
            {
                // One segment's bounding box lies wholly left of, right of, below or above the
                // other's, so they cannot meet.
                return false;
            }
            // 跨立实验
            double u, v, w, z;// 分别记录两个向量
            u = (l2P1.x - l1P1.x) * (l1P2.y - l1P1.y) - (l1P2.x - l1P1.x) * (l2P1.y - l1P1.y);
            v = (l2P2.x - l1P1.x) * (l1P2.y - l1P1.y) - (l1P2.x - l1P1.x) * (l2P2.y - l1P1.y);
            w = (l1P1.x - l2P1.x) * (l2P2.y - l2P1.y) - (l2P2.x - l2P1.x) * (l1P1.y - l2P1.y);
            z = (l1P2.x - l2P1.x) * (l2P2.y - l2P1.y) - (l2P2.x - l2P1.x) * (l1P2.y - l2P1.y);
            // Products up to 0.001 count as touching. For (0,0)-(2,2) against (0,2)-(2,0): u=-4,
            // v=4, w=4, z=-4, both products are -16, so true.
            return (u * v <= 0.001 && w * z <= 0.001);
        }

        /// <summary>
        /// Same steps as the Vector2 overload; the collinear branch compares endpoints with Equals
        /// and the other branch with ==.
        /// </summary>
        public static bool IsCross(Point l1P1, Point l1P2, Point l2P1, Point l2P2, bool inclusive = false)
        {
            //检查是否有重合的部分
            if (inclusive)
            {
                float angle = Mathf.Atan2(l1P2.y - l1P1.y, l1P2.x - l1P1.x) - Mathf.Atan2(l2P2.y - l2P1.y, l2P2.x - l2P1.x);
                if (System.Math.Abs(angle) < 0.0001f)
                {
                    //有重合部分
                    if ((l1P1.Equals(l2P1) && !l1P2.Equals(l2P2)) || (l1P1.Equals(l2P2) && !l1P2.Equals(l2P1)) || (l1P2.Equals(l2P1) && !(l1P1.Equals(l2P2))) || (l1P2.Equals(l2P2) && !(l1P1.Equals(l2P1))))
                        return false;
                }
                else
                {
                    if ((l1P1 == l2P1) || (l1P1 == l2P2) || (l1P2 == l2P1) || (l1P2 == l2P2))
                        return false;
                }

            }

            // 快速排斥
            if ((l1P1.x > l1P2.x ? l1P1.x : l1P2.x) < (l2P1.x < l2P2.x ? l2P1.x : l2P2.x)
                    || (l1P1.y > l1P2.y ? l1P1.y : l1P2.y) < (l2P1.y < l2P2.y ? l2P1.y : l2P2.y)
                    || (l2P1.x > l2P2.x ? l2P1.x : l2P2.x) < (l1P1.x < l1P2.x ? l1P1.x : l1P2.x)
                    || (l2P1.y > l2P2.y ? l2P1.y : l2P2.y) < (l1P1.y < l1P2.y ? l1P1.y : l1P2.y))
            {
                return false;
            }
            // 跨立实验
            double u, v, w, z;// 分别记录两个向量
            u = (l2P1.x - l1P1.x) * (l1P2.y - l1P1.y) - (l1P2.x - l1P1.x) * (l2P1.y - l1P1.y);
            v = (l2P2.x - l1P1.x) * (l1P2.y - l1P1.y) - (l1P2.x - l1P1.x) * (l2P2.y - l1P1.y);
            w = (l1P1.x - l2P1.x) * (l2P2.y - l2P1.y) - (l2P2.x - l2P1.x) * (l1P1.y - l2P1.y);
            z = (l1P2.x - l2P1.x) * (l2P2.y - l2P1.y) - (l2P2.x - l2P1.x) * (l1P2.y - l2P1.y);
            return (u * v <= 0.001 && w * z <= 0.001);
        }


        /// <summary>
        /// Same algorithm on two edges, but directions come from AngleToX(true); reversed edges
        /// differ by π and take the non-parallel branch.
        /// </summary>
        public static bool IsCross(Edge e1, Edge e2, bool inclusive = false)
        {
            //检查是否有重合的部分
            if (inclusive)
            {
                float angle = e1.AngleToX(true) - e2.AngleToX(true);
                if (Math.Abs(angle) < 0.0001f)
                {
                    //有重合部分
                    if ((e1.p1.Equals(e2.p1) && !e1.p2.Equals(e2.p2)) || (e1.p1.Equals(e2.p2) && !e1.p2.Equals(e2.p1)) || (e1.p2.Equals(e2.p1) && !e1.p1.Equals(e2.p2)) || (e1.p2.Equals(e2.p2) && !e1.p1.Equals(e2.p1)))
                        return false;
                }
                else
                {
                    if ((e1.p1.Equals(e2.p1)) || (e1.p1.Equals(e2.p2)) || (e1.p2.Equals(e2.p1)) || (e1.p2.Equals(e2.p2)))
                        return false;
                }

            }

            // 快速排斥
            if ((e1.p1.x > e1.p2.x ? e1.p1.x : e1.p2.x) < (e2.p1.x < e2.p2.x ? e2.p1.x : e2.p2.x)
                    || (e1.p1.y > e1.p2.y ? e1.p1.y : e1.p2.y) < (e2.p1.y < e2.p2.y ? e2.p1.y : e2.p2.y)
                    || (e2.p1.x > e2.p2.x ? e2.p1.x : e2.p2.x) < (e1.p1.x < e1.p2.x ? e1.p1.x : e1.p2.x)
                    || (e2.p1.y > e2.p2.y ? e2.p1.y : e2.p2.y) < (e1.p1.y < e1.p2.y ? e1.p1.y : e1.p2.y))
            {
                return false;
            }
            // 跨立实验
            double u, v, w, z;// 分别记录两个向量
            u = (e2.p1.x - e1.p1.x) * (e1.p2.y - e1.p1.y) - (e1.p2.x - e1.p1.x) * (e2.p1.y - e1.p1.y);
            v = (e2.p2.x - e1.p1.x) * (e1.p2.y - e1.p1.y) - (e1.p2.x - e1.p1.x) * (e2.p2.y - e1.p1.y);
            w = (e1.p1.x - e2.p1.x) * (e2.p2.y - e2.p1.y) - (e2.p2.x - e2.p1.x) * (e1.p1.y - e2.p1.y);
            z = (e1.p2.x - e2.p1.x) * (e2.p2.y - e2.p1.y) - (e2.p2.x - e2.p1.x) * (e1.p2.y - e2.p1.y);
            return (u * v <= 0.001 && w * z <= 0.001);
        }

        /// <summary>
        /// Checks against this edge's own endpoints with the given tolerance.
        /// </summary>
        public bool PointOnEdge(Point p, double threshold = 0.00001)
        {
            //判断点是否在找段上
            return PointOnEdge(p, this.p1, this.p2, threshold);
        }

        public static  bool PointOnEdge(Vector2 q,Vector2 p1,Vector2 p2, double threshold = 0.00001)
        {
            // cross2 is the cross product of (q-p1) and (p1-p2); near zero means q is on the line,
            // and the box checks keep it between the ends. The tolerance applies to the raw
            // product, so it scales with segment length.
            double cross2 = (q.x - p1.x) * (p1.y - p2.y) - (p1.x - p2.x) * (q.y - p1.y);
            return (Math.Abs(cross2 - 0) < threshold && q.x >= Math.Min(p1.x, p2.x) && q.x <= Math.Max(p1.x, p2.x) && q.y >= Math.Min(p1.y, p2.y) && q.y <= Math.Max(p1.y, p2.y));

        }

        public static bool PointOnEdge(Point p, Point ep1,Point ep2, double threshold = 0.00001)
        {
            //判断点是否在找段上
            double cross = CrossProduct(p, ep1, ep2);
            // For p=(1,1) on (0,0)-(2,2): CrossProduct gives (-1,-1)×(1,1) = 0, and p lies inside
            // the box, so true.
            return (Math.Abs(cross - 0) < threshold && p.x >= Math.Min(ep1.x, ep2.x) && p.x <= Math.Max(ep1.x, ep2.x) && p.y >= Math.Min(ep1.y, ep2.y) && p.y <= Math.Max(ep1.y, ep2.y));
        }


       //获取交点
        public static Point CrossPoint(Edge e1, Edge e2)
        {
            // Treats both edges as infinite lines; every branch overwrites this default.
            Point res = new Point(0, 0);
            // A vertical e1 fixes x, and y comes from e2's slope-intercept form at that x.
            if (e1.p1.x == e1.p2.x)
            {
                res.x = e1.p1.x;
                //已知 x
                double k = ((double)e2.p2.y - (double)e2.p1.y) / ((double)e2.p2.x - (double)e2.p1.x);
                double b = e2.p1.y - k * e2.p1.x;
                double y = k * e1.p1.x + b;
                res.y = (float)y;

            }
            else if (e2.p1.x == e2.p2.x)
            {
                // A vertical e2 fixes x, and y comes from e1's line.
                res.x = e2.p1.x;

                double k = ((double)e1.p2.y - (double)e1.p1.y) / ((double)e1.p2.x - (double)e1.p1.x);
                double b = e1.p1.y - k * e1.p1.x;
                double y = k * e2.p1.x + b;
                res.y = (float)y;

            }
            else
            {
                double k = ((double)e1.p2.y - (double)e1.p1.y) / ((double)e1.p2.x - (double)e1.p1.x);
                double b = e1.p1.y - k * e1.p1.x;

                double k2 = ((double)e2.p2.y - (double)e2.p1.y) / ((double)e2.p2.x - (double)e2.p1.x);
                double b2 = e2.p1.y - k2 * e2.p1.x;

                // Solves k·x+b = k2·x+b2. For (0,0)-(2,2) and (0,2)-(2,0): k=1, b=0, k2=-1, b2=2,
                // so x=1 and y=1. Parallel lines make k equal k2; Chamfer rules those out before
                // calling.
                double x = (b2 - b) / (k - k2);
                double y = k * x + b;
                res.x = (float)x;
                res.y = (float)y;
            }

            return res;
        }

        /// <summary>
        /// Joins two edges at a corner: a shared endpoint returns true unchanged, parallel
        /// directions return false, and otherwise the nearer endpoint of each edge moves onto the
        /// lines' intersection, trimming or extending it.
        /// </summary>
        public virtual bool Chamfer(Edge e)
        {
            //判断是否有重叠点
            if (p1.Equals(e.p1) || p1.Equals(e.p2) || p2.Equals(e.p1) || p2.Equals(e.p2))
                return true;
            //三点共线，无法移动
            if (Math.Abs(Edge.CrossProduct(new Point(p2.x - p1.x, p2.y - p1.y), new Point(e.p2.x - e.p1.x, e.p2.y - e.p1.y))) < 0.00001)
                return false;

            //不重叠，但可以移动
            Point cross = CrossPoint(this, e);

            // On equal distances p2 is the endpoint moved.
            if (p1.Distance(cross) < p2.Distance(cross))
            {
                this.p1 = cross;
            }
            else
            {
                this.p2 = cross;
            }

            // The other edge is adjusted by the same nearest-endpoint rule.
            if (e.p1.Distance(cross) < e.p2.Distance(cross))
            {
                e.p1 = cross;
            }
            else
            {
                e.p2 = cross;
            }

            return true;

        }

        /// <summary>
        /// Builds two rectangles centred on the segment: an inner one of total width width and an
        /// outer one of total width 3·width, both flat at the given height.
        /// </summary>
        public static List<Vector3[]> GetQuad(Vector2 p1, Vector2 p2, float width, float height = 0)
        {
            // Rotating p2-p1 by 90° about Z gives the side direction; normalizing removes the
            // segment length.
            var normal = (Vector2)(Quaternion.Euler(0, 0, 90) * ((Vector3)(p2 - p1)));
            Vector2 halfOffset = normal.normalized * width / 2;
            // 1.5·width per side makes the outer band three times as wide as the inner one.
            Vector2 outerOffset = normal.normalized * width  * 1.5f;

            Vector3[] points = new Vector3[4];

            // Plane x stays x, plane y becomes world z, and height goes on world Y. For
            // (0,0)-(2,0), width 1: (0,h,-0.5), (0,h,0.5), (2,h,0.5), (2,h,-0.5).
            points[0] = new Vector3(p1.x - halfOffset.x, height, p1.y - halfOffset.y);
            points[1] = new Vector3(p1.x + halfOffset.x, height, p1.y + halfOffset.y);
            points[2] = new Vector3(p2.x + halfOffset.x, height, p2.y + halfOffset.y);
            points[3] = new Vector3(p2.x - halfOffset.x, height, p2.y - halfOffset.y);

            Vector3[] points2 = new Vector3[4];

            points2[0] = new Vector3(p1.x - outerOffset.x,height , p1.y - outerOffset.y);
            points2[1] = new Vector3(p1.x + outerOffset.x, height, p1.y + outerOffset.y);
            points2[2] = new Vector3(p2.x + outerOffset.x, height, p2.y + outerOffset.y);
            points2[3] = new Vector3(p2.x - outerOffset.x, height, p2.y - outerOffset.y);

            // Index 0 is the inner quad, index 1 the outer.
            return new List<Vector3[]>{ points, points2 };
        }

        /// <summary>
        /// Same construction as the Vector2 overload, reading coordinates from Point endpoints.
        /// </summary>
        public static List<Vector3[]> GetQuad(Point p1, Point p2, float width, float height = 0)
        {

            var normal = (Vector2)(Quaternion.Euler(0, 0, 90) * ((Vector3)new Vector2(p2.x - p1.x, p2.y - p1.y)));
            Vector2 halfOffset = normal.normalized * width / 2;
            Vector2 outerOffset = normal.normalized * width * 1.5f;

            Vector3[] points = new Vector3[4];

            points[0] = new Vector3(p1.x - halfOffset.x, height, p1.y - halfOffset.y);
            points[1] = new Vector3(p1.x + halfOffset.x, height, p1.y + halfOffset.y);
            points[2] = new Vector3(p2.x + halfOffset.x, height, p2.y + halfOffset.y);
            points[3] = new Vector3(p2.x - halfOffset.x, height, p2.y - halfOffset.y);

            Vector3[] points2 = new Vector3[4];

            points2[0] = new Vector3(p1.x - outerOffset.x, height, p1.y - outerOffset.y);
            points2[1] = new Vector3(p1.x + outerOffset.x, height, p1.y + outerOffset.y);
            points2[2] = new Vector3(p2.x + outerOffset.x, height, p2.y + outerOffset.y);
            points2[3] = new Vector3(p2.x - outerOffset.x, height, p2.y - outerOffset.y);

            return new List<Vector3[]> { points, points2 };
        }


        /// <summary>
        /// Builds the segment from a start point, direction and length, then makes the same inner
        /// and outer quads.
        /// </summary>
        public static List<Vector3[]> GetQuad(Vector2 pos, Vector2 _dir, float length, float width, float height = 0)
        {
            var p1 = (Vector3)pos;
            // A zero direction normalizes to the zero vector, so p2 equals p1 and every quad
            // corner collapses onto pos.
            var p2 = (Vector3)(pos + _dir.normalized * length);

            var normal = (Vector2)(Quaternion.Euler(0, 0, 90) * (p2 - p1));
            Vector2 halfOffset = normal.normalized * width / 2;
            Vector2 outerOffset = normal.normalized * width * 1.5f;

            Vector3[] points = new Vector3[4];

            points[0] = new Vector3(p1.x - halfOffset.x, height, p1.y - halfOffset.y);
            points[1] = new Vector3(p1.x + halfOffset.x, height, p1.y + halfOffset.y);
            points[2] = new Vector3(p2.x + halfOffset.x, height, p2.y + halfOffset.y);
            points[3] = new Vector3(p2.x - halfOffset.x, height, p2.y - halfOffset.y);

            Vector3[] points2 = new Vector3[4];

            points2[0] = new Vector3(p1.x - outerOffset.x, height, p1.y - outerOffset.y);
            points2[1] = new Vector3(p1.x + outerOffset.x, height, p1.y + outerOffset.y);
            points2[2] = new Vector3(p2.x + outerOffset.x, height, p2.y + outerOffset.y);
            points2[3] = new Vector3(p2.x - outerOffset.x, height, p2.y - outerOffset.y);

            return new List<Vector3[]> { points, points2 };
        }


        /// <summary>
        /// 线段产生的四边形
        /// </summary>
        /// <param name="edges"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        public static List<Vector3[]> GetQuads(List<Edge> edges, float width, float height = 0)
        {
            // Emits only the inner quad for each edge, in the list's order.
            List<Vector3[]> list = new List<Vector3[]>(edges.Count);
            for (int i = 0; i < edges.Count; i++)
            {
                var normal = (Vector2)(Quaternion.Euler(0, 0, 90) * ((Vector3)(new Vector2(edges[i].p2.x - edges[i].p1.x, edges[i].p2.y - edges[i].p1.y))));
                Vector2 halfOffset = normal.normalized * width / 2;
                Vector3[] points = new Vector3[4];
                points[0] = new Vector3(edges[i].p1.x - halfOffset.x, height, edges[i].p1.y - halfOffset.y);
                points[1] = new Vector3(edges[i].p1.x + halfOffset.x, height, edges[i].p1.y + halfOffset.y);
                points[2] = new Vector3(edges[i].p2.x + halfOffset.x, height, edges[i].p2.y + halfOffset.y);
                points[3] = new Vector3(edges[i].p2.x - halfOffset.x, height, edges[i].p2.y - halfOffset.y);
                list.Add(points);
            }
            return list;
        }

        /// <summary>
        /// Distance from p to the infinite line through the edge, not clamped to the segment's
        /// ends.
        /// </summary>
        public float DisToPoint(Point p)
        {
            float dis = 0;
            //x轴垂直 
            if (p1.x == p2.x)
            {
                // Vertical line: the distance is the horizontal gap.
                dis = Mathf.Abs(p.x - p1.x);
                return dis;
            }

            //y轴垂直
            if (p1.y == p2.y)
            {
                dis = Mathf.Abs(p.y - p1.y);
                return dis;
            }

            double k = (double)(p2.y - p1.y) / (double)(p2.x - p1.x);
            double b = p1.y - p1.x * k;

            // Horizontal lines were handled above, so k is nonzero and the perpendicular slope
            // -1/k is finite.
            double k_p = -1 / k;
            double b_p = p.y - p.x * k_p;

            // For edge (0,0)-(2,2) and p=(2,0): k=1, b=0, k_p=-1, b_p=2, so x=1, the foot is (1,1)
            // and the distance is √2.
            float x = (float)((b - b_p) / (k_p - k));
            Point footPoint = new Point(x, (float)(k * x + b));

            return footPoint.Distance(p);
        }

        /// <summary>
        /// Projects p onto the infinite line through the edge; the foot may fall outside the
        /// segment.
        /// </summary>
        public Point FootPoint(Point p)
        {
            if (p1.x == p2.x)
            {
                return new Point(p1.x, p.y);
            }

            if (p1.y == p2.y)
            {
                return new Point( p.x,p1.y);
            }


            double k = ((double)p2.y - (double)p1.y) / ((double)p2.x - (double)p1.x);     // 计算直线斜率
            // Closed form of the projection. For edge (0,0)-(2,2) and p=(2,0): k=1, so
            // x=(0+0+2)/2=1 and y=1.
            double x = (k * k * p1.x + k * (p.y - p1.y) + p.x) / (k * k + 1);    // 计算垂足的x坐标
            double y = k * (x - p1.x) + p1.y;       // 计算垂足的y坐标

            
            return new Point((float)x, (float)y);
        }
    }

}
