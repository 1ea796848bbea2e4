/*
 * Keeps a 2D polygon as a list of Vector2 vertices and derives, once at construction, its
 * consecutive edges, its axis-aligned bounds and widths, and the bounding-box midpoint. The
 * constructors must run CalcEdges, then CalcMaxSize, then CalcCenter, because the center reads the
 * bounds. Static helpers work on raw lists or arrays of Vector2, Point, Vector3 and DHEdge:
 * bounding-box centers, signed shoelace area, crossing-number point tests, containment and overlap
 * checks, vertex-based offsetting, wall-edge offsetting and a clipping routine. Offsetting uses
 * the signed area to fix the winding, and uses CalCross and PolygonEdge.DisPointToEdge for its
 * limits. Clipping splits edges at their crossings, hands them to Region, and screens each region
 * with a shrunk copy and the point tests.
 */
using AnalyticGeometry2D;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;
using RegionAlgorism;

/// <summary>
/// 多边形类
/// </summary>
public class Polygon
{
    /// <summary>
    /// Vertices in the order given; a closed outline repeats its first vertex at the end. The field
    /// is public and writable, but edges, bounds and center are derived from it only in the
    /// constructor, so later edits leave them stale.
    /// </summary>
    public List<Vector2> vectors;
    /// <summary>
    /// One edge per consecutive vertex pair, with no edge wrapping from the last vertex to the
    /// first; see CalcEdges.
    /// </summary>
    private List<PolygonEdge> edges;
    /// <summary>
    /// Larger of xMaxWidth and yMaxWidth, which is the longer side of the bounding box.
    /// </summary>
    private float xyMaxWidth;
    /// <summary>
    /// Largest horizontal spread between any two vertices, equal to xMax - xMin; it stays 0 for an
    /// empty vertex list.
    /// </summary>
    private float xMaxWidth;
    private float yMaxWidth;
    /// <summary>
    /// Bounding-box limits set by CalcMaxSize; all four stay 0 when there are no vertices.
    /// </summary>
    private float xMax;
    private float xMin;
    private float yMax;
    private float yMin;
    /// <summary>
    /// Midpoint of the bounding box, not the area centroid: for (0,0),(4,0),(0,2) it is (2,1),
    /// while the centroid is (1.33,0.67).
    /// </summary>
    private Vector2 polygonCenter;//多边形中心

    /// <summary>
    /// 构造函数，传入顶点的List，闭合多边形
    /// </summary>
    public Polygon(List<Vector2> vertex2D)
    {
        // The list is copied, so later changes to the caller's list do not reach this polygon, and
        // edits here do not reach the caller.
        vectors = new List<Vector2>(vertex2D);
        // Order matters: CalcMaxSize fills the bounds that CalcCenter reads, so calling CalcCenter
        // first would yield (0,0).
        CalcEdges();
        CalcMaxSize();
        CalcCenter();
    }

    /// <summary>
    /// 构造函数，传入顶点List(AG2DPoint)，闭合多边形
    /// </summary>
    public Polygon(List<AnalyticGeometry2D.Point> vertex2D)
    {
        // Builds the vertex list from AnalyticGeometry2D points, keeping only x and y, then
        // derives edges, bounds and center in the same order as the other constructors.
        vectors = new List<Vector2>();
        for (int i = 0; i < vertex2D.Count; i++)
        {
            vectors.Add(new Vector2(vertex2D[i].x, vertex2D[i].y));
        }
        CalcEdges();
        CalcMaxSize();
        CalcCenter();
    }

    /// <summary>
    /// 构造函数，传入顶点的数组，闭合多边形
    /// </summary>
    public Polygon(Vector2[] vertex2D)
    {
        // Vertices are copied element by element, so the caller may reuse or change the array
        // afterwards.
        vectors = new List<Vector2>();
        for (int i = 0; i < vertex2D.Length; i++)
        {
            vectors.Add(vertex2D[i]);
        }
        CalcEdges();
        CalcMaxSize();
        CalcCenter();
    }

    /// <summary>
    /// These properties expose values cached at construction; none of them recomputes from vectors.
    /// </summary>
    public Vector2 PolygonCenter
    {
        get
        {
            return polygonCenter;
        }
    }
    public float XMaxWidth
    {
        get
        {
            return xMaxWidth;
        }
    }
    public float YMaxWidth
    {
        get
        {
            return yMaxWidth;
        }
    }
    public float XyMaxWidth
    {
        get
        {
            return xyMaxWidth;
        }
    }
    public float XMin
    {
        get
        {
            return xMin;
        }
    }
    public float YMax
    {
        get
        {
            return yMax;
        }
    }
    public float YMin
    {
        get
        {
            return yMin;
        }
    }
    public float XMax
    {
        get
        {
            return xMax;
        }
    }
    public List<PolygonEdge> Edges
    {
        get
        {
            return edges;
        }
    }
    /// <summary>
    /// Reads the bounds from CalcMaxSize, so it must run after it; the zero initial sums are
    /// overwritten before use.
    /// </summary>
    private void CalcCenter()
    {
        float sumX = 0;
        float sumY = 0;

        sumX = (xMax + xMin) / 2;
        sumY = (yMax + yMin) / 2;

        polygonCenter = new Vector2(sumX, sumY);
    }

    /// <summary>
    /// 计算多边形中心点
    /// </summary>
    public static Vector2 CalcCenter(List<Vector2> vector2s)
    {
        // Gives the same bounding-box midpoint as the instance version, from a raw list. Null or
        // empty input yields Vector2.zero, which cannot be told apart from a real center at the
        // origin.
        if (vector2s == null || vector2s.Count == 0)
        {
            return Vector2.zero;
        }
        // Seeding with the first vertex lets the loop start at index 1 and keeps the bounds
        // correct for all-negative coordinates.
        float xMax = vector2s[0].x;
        float xMin = vector2s[0].x;
        float yMax = vector2s[0].y;
        float yMin = vector2s[0].y;
        for (int i = 1; i < vector2s.Count; i++)
        {
            xMax = Mathf.Max(xMax, vector2s[i].x);
            xMin = Mathf.Min(xMin, vector2s[i].x);
            yMax = Mathf.Max(yMax, vector2s[i].y);
            yMin = Mathf.Min(yMin, vector2s[i].y);
        }
        return new Vector2((xMax + xMin) / 2, (yMax + yMin) / 2);
    }

    /// <summary>
    /// 计算多边形中心点
    /// </summary>
    public static Point CalcCenter(Point[] vector2s)
    {
        // The Point overloads return null instead of a zero vector on null or empty input, so
        // callers must check for null.
        if (vector2s == null || vector2s.Length == 0)
        {
            return null;
        }
        float xMax = vector2s[0].x;
        float xMin = vector2s[0].x;
        float yMax = vector2s[0].y;
        float yMin = vector2s[0].y;
        for (int i = 1; i < vector2s.Length; i++)
        {
            xMax = Mathf.Max(xMax, vector2s[i].x);
            xMin = Mathf.Min(xMin, vector2s[i].x);
            yMax = Mathf.Max(yMax, vector2s[i].y);
            yMin = Mathf.Min(yMin, vector2s[i].y);
        }
        return new Point((xMax + xMin) / 2, (yMax + yMin) / 2);
    }

    /// <summary>
    /// 计算多边形中心点
    /// </summary>
    public static Point CalcCenter(List<Point> vector2s)
    {
        // List variant of the Point overload, with the same null result on empty input.
        if (vector2s == null || vector2s.Count == 0)
        {
            return null;
        }
        float xMax = vector2s[0].x;
        float xMin = vector2s[0].x;
        float yMax = vector2s[0].y;
        float yMin = vector2s[0].y;
        for (int i = 1; i < vector2s.Count; i++)
        {
            xMax = Mathf.Max(xMax, vector2s[i].x);
            xMin = Mathf.Min(xMin, vector2s[i].x);
            yMax = Mathf.Max(yMax, vector2s[i].y);
            yMin = Mathf.Min(yMin, vector2s[i].y);
        }
        return new Point((xMax + xMin) / 2, (yMax + yMin) / 2);
    }

    /// <summary>
    /// 计算多边形中心点
    /// </summary>
    public static Vector2 CalcCenter(Vector2[] vector2s)
    {
        // Array variant of the Vector2 overload; it returns Vector2.zero on null or empty input.
        if (vector2s == null || vector2s.Length == 0)
        {
            return Vector2.zero;
        }
        float xMax = vector2s[0].x;
        float xMin = vector2s[0].x;
        float yMax = vector2s[0].y;
        float yMin = vector2s[0].y;
        for (int i = 1; i < vector2s.Length; i++)
        {
            xMax = Mathf.Max(xMax, vector2s[i].x);
            xMin = Mathf.Min(xMin, vector2s[i].x);
            yMax = Mathf.Max(yMax, vector2s[i].y);
            yMin = Mathf.Min(yMin, vector2s[i].y);
        }
        return new Vector2((xMax + xMin) / 2, (yMax + yMin) / 2);
    }

    /// <summary>
    /// 计算多边形外接矩形长宽
    /// </summary>
    private void CalcMaxSize()
    {
        // Finds bounds and widths in one scan. An empty list returns early and leaves every bound
        // and width at 0.
        int a = vectors.Count;
        if (a == 0)
        {
            return;
        }
        xMax = vectors[0].x;
        xMin = vectors[0].x;
        yMax = vectors[0].y;
        yMin = vectors[0].y;
        for (int i = 0; i < a; i++)
        {
            xMax = Mathf.Max(xMax, vectors[i].x);
            xMin = Mathf.Min(xMin, vectors[i].x);

            yMax = Mathf.Max(yMax, vectors[i].y);
            yMin = Mathf.Min(yMin, vectors[i].y);


            // Compares vertex i with every later vertex, so the widths end as max|xi-xj| and
            // max|yi-yj|, which equal xMax-xMin and yMax-yMin. For (0,0),(4,1),(2,3) they are 4
            // and 3, and xyMaxWidth becomes 4. This pair loop costs O(n²).
            for (int j = i + 1; j < a; j++)
            {
                xMaxWidth = Mathf.Max(Mathf.Abs(vectors[i].x - vectors[j].x), XMaxWidth);
                yMaxWidth = Mathf.Max(Mathf.Abs(vectors[i].y - vectors[j].y), YMaxWidth);
            }

            // Refreshed after each outer pass; the last pass sees the final widths, so the stored
            // value is correct once the loop ends.
            xyMaxWidth = Mathf.Max(XMaxWidth, YMaxWidth);

        }
    }

    /// <summary>
    /// 计算多边形面积
    /// </summary>
    public float PolygonArea()
    {
        // Shoelace formula giving a signed area: positive when the vertices run counter-clockwise
        // in x-right, y-up axes and negative when they run clockwise. PolygonOffset relies on this
        // sign to detect winding.
        float area = 0;
        if (vectors.Count < 3)
        {
            return 0;
        }
        // Index a wraps to 0, which adds the closing side. If the list already repeats its first
        // vertex, that extra pair contributes x*y - y*x = 0, so closed and open lists give the
        // same area. For the unit square (0,0),(1,0),(1,1),(0,1), the terms 0,1,1,0 sum to 2, and
        // half of that is 1.
        for (int i = 0; i < vectors.Count; i++)
        {
            int a = (i + 1) % vectors.Count;
            area += vectors[i].x * vectors[a].y;
            area -= vectors[i].y * vectors[a].x;
        }
        return area * 0.5f;
    }

    /// <summary>
    /// 计算多边形面积
    /// </summary>
    public static float Area(List<Vector2> _polygon)
    {
        // Static form of PolygonArea for raw lists; null input or fewer than three vertices gives
        // 0.
        if (_polygon == null || _polygon.Count < 3 || _polygon.Count == 0)
        {
            return 0;
        }
        float area = 0;
        for (int i = 0; i < _polygon.Count; i++)
        {
            int a = (i + 1) % _polygon.Count;
            area += _polygon[i].x * _polygon[a].y;
            area -= _polygon[i].y * _polygon[a].x;
        }
        return area * 0.5f;
    }

    /// <summary>
    /// 计算多边形面积
    /// </summary>
    public static float Area(List<Point> _polygon)
    {
        // Same signed shoelace area, for Point lists.
        if (_polygon == null || _polygon.Count < 3 || _polygon.Count == 0)
        {
            return 0;
        }
        float area = 0;
        for (int i = 0; i < _polygon.Count; i++)
        {
            int a = (i + 1) % _polygon.Count;
            area += _polygon[i].x * _polygon[a].y;
            area -= _polygon[i].y * _polygon[a].x;
        }
        return area * 0.5f;
    }

    /// <summary>
    /// 计算多边形面积
    /// </summary>
    public static float Area(Vector2[] _polygon)
    {
        // Array variant; PolygonOffset calls this one to decide the winding.
        if (_polygon == null || _polygon.Length < 3 || _polygon.Length == 0)
        {
            return 0;
        }
        float area = 0;
        for (int i = 0; i < _polygon.Length; i++)
        {
            int a = (i + 1) % _polygon.Length;
            area += _polygon[i].x * _polygon[a].y;
            area -= _polygon[i].y * _polygon[a].x;
        }
        return area * 0.5f;
    }

    /// <summary>
    /// 计算多边形面积
    /// </summary>
    public static float Area(List<Vector3> _polygon)
    {
        // Uses x and z, so it measures the outline projected onto the XZ plane and ignores y. The
        // sign follows the x-to-z turning direction.
        if (_polygon == null || _polygon.Count < 3 || _polygon.Count == 0)
        {
            return 0;
        }
        float area = 0;
        for (int i = 0; i < _polygon.Count; i++)
        {
            int a = (i + 1) % _polygon.Count;
            area += _polygon[i].x * _polygon[a].z;
            area -= _polygon[i].z * _polygon[a].x;
        }
        return area * 0.5f;
    }

    /// <summary>
    /// 判断某个点是否在多边形区域内部
    /// </summary>
    /// <param name="polygon">具有闭合性质的多边形(首尾相连)</param>
    /// <param name="thePoint">判断的点</param>
    public static bool Contains(List<Vector2> polygon, Vector2 thePoint)
    {
        // Closes the outline by appending the first vertex to the caller's own list, so the list
        // passed in is longer afterwards. Callers that must keep their list unchanged pass a copy,
        // as CalcIntersection and IsIntersection do.
        if (polygon[0] != polygon[polygon.Count - 1])
        {
            polygon.Add(polygon[0]);
        }
        bool inside = false;
        for (int i = 0; i < polygon.Count - 1; i++)
        {
            // A point within 0.00001 of any side counts as inside, so boundary points return true
            // before the crossing count finishes.
            if (Edge.PointOnEdge(thePoint, polygon[i], polygon[i + 1], 0.00001))
            {
                return true;
            }

            // Crossing-number test with a ray toward +x. A side counts only when its two ends lie
            // on opposite sides of the point's y, with exactly one end strictly above. This skips
            // horizontal sides and guarantees a nonzero y difference in the division below.
            if ((polygon[i].y > thePoint.y) != (polygon[i + 1].y > thePoint.y))
            {
                // Computes the side's x at the point's height; if the point lies at or left of it,
                // the ray crosses that side, and an odd count means inside. Example: square
                // (0,0),(2,0),(2,2),(0,2) with point (1,1). Sides x=2 and x=0 are straddled, but
                // only x=2 lies at or right of x=1, so there is one toggle and the point is
                // inside.
                if (thePoint.x <= (polygon[i + 1].x - polygon[i].x) * (thePoint.y - polygon[i].y) / (polygon[i + 1].y - polygon[i].y) + polygon[i].x)
                {
                    inside = !inside;
                }

            }

        }
        return inside;
    }

    /// <summary>
    /// 判断某个点是否在多边形区域内部
    /// </summary>
    /// <param name="polygon">具有闭合性质的多边形(首尾相连)</param>
    /// <param name="thePoint">判断的点</param>
    public static bool Contains(List<Point> polygon, Point thePoint)
    {
        // Point version of the same test; it also closes the caller's list in place when its ends
        // differ.
        if (polygon[0] != polygon[polygon.Count - 1])
        {
            polygon.Add(polygon[0]);
        }
        bool inside = false;
        for (int i = 0; i < polygon.Count - 1; i++)
        {
            if (Edge.PointOnEdge(thePoint, polygon[i], polygon[i + 1], 0.00001))
            {
                return true;
            }

            if ((polygon[i].y > thePoint.y) != (polygon[i + 1].y > thePoint.y))
            {
                if (thePoint.x <= (polygon[i + 1].x - polygon[i].x) * (thePoint.y - polygon[i].y) / (polygon[i + 1].y - polygon[i].y) + polygon[i].x)
                {
                    inside = !inside;
                }

            }

        }
        return inside;
    }

    internal static bool Contains(List<DHEdge> a, List<DHEdge> b)
    {
        // Each edge contributes only its start point p1, so an outline is read as the sequence of
        // its edge starts.
        List<Point> a1 = new List<Point>(a.Count);
        List<Point> b1 = new List<Point>(b.Count);
        for (int i = 0; i < a.Count; i++)
        {
            a1.Add(a[i].p1);
        }
        for (int i = 0; i < b.Count; i++)
        {
            b1.Add(b[i].p1);
        }
        // Here cross keeps its default of false, so only the vertex test runs.
        return Contains(a1, b1);
    }

    internal static bool Contains(List<DHEdge> a, Vector3 p)
    {
        List<Point> a1 = new List<Point>(a.Count);
        // Drops y and uses z as the 2D y coordinate.
        Point p2 = new Point(p.x, p.z);
        for (int i = 0; i < a.Count; i++)
        {
            a1.Add(a[i].p1);
        }
        return Contains(a1, p2);
    }

    //验证多边形之间的包含关系B是否被A包围，A是否碰到B
    internal static bool Contains(List<Point> polygon_A, List<Point> polygon_B, bool cross = false)
    {
        // A null outline on either side yields false rather than an exception.
        if (polygon_A == null || polygon_B == null)
        {
            return false;
        }
        // Every vertex of B must either equal a vertex of A or pass the point test, which accepts
        // A's boundary; a single failure returns false. The point test may append A's first vertex
        // to polygon_A itself.
        for (int i = 0; i < polygon_B.Count; i++)
        {
            //ag2d在5.6.5p4中应用或导出到webgl平台时有bug，contains方法不起作用
            if (polygon_A.Contains(polygon_B[i]))
            {
                continue;
            }
            else if (!Contains(polygon_A, polygon_B[i]))
            {
                return false;
            }

        }

        // With cross set, B also must not cross A's sides. The lists are copied first so that
        // closing them leaves the callers' lists alone; then every side pair is checked with
        // Edge.IsCross, at a cost of O(|A|·|B|).
        if (cross)
        {
            List<Point> pA = new List<Point>(polygon_A);
            List<Point> pB = new List<Point>(polygon_B);

            if (pA[0] != pA[pA.Count - 1])
            {
                pA.Add(pA[0]);
            }
            if (pB[0] != pB[pB.Count - 1])
            {
                pB.Add(pB[0]);
            }
            for (int i = 0; i < pA.Count - 1; i++)
            {
                for (int j = 0; j < pB.Count - 1; j++)
                {
                    if (Edge.IsCross(pA[i], pA[i + 1], pB[j], pB[j + 1]))
                    {
                        return false;
                    }
                }
            }
        }

        return true;
    }

    internal static bool Contains(List<Vector2> polygon_A, List<Vector2> polygon_B, bool cross = false)
    {
        // Vector2 twin of the Point version, with the same null, vertex and crossing rules.
        if (polygon_A == null || polygon_B == null)
        {
            return false;
        }
        for (int i = 0; i < polygon_B.Count; i++)
        {
            //ag2d在5.6.5p4中应用或导出到webgl平台时有bug，contains方法不起作用
            if (polygon_A.Contains(polygon_B[i]))
            {
                continue;
            }
            else if (!Contains(polygon_A, polygon_B[i]))
            {
                return false;
            }

        }

        if (cross)
        {
            List<Vector2> pA = new List<Vector2>(polygon_A);
            List<Vector2> pB = new List<Vector2>(polygon_B);

            if (pA[0] != pA[pA.Count - 1])
            {
                pA.Add(pA[0]);
            }
            if (pB[0] != pB[pB.Count - 1])
            {
                pB.Add(pB[0]);
            }
            for (int i = 0; i < pA.Count - 1; i++)
            {
                for (int j = 0; j < pB.Count - 1; j++)
                {
                    if (Edge.IsCross(pA[i], pA[i + 1], pB[j], pB[j + 1]))
                    {
                        return false;
                    }
                }
            }
        }

        return true;
    }

    //偏移多边形当值非零
    public static Vector2[] PolygonOffset(List<AnalyticGeometry2D.Point> polygon, float offsetValue)
    {
        // Converts the points to Vector2 and delegates to the array overload.
        Vector2[] p = new Vector2[polygon.Count];
        for (int i = 0; i < p.Length; i++)
        {
            p[i] = new Vector2(polygon[i].x, polygon[i].y);
        }
        return PolygonOffset(p, offsetValue);
    }

    //偏移多边形当值非零
    public static Vector2[] PolygonOffset(Point[] polygon, float offsetValue)
    {
        // Same conversion for a Point array before delegating.
        Vector2[] p = new Vector2[polygon.Length];
        for (int i = 0; i < p.Length; i++)
        {
            p[i] = new Vector2(polygon[i].x, polygon[i].y);
        }
        return PolygonOffset(p, offsetValue);
    }

    public static Vector2[] PolygonOffset(Vector2[] polygon, float offsetValue)
    {
        // A zero offset returns the same array instance, not a copy, so edits to the result reach
        // the input.
        if (offsetValue == 0)
        {
            return polygon;
        }
        Stack<float> stack = new Stack<float>();
        Vector2[] tPoint = new Vector2[polygon.Length];
        // A negative shoelace area means clockwise. Such input is reversed into tPoint so the rest
        // of the method works in counter-clockwise order, and the result is reversed back at the
        // end.
        bool isClockWise = Area(polygon) < 0;//顺时针
        if (isClockWise)
        {
            for (int i = 0; i < polygon.Length; i++)
            {
                tPoint[i] = polygon[polygon.Length - i - 1];//逆时针排序
            }
        }
        else
        {
            for (int i = 0; i < polygon.Length; i++)
            {
                tPoint[i] = polygon[i];
            }
        }

        stack.Push(offsetValue);


        // Builds a Polygon only for its edge list. Because CalcEdges does not wrap, the input must
        // repeat its first vertex at the end to get the closing side, which is also what isClosed
        // checks.
        Polygon p = new Polygon(tPoint);
        bool isClosed = (tPoint[0] == tPoint[tPoint.Length - 1]);
        List<OffsetEdge> edgesInfo = new List<OffsetEdge>();
        List<UnityEngine.Vector2> v2s = new List<Vector2>();
        List<UnityEngine.Vector2> offsets = new List<Vector2>();
        if (isClosed)
        {
            for (int i = 0; i < p.Edges.Count; i++)
            {
                int pre = i - 1;
                if (pre == -1)//如果向量1是第0条边，那么向量1应该从最后一条边逆向图获取
                {
                    pre = p.Edges.Count - 1;
                }
                // At the shared vertex Edges[i].P1, d1 points back along the previous side and d2
                // points forward along the current one, both with unit length. Their sum lies
                // along the angle bisector, and the 2D cross product d1×d2 gives the turn.
                Vector2 d1 = (p.Edges[pre].P1 - p.Edges[pre].P2).normalized;
                Vector2 d2 = (p.Edges[i].P2 - p.Edges[i].P1).normalized;
                float cross = d1.x * d2.y - d1.y * d2.x;
                // For a counter-clockwise outline, a negative cross marks a convex corner, where
                // d1+d2 already points into the polygon. Unit square at (0,0): d1=(0,1), d2=(1,0),
                // cross=-1, offset (1,1).
                if (cross < 0)//边e1，e2组成的角度是凸角
                {

                    v2s.Add(p.Edges[i].P1);
                    offsets.Add((d1 + d2));
                }
                else if (cross == 0)//关键边是直线或者完全折叠
                {
                    // The angle between the previous side's forward direction and d2 separates the
                    // two zero-cross cases.
                    float angle = Vector2.Angle(p.Edges[pre].P2 - p.Edges[pre].P1, d2);
                    if (angle == 0)//关键边是直线
                    {
                        v2s.Add(p.Edges[i].P1);
                        // On a straight run the bisector vanishes, so d2 rotated +90° about z, its
                        // left normal, serves as the inward direction.
                        offsets.Add(Matrix4x4.Rotate(Quaternion.AngleAxis(90, Vector3.forward)) * d2);
                    }
                    else//关键边是完全折叠
                    {
                        // A fold gets two entries at the same vertex, one per side normal, so v2s
                        // and offsets can hold more entries than there are sides.
                        v2s.Add(p.Edges[i].P1);
                        offsets.Add(Matrix4x4.Rotate(Quaternion.AngleAxis(-90, Vector3.forward)) * d2);
                        v2s.Add(p.Edges[i].P1);
                        offsets.Add(Matrix4x4.Rotate(Quaternion.AngleAxis(90, Vector3.forward)) * d2);
                    }
                }
                else
                {
                    v2s.Add(p.Edges[i].P1);
                    // At a reflex corner d1+d2 points outward, so it is negated. Every entry in
                    // offsets therefore points inward, each with its own length.
                    offsets.Add(-(d1 + d2));
                }

            }
        }
        else//未闭合多边形的处理方式
        {
            Debug.Log("未闭合");
            Debug.Log("未实现未闭合多边形偏移算法");
        }

        // For each pair of consecutive offset rays, records how far the side between them can move
        // before the two rays meet and the side collapses.
        for (int i = 0; i < v2s.Count; i++)
        {

            // Wraps so that the last entry pairs with the first, matching the closed outline.
            int other = (i + 1) % v2s.Count;
            float cross = offsets[i].x * offsets[other].y - offsets[i].y * offsets[other].x;
            if (Mathf.Abs(cross) < 0.00001f)//共线无交点
            {
                // Parallel rays never meet: nearly opposite rays (more than 179° apart) get
                // minOffset 0, and any other parallel pair leaves both limits open with
                // float.MaxValue and float.MinValue.
                if (Vector2.Angle(offsets[i], offsets[other]) > 179)
                {
                    edgesInfo.Add(new OffsetEdge(i, other, 0, float.MinValue));
                }
                else
                {
                    edgesInfo.Add(new OffsetEdge(i, other, float.MaxValue, float.MinValue));
                }

            }
            else if (cross < 0)
            {

                // Stores the distance from the rays' crossing to the line through both vertices as
                // maxOffset, leaving minOffset unbounded.
                Vector2 cp = CalCross(v2s[i], offsets[i], v2s[other], offsets[other]);
                float disTmp = PolygonEdge.DisPointToEdge(v2s[i], v2s[other], cp);
                edgesInfo.Add(new OffsetEdge(i, other, disTmp, float.MinValue));
            }
            else
            {
                // Converging rays, as at both ends of a convex side, meet inside at distance d, so
                // shrinking by more than d would collapse the side and minOffset becomes -d. Unit
                // square: rays (1,1) from (0,0) and (-1,1) from (1,0) meet at (0.5,0.5), so d=0.5
                // and minOffset is -0.5.
                Vector2 cp = CalCross(v2s[i], offsets[i], v2s[other], offsets[other]);
                float disTmp = PolygonEdge.DisPointToEdge(v2s[i], v2s[other], cp);
                edgesInfo.Add(new OffsetEdge(i, other, float.MaxValue, -disTmp));
            }


        }

        // Only minOffset is compared. Any offset below it cancels the whole operation and returns
        // tPoint, the counter-clockwise working copy, which is not reversed back for clockwise
        // input.
        for (int i = 0; i < edgesInfo.Count; i++)
        {
            if (offsetValue < edgesInfo[i].minOffset)
            {
                CommonUtils.SetLog("取消偏移，返回原多边形。应该再进行循环，以计算退化边");
                return tPoint;
            }
        }
        // One extra slot repeats the first vertex, so the result is a closed outline.
        Vector2[] verts = new Vector2[v2s.Count + 1];
        for (int i = 0; i < v2s.Count; i++)
        {
            int p2 = (i + 1) % v2s.Count;
            Vector2 direct = (v2s[p2] - v2s[i]).normalized;
            // Each vertex moves along its inward direction by -offsetValue/sin(angle to the next
            // side), which puts it exactly offsetValue from the next side's line; positive values
            // grow the outline. Unit square at (0,0) with offsetValue 1: the angle is 45°, sin is
            // 0.707, and the move is (0.707,0.707)·(-1.414) = (-1,-1).
            float angle = Vector2.Angle(direct, offsets[i]) * Mathf.Deg2Rad;
            float sin = Mathf.Sin(angle);
            verts[i] = (v2s[i] + offsets[i].normalized * (-offsetValue / sin));
        }
        verts[verts.Length - 1] = verts[0];
        if (isClockWise)
        {
            Array.Reverse(verts);
        }
        return verts;

    }

    public static List<DHEdge> T_WallOffset(List<Point> polygon, Dictionary<Edge, Edge> allEdges)
    {

        // Walks the outline with wrap-around, making one DHEdge per side and pushing it off the
        // outline by half the width of its matching edge in allEdges.
        List<DHEdge> result = new List<DHEdge>(polygon.Count);
        for (int i = 0; i < polygon.Count; i++)
        {
            DHEdge te = new DHEdge(new DHPoint(polygon[i]), new DHPoint(polygon[(i + 1) % polygon.Count]));
            // Looks up the stored edge using the new edge as the key, so allEdges must hold an
            // entry the dictionary treats as equal to every side; otherwise the indexer throws
            // KeyNotFoundException.
            DHEdge ce = (DHEdge)allEdges[te];

            // Registers the offset copy on the stored edge and copies that edge's halfHeight onto
            // it.
            ce.wallEdges.Add(te);
            te.halfHeight = ce.halfHeight;

            // The edge is added before it is moved; the list holds the same object, so the shift
            // below shows up in result.
            result.Add(te);
            // The shift is half of ce.width along the edge's normal, so an edge of width 0.2 moves
            // 0.1.
            Vector2 dir = (te.normal.normalized * ce.width) / 2;

            te.p1.x += dir.x;
            te.p1.y += dir.y;
            te.p2.x += dir.x;
            te.p2.y += dir.y;
        }

        // Each edge is chamfered with the next, wrapping at the end. If any call reports false,
        // the list goes to ReCalEdges, which adds bridging edges where an end does not meet the
        // next start.
        bool reCal = false;
        for (int i = 0; i < result.Count; i++)
        {
            if (!result[i].Chamfer(result[(i + 1) % result.Count]))
            {
                reCal = true;
            }
        }

        if (reCal)
        {
            return ReCalEdges(result);
        }

        return result;
    }

    static List<DHEdge> ReCalEdges(List<DHEdge> eds)
    {
        // Keeps every edge in order. Wherever an edge's p2 differs from the next edge's p1
        // (wrapping at the end), it inserts a connecting edge between them. The capacity of
        // Count+5 is only a size hint.
        List<DHEdge> results = new List<DHEdge>(eds.Count + 5);
        for (int i = 0; i < eds.Count; i++)
        {
            results.Add(eds[i]);
            if (eds[i].p2 != eds[(i + 1) % eds.Count].p1)
            {
                results.Add(new DHEdge(eds[i].p2, eds[(i + 1) % eds.Count].p1));
            }
        }

        return results;
    }

    #region Polygon Intersection Function
    /// <summary>
    /// Intersect one polygon with another polygon
    /// </summary>
    /// <param name="toClip">Source polygon vertices [Winding Orientation:Counter Clockwise]</param>
    /// <param name="poly">Clipping polygon vertices [Winding Orientation:Counter Clockwise]</param>
    /// <returns>List of vertices after clipping (intersection)</returns>
    public static List<Vector2> CalcIntersection(Vector2[] toClip, Vector2[] poly)
    {
        // Both inputs become edge lists. A closed input (first equals last) gives Length-1 sides
        // and an open one wraps, so the same outline yields the same sides either way.
        List<Edge> clipRegion = new List<Edge>();
        List<Edge> polygon = new List<Edge>();

        if (toClip[0] == toClip[toClip.Length - 1])//当多边形是闭合的
        {
            for (int i = 0; i < toClip.Length - 1; i++)
            {
                clipRegion.Add(new Edge(toClip[i], toClip[i + 1]));
            }
        }
        else
        {
            for (int i = 0; i < toClip.Length; i++)
            {
                clipRegion.Add(new Edge(toClip[i], toClip[(i + 1) % toClip.Length]));
            }
        }

        if (poly[0] == poly[poly.Length - 1])//当多边形是闭合的
        {
            for (int i = 0; i < poly.Length - 1; i++)
            {
                polygon.Add(new Edge(poly[i], poly[i + 1]));
            }
        }
        else
        {
            for (int i = 0; i < poly.Length; i++)
            {
                polygon.Add(new Edge(poly[i], poly[(i + 1) % poly.Length]));
            }
        }

        // Crossing points are recorded per side index, indexE for toClip and indexC for poly, so
        // each side can later be cut at all of its crossings. Every side pair is tested, at a cost
        // of O(n·m).
        Dictionary<int, List<Point>> indexE = new Dictionary<int, List<Point>>();
        Dictionary<int, List<Point>> indexC = new Dictionary<int, List<Point>>();
        for (int i = 0; i < clipRegion.Count; i++)
        {
            for (int j = 0; j < polygon.Count; j++)
            {
                if (Edge.IsCross(clipRegion[i], polygon[j]))
                {
                    Point p = Edge.CrossPoint(clipRegion[i], polygon[j]);
                    if (indexE.ContainsKey(i))
                    {
                        indexE[i].Add(p);
                    }
                    else
                    {
                        indexE.Add(i, new List<Point> { p });
                    }


                    if (indexC.ContainsKey(j))
                    {
                        indexC[j].Add(p);
                    }
                    else
                    {
                        indexC.Add(j, new List<Point> { p });
                    }
                }
            }
        }
        List<Edge> edges = new List<Edge>();
        for (int i = 0; i < clipRegion.Count; i++)
        {
            if (indexE.ContainsKey(i))
            {
                var points = indexE[i];
                // Sorts the crossings by distance from the side's start p1; the side's own ends
                // are then added so that consecutive points form the pieces.
                points.Sort((a, b) => Vector2.Distance(new Vector2(clipRegion[i].p1.x, clipRegion[i].p1.y), new Vector2(a.x, a.y)).CompareTo(Vector2.Distance(new Vector2(clipRegion[i].p1.x, clipRegion[i].p1.y), new Vector2(b.x, b.y))));
                // After the ascending sort the first point is nearest p1, so p1 goes first unless
                // the first and last points are equally far, as with a single crossing. In that
                // case p2 goes first and the pieces run backwards; either way they cover the whole
                // side.
                if (Vector2.Distance(new Vector2(clipRegion[i].p1.x, clipRegion[i].p1.y), new Vector2(points[0].x, points[0].y)) < Vector2.Distance(new Vector2(clipRegion[i].p1.x, clipRegion[i].p1.y), new Vector2(points[points.Count - 1].x, points[points.Count - 1].y)))
                {
                    points.Insert(0, clipRegion[i].p1);
                    points.Add(clipRegion[i].p2);
                }
                else
                {
                    points.Insert(0, clipRegion[i].p2);
                    points.Add(clipRegion[i].p1);
                }

                for (int j = 0; j < points.Count - 1; j++)
                {
                    edges.Add(new Edge(points[j], points[j + 1]));
                }
            }
            else
            {
                // Sides with no crossing are kept whole.
                edges.Add(clipRegion[i]);
            }
        }
        for (int i = 0; i < polygon.Count; i++)
        {
            if (indexC.ContainsKey(i))
            {
                var points = indexC[i];
                points.Sort((a, b) => Vector2.Distance(new Vector2(polygon[i].p1.x, polygon[i].p1.y), new Vector2(a.x, a.y)).CompareTo(Vector2.Distance(new Vector2(polygon[i].p1.x, polygon[i].p1.y), new Vector2(b.x, b.y))));
                if (Vector2.Distance(new Vector2(polygon[i].p1.x, polygon[i].p1.y), new Vector2(points[0].x, points[0].y)) < Vector2.Distance(new Vector2(polygon[i].p1.x, polygon[i].p1.y), new Vector2(points[points.Count - 1].x, points[points.Count - 1].y)))
                {
                    points.Insert(0, polygon[i].p1);
                    points.Add(polygon[i].p2);
                }
                else
                {
                    points.Insert(0, polygon[i].p2);
                    points.Add(polygon[i].p1);
                }

                for (int j = 0; j < points.Count - 1; j++)
                {
                    edges.Add(new Edge(points[j], points[j + 1]));
                }

            }
            else
            {
                edges.Add(polygon[i]);
            }
        }

        // Region assembles the split pieces into closed regions; the routine returns the first
        // region that lies inside both inputs.
        Region r = new Region();
        if (r.AddEdges(edges))
        {
            for (int i = 0; i < r.regions.Count; i++)
            {
                bool isCont = true;
                for (int j = 0; j < r.regions[i].Count; j++)
                {
                    // The region's vertices are closed and shrunk by 0.01 through PolygonOffset.
                    // Each test point then sits just inside the region rather than on a shared
                    // boundary, where the on-edge rule would accept it for either polygon.
                    List<Vector2> tmpP = new List<Vector2>();
                    for (int k = 0; k < r.regions[i].Count; k++)
                    {
                        tmpP.Add(new Vector2((float)r.regions[i][k].x, (float)r.regions[i][k].y));
                    }
                    tmpP.Add(tmpP[0]);
                    Vector2[] newCalc = Polygon.PolygonOffset(tmpP.ToArray(), -0.01f);
                    Vector2 v = newCalc[j];
                    // The lists are copied because Contains appends the first vertex to the list
                    // it receives. Any shrunk vertex outside either input rejects the region.
                    if (!Contains(new List<Vector2>(toClip), v) || !Contains(new List<Vector2>(poly), v))
                    {
                        isCont = false;
                        break;
                    }
                }

                if (isCont)
                {
                    List<Vector2> res = new List<Vector2>();
                    for (int j = 0; j < r.regions[i].Count; j++)
                    {
                        res.Add(new Vector2((float)r.regions[i][j].x, (float)r.regions[i][j].y));
                    }

                    // The returned list is open, with the first vertex not repeated at the end.
                    // The method returns null when no region passes or when AddEdges fails.
                    return res;
                }
            }

            
        }
        else
        {
            Debug.Log("ERR");
        }

        return null;
    }

    /// <summary>
    /// Check to see if two polygons are Intersection
    /// </summary>
    /// <param name="polygon1">Source polygon vertices [Winding Orientation:Counter Clockwise]</param>
    /// <param name="polygon2">Clipping polygon vertices [Winding Orientation:Counter Clockwise]</param>
    public static bool IsIntersection(Vector2[] polygon1, Vector2[] polygon2)
    {

        // Compares bounding boxes first: if they do not overlap, the polygons cannot meet, which
        // skips the O(n·m) side test.
        Vector2 p_Min_P1 = new Vector2(polygon1[0].x, polygon1[0].y);
        Vector2 p_Max_P1 = new Vector2(polygon1[0].x, polygon1[0].y);
        Vector2 p_Min_P2 = new Vector2(polygon2[0].x, polygon2[0].y);
        Vector2 p_Max_P2 = new Vector2(polygon2[0].x, polygon2[0].y);

        for (int i = 0; i < polygon1.Length; i++)
        {
            if (p_Min_P1.x > polygon1[i].x)
                p_Min_P1.x = polygon1[i].x;
            if (p_Max_P1.x < polygon1[i].x)
                p_Max_P1.x = polygon1[i].x;
            if (p_Min_P1.y > polygon1[i].y)
                p_Min_P1.y = polygon1[i].y;
            if (p_Max_P1.y < polygon1[i].y)
                p_Max_P1.y = polygon1[i].y;

        }
        for (int i = 0; i < polygon2.Length; i++)
        {
            if (p_Min_P2.x > polygon2[i].x)
                p_Min_P2.x = polygon2[i].x;
            if (p_Max_P2.x < polygon2[i].x)
                p_Max_P2.x = polygon2[i].x;
            if (p_Min_P2.y > polygon2[i].y)
                p_Min_P2.y = polygon2[i].y;
            if (p_Max_P2.y < polygon2[i].y)
                p_Max_P2.y = polygon2[i].y;
        }


        if (p_Max_P1.x < p_Min_P2.x || p_Min_P1.x > p_Max_P2.x || p_Max_P1.y < p_Min_P2.y || p_Min_P1.y > p_Max_P2.y)
        {
            return false;
        }



        // Any crossing pair of sides, with each polygon wrapping at its end, means the polygons
        // intersect.
        for (int j = 0; j < polygon1.Length; j++)
        {
            int jj = (j + 1) % polygon1.Length;
            for (int k = 0; k < polygon2.Length; k++)
            {

                int kk = (k + 1) % polygon2.Length;

                if (Edge.IsCross(polygon1[j], polygon1[jj], polygon2[k], polygon2[kk]))
                {
                    return true;
                }
            }
        }
        // With no crossing sides, they overlap only if one lies inside the other, so one vertex of
        // each is tested against the other. Copies keep Contains from appending to the inputs.
        return Contains(new List<Vector2>(polygon2), polygon1[0]) || Contains(new List<Vector2>(polygon1), polygon2[0]);

    }

    /// <summary>
    /// Check the distance between two polygon
    /// </summary>
    public static int Adjacent(Vector2[] polygon1, Vector2[] polygon2, float threshold)
    {
        // Counts vertex pairs, one from each polygon, that are strictly closer than threshold; it
        // returns a count, not a distance. Two squares sharing one side, with threshold 0.01, give
        // 2.
        int closeCount = 0;
        for (int j = 0; j < polygon1.Length; j++)
        {
            for (int k = 0; k < polygon2.Length; k++)
            {
                float dis = Vector2.Distance(polygon1[j], polygon2[k]);
                if (dis < threshold)
                {
                    closeCount++;
                }
            }
        }
        return closeCount;
    }

    /// <summary>
    /// Merge two polygon point
    /// </summary>
    /// <param name="polygon1">Source polygon vertices [Winding Orientation:Counter Clockwise]</param>
    /// <param name="polygon2">Clipping polygon vertices [Winding Orientation:Counter Clockwise]</param>
    /// <returns>Merged polygon vertices</returns>
    public static Vector2[] MergePolygon(Vector2[] polygon1, Vector2[] polygon2)
    {
        Vector2[] vectors = null;

        // Pairs vertices of the two polygons that lie within 0.05 of each other; a vertex near
        // several others appears in several pairs.
        List<IndexPair> indexPairs = new List<IndexPair>();//重合的两个顶点索引
        for (int j = 0; j < polygon1.Length; j++)
        {
            for (int k = 0; k < polygon2.Length; k++)
            {
                float dis = Vector2.Distance(polygon1[j], polygon2[k]);
                if (dis < 0.05f)
                {
                    indexPairs.Add(new IndexPair(j, k));
                }
            }
        }
        // The result has polygon1.Length slots.
        vectors = new Vector2[polygon1.Length];
        int index = 0;

        for (int i = 0; i < polygon1.Length; i++)
        {
            bool isEqual = false;
            for (int j = 0; j < indexPairs.Count; j++)
            {
                if (i == indexPairs[j].ind1)
                {
                    isEqual = true;
                    break;
                }
            }
            if (!isEqual)
            {
                vectors[index] = polygon1[i];
            }
            index++;
        }
        index = 0;
        for (int i = 0; i < polygon2.Length; i++)
        {
            bool isEqual = false;
            for (int j = 0; j < indexPairs.Count; j++)
            {
                if (i == indexPairs[j].ind2)
                {
                    isEqual = true;
                    break;
                }
            }
            if (!isEqual)
            {
                vectors[index] = polygon2[i];
            }
            index++;
        }

        return vectors;
    }

    private static IndexPair GetIndexPair(int searthIndex, int inWhichPoligon, List<IndexPair> indexPairs)
    {
        // Returns the first pair whose ind1 (for inWhichPoligon 1) or ind2 (for any other value)
        // equals searthIndex, or (-1,-1) when none matches.
        IndexPair result = new IndexPair(-1, -1);
        if (inWhichPoligon == 1)
        {
            for (int i = 0; i < indexPairs.Count; i++)
            {
                if (indexPairs[i].ind1 == searthIndex)
                {
                    return indexPairs[i];
                }
            }
        }
        else
        {
            for (int i = 0; i < indexPairs.Count; i++)
            {
                if (indexPairs[i].ind2 == searthIndex)
                {
                    return indexPairs[i];
                }
            }
        }
        return result;
    }

    #endregion


    #region 计算边偏移
    /// <summary>
    /// 倒角两条直线
    /// </summary>
    private static bool Chamfer(PolygonEdge e1, PolygonEdge e2)
    {
        // Only sides pointing the same way count as parallel here. Otherwise both sides are
        // extended to full lines, which meet at their crossing cp.
        if (Vector2.Angle(e1.P2 - e1.P1, e2.P2 - e2.P1) == 0)
        {
            CommonUtils.SetLog("两直线平行,未倒角");
            return false;
        }
        Vector2 cp;
        cp = new Vector2();
        // A vertical side has no slope, so cp.x comes from the vertical side and y comes from the
        // other side's slope-intercept form. The general case solves k1x+b1 = k2x+b2.
        if (e1.P1.x == e1.P2.x)
        {
            cp.x = e1.P1.x;
            double k = (double)(e2.P2.y - e2.P1.y) / (double)(e2.P2.x - e2.P1.x);
            double b = e2.P1.y - k * e2.P1.x;
            double y = k * e1.P1.x + b;
            cp.y = (float)y;
        }
        else if (e2.P1.x == e2.P2.x)
        {
            cp.x = e2.P1.x;

            double k = (double)(e1.P2.y - e1.P1.y) / (double)(e1.P2.x - e1.P1.x);
            double b = e1.P1.y - k * e1.P1.x;
            double y = k * e2.P1.x + b;
            cp.y = (float)y;
        }
        else
        {
            double k1 = (double)(e1.P2.y - e1.P1.y) / (double)(e1.P2.x - e1.P1.x);
            double b1 = e1.P1.y - k1 * e1.P1.x;

            double k2 = (double)(e2.P2.y - e2.P1.y) / (double)(e2.P2.x - e2.P1.x);
            double b2 = e2.P1.y - k2 * e2.P1.x;

            double x = (b2 - b1) / (k1 - k2);
            double y = k1 * x + b1;
            cp.x = (float)x;
            cp.y = (float)y;
        }


        // Each side's endpoint nearer cp is moved onto cp, trimming or extending that side, and
        // the P1/P2 setters refresh Length. Example: (0,0)-(2,0) and (3,1)-(3,3) meet at (3,0), so
        // (2,0) and (3,1) both become (3,0).
        if (Vector2.Distance(e1.P1, cp) < Vector2.Distance(e1.P2, cp))
        {
            e1.P1 = cp;
        }
        else
        {
            e1.P2 = cp;
        }
        if (Vector2.Distance(e2.P1, cp) < Vector2.Distance(e2.P2, cp))
        {
            e2.P1 = cp;
        }
        else
        {
            e2.P2 = cp;
        }

        return true;
    }

    /// <summary>
    /// 计算边
    /// </summary>
    private void CalcEdges()
    {
        // Makes Count-1 sides from consecutive vertices, with no closing side from last to first;
        // fewer than two vertices give an empty list.
        edges = new List<PolygonEdge>();
        for (int i = 0; i < vectors.Count - 1; i++)
        {
            PolygonEdge edge = new PolygonEdge(vectors[i], vectors[i + 1], Vector2.Distance(vectors[i], vectors[i + 1]));
            edges.Add(edge);
        }
    }

    /// <summary>
    /// 多边形边
    /// </summary>
    public class PolygonEdge
    {
        /// <summary>
        /// Length is cached and kept in step with the ends by the P1/P2 setters.
        /// </summary>
        private Vector2 p1;
        private Vector2 p2;
        private float length;
        /// <summary>
        /// Set only by the second constructor (default 1) or by the property; the first constructor
        /// leaves it at 0.
        /// </summary>
        private int numOfLightCanAdd;

        public PolygonEdge(Vector2 _p1, Vector2 _p2)
        {
            p1 = _p1;
            p2 = _p2;
            length = Vector2.Distance(_p1, _p2);
        }

        /// <summary>
        /// Takes the length as given instead of measuring it; CalcEdges passes the measured
        /// distance.
        /// </summary>
        public PolygonEdge(Vector2 _p1, Vector2 _p2, float L, int n = 1)
        {
            p1 = _p1;
            p2 = _p2;
            length = L;
            numOfLightCanAdd = n;
        }

        public int NumOfLightCanAdd
        {
            get
            {
                return numOfLightCanAdd;
            }

            set
            {
                numOfLightCanAdd = value;
            }
        }

        public float Length
        {
            get
            {
                return length;
            }

        }

        /// <summary>
        /// Setting either end recomputes Length from both ends.
        /// </summary>
        public Vector2 P1
        {
            get
            {
                return p1;
            }

            set
            {
                p1 = value;
                length = Vector2.Distance(p1, p2);
            }
        }

        public Vector2 P2
        {
            get
            {
                return p2;
            }

            set
            {
                p2 = value;
                length = Vector2.Distance(p1, p2);
            }
        }

        /// <summary>
        /// Moves the edge in place and returns the same object: PolygonEdge is a class, so the left
        /// operand itself changes.
        /// </summary>
        public static PolygonEdge operator +(PolygonEdge edge, Vector2 offset)
        {
            edge.P1 = edge.P1 + offset;
            edge.P2 = edge.P2 + offset;
            return edge;
        }

        public static PolygonEdge operator -(PolygonEdge edge, Vector2 offset)
        {
            edge.P1 = edge.P1 - offset;
            edge.P2 = edge.P2 - offset;
            return edge;
        }

        /// <summary>
        /// Gives the perpendicular distance from thePoint to the infinite line through p1 and p2,
        /// not to the segment. Vertical and horizontal lines are answered directly, which also
        /// avoids dividing by zero in the slope and in -1/k1.
        /// </summary>
        public float DisPointToEdge(Vector2 thePoint)
        {
            float dis = 0;
            if (p1.x == p2.x)
            {
                dis = Mathf.Abs(thePoint.x - p1.x);
                return dis;
            }
            if (p1.y == p2.y)
            {
                dis = Mathf.Abs(thePoint.y - p1.y);
                return dis;
            }
            // Otherwise it intersects the line with the perpendicular through thePoint (slope
            // -1/k1) and measures to that foot. Line (0,0)-(2,2) with point (2,0): the foot is
            // (1,1) and the distance is 1.414.
            double k1 = (double)(p2.y - p1.y) / (double)(p2.x - p1.x);
            double b1 = p1.y - p1.x * k1;
            double k2 = (double)-(1 / k1);
            double b2 = thePoint.y - thePoint.x * k2;
            Vector2 cp;
            cp = new Vector2();
            cp.x = (float)((b1 - b2) / (k2 - k1));
            cp.y = (float)(k1 * cp.x + b1);
            dis = Vector2.Distance(cp, thePoint);
            return dis;
        }

        /// <summary>
        /// Static twin that takes both ends explicitly; PolygonOffset uses it with two vertex
        /// positions.
        /// </summary>
        public static float DisPointToEdge(Vector2 p1, Vector2 p2, Vector2 thePoint)
        {
            float dis = 0;
            if (p1.x == p2.x)
            {
                dis = Mathf.Abs(thePoint.x - p1.x);
                return dis;
            }
            if (p1.y == p2.y)
            {
                dis = Mathf.Abs(thePoint.y - p1.y);
                return dis;
            }
            double k1 = (double)(p2.y - p1.y) / (double)(p2.x - p1.x);
            double b1 = p1.y - p1.x * k1;
            double k2 = (double)-(1 / k1);
            double b2 = thePoint.y - thePoint.x * k2;
            Vector2 cp;
            cp = new Vector2();
            cp.x = (float)((b1 - b2) / (k2 - k1));
            cp.y = (float)(k1 * cp.x + b1);
            dis = Vector2.Distance(cp, thePoint);
            return dis;
        }
    }

    /// <summary>
    /// Holds the limits for one side of the offset outline. p1 and p2 index consecutive entries of
    /// the vertex and direction lists, and maxOffset and minOffset bound how far the side may move,
    /// with float.MaxValue and float.MinValue meaning no limit.
    /// </summary>
    private struct OffsetEdge
    {
        public int p1;
        public int p2;
        public float maxOffset;
        public float minOffset;

        public OffsetEdge(int p1, int p2, float maxOffset, float minOffset)
        {
            this.p1 = p1;
            this.p2 = p2;
            this.maxOffset = maxOffset;
            this.minOffset = minOffset;
        }
    };

    #endregion


    #region MergePolygon Function
    /// <summary>
    /// Index pair using in merge polygon point
    /// </summary>
    private struct IndexPair
    {
        /// <summary>
        /// ind1 indexes polygon1 and ind2 indexes polygon2 in MergePolygon's pairing.
        /// </summary>
        public int ind1;
        public int ind2;

        public IndexPair(int ind1, int ind2)
        {
            this.ind1 = ind1;
            this.ind2 = ind2;
        }
    };
    #endregion

    /// <summary>
    /// Finds the crossing of two lines, each given by a point and a direction. A direction with |x|
    /// under 1e-7 is treated as vertical, taking x from its own point. Parallel directions are not
    /// handled here; PolygonOffset calls it only after its cross check rules them out.
    /// </summary>
    private static Vector2 CalCross(Vector2 p1, Vector2 dir1, Vector2 p2, Vector2 dir2)
    {
        Vector2 cp = new Vector2(0, 0);
        if (Mathf.Abs(dir1.x) < 0.0000001f)
        {
            cp.x = p1.x;
            double k = (double)(dir2.y) / (double)(dir2.x);
            double b = (double)p2.y - k * p2.x;
            cp.y = (float)(k * p1.x + b);

            return cp;
        }
        if (Mathf.Abs(dir2.x) < 0.0000001f)
        {
            cp.x = p2.x;
            double k = (double)(dir1.y) / (double)(dir1.x);
            double b = (double)p1.y - k * p1.x;
            cp.y = (float)(k * p2.x + b);

            return cp;
        }
        // Example: (0,0) along (1,1) and (1,0) along (-1,1) give k1=1, b1=0, k2=-1, b2=1, so
        // x=(0-1)/(-1-1)=0.5 and y=0.5.
        double k1 = (double)(dir1.y) / (double)(dir1.x);
        double k2 = (double)(dir2.y) / (double)(dir2.x);

        double b1 = (double)p1.y - k1 * p1.x;
        double b2 = (double)p2.y - k2 * p2.x;
        cp.x = (float)((b1 - b2) / (k2 - k1));
        cp.y = (float)(k1 * cp.x + b1);

        return cp;
    }
}
