/*
 * Builds a planar graph of points and edges and extracts its closed faces. AddEdges splits each
 * new edge, and the edges it crosses, at their crossing points. Edges are stored in sortedVectors
 * as two opposite half-edges, grouped by start point and sorted by AngleToX. CalcWeges then links
 * each half-edge to its sorted neighbour, and CalcRegion walks those links to trace loops, filing
 * them by signed area into regions or outlineRegions. These three steps must run in that order,
 * since each reads the previous one's output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using AnalyticGeometry2D;
using static EnumList;
using RegionAlgorism;

public class AttachPoint
{
    public Point p;
    public bool flag;
    public EnumList.Axis Axis;
}

public class EdEdge : Edge
{
    public bool freezed;
    public bool flag;

    public Transform uiTrans;
    public Vector2 uiPos;

    /// <summary>
    /// dir and normal are computed once in the constructors and are not updated if p1 or p2 change
    /// later.
    /// </summary>
    public EdgeDir dir;
    public Vector2 normal;

    public EdEdge(Edge edge) : base(edge.p1, edge.p2)
    {
        freezed = false;
        flag = true;
        // Rotating the direction by -90 degrees about z maps (x, y) to (y, -x), so an edge from
        // (0,0) to (1,0) gets normal (0,-1) and dir Down.
        normal = Quaternion.Euler(0, 0, -90) * new Vector2(p2.x - p1.x, p2.y - p1.y);
        dir = CalcDir(normal);
    }

    public EdEdge(Point _p1, Point _p2, bool _freezed = false) : base(_p1, _p2)
    {
        freezed = _freezed;
        flag = true;
        normal = Quaternion.Euler(0, 0, -90) * new Vector2(p2.x - p1.x, p2.y - p1.y);
        dir = CalcDir(normal);
    }

    /// <summary>
    /// A zero normal from coincident endpoints is Tilted; a unit normal within 0.001 of an axis
    /// picks Up, Down, Right or Left, and anything else is Tilted.
    /// </summary>
    private EdgeDir CalcDir(Vector2 norm)
    {
        EdgeDir temp;
        if(norm == Vector2.zero)
        {
            temp = EdgeDir.Tilted;
        }
        else
        {
            if (Mathf.Abs(norm.normalized.x) < 0.001)
            {
                if (norm.normalized.y > 0) temp = EdgeDir.Up;
                else temp = EdgeDir.Down;
            }
            else
            {
                if (Mathf.Abs(norm.normalized.y) < 0.001)
                {
                    if (norm.normalized.x > 0) temp = EdgeDir.Right;
                    else temp = EdgeDir.Left;
                }
                else
                    temp = EdgeDir.Tilted;
            }
        }
        return temp;
    }
}

namespace RegionAlgorism
{
    public class Region
    {
        /// <summary>
        /// Raised by AddPoint, DelPoint, AddNonCrossingEdge and DelEdge after the dictionaries
        /// change; Clear and RefreshHashTable raise none.
        /// </summary>
        public Action<Edge> AddEdgeEvt;
        public Action<Edge> DelEdgeEvt;
        public Action<Point> AddPointEvt;
        public Action<Point> DelPointEvt;

        /// <summary>
        /// Each key maps to the stored instance with equal coordinates, so incoming duplicates are
        /// swapped for one shared Point object.
        /// </summary>
        public Dictionary<Point, Point> allPoints = new Dictionary<Point, Point>();
        public Dictionary<Edge, Edge> allEdges = new Dictionary<Edge, Edge>();

        /// <summary>
        /// For each start point, its outgoing half-edges keyed by AngleToX(true); an edge is
        /// entered once from each endpoint.
        /// </summary>
        protected Dictionary<Point, SortedDictionary<float, Edge>> sortedVectors = new Dictionary<Point, SortedDictionary<float, Edge>>();

        /// <summary>
        /// wedges[v][s] = w means that, around s, half-edge s-&gt;w sorts just before s-&gt;v, so a
        /// walk arriving at s from v leaves toward w.
        /// </summary>
        private Dictionary<Point, Dictionary<Point, Point>> wedges = new Dictionary<Point, Dictionary<Point, Point>>();

        /// <summary>
        /// Loops with positive signed area go to regions and negative ones to outlineRegions;
        /// CalcRegion rebuilds both.
        /// </summary>
        public List<List<Point>> regions = new List<List<Point>>();
        public List<List<Point>> outlineRegions = new List<List<Point>>();

        public Region() { }

        public virtual void Clear()
        {
            allPoints.Clear();
            allEdges.Clear();
            sortedVectors.Clear();
            wedges.Clear();
            regions.Clear();
            outlineRegions.Clear();
        }

        /// <summary>
        /// Returns true only when the number of regions changed. Edges already keyed in allEdges
        /// are skipped, and the given Edge objects have their endpoints replaced in place by stored
        /// instances.
        /// </summary>
        public virtual bool AddEdges(List<Edge> edges)   //向现有的系统中增加边  返回true  更改了系统结构， 返回false 没有该系统结构
        {
            int preCount = regions.Count;

            for (int i = 0; i < edges.Count; i++)
            {
                if (allEdges.ContainsKey(edges[i])) continue;

                if (allPoints.ContainsKey(edges[i].p1)) edges[i].p1 = allPoints[edges[i].p1];
                else AddPoint(edges[i].p1);


                if (allPoints.ContainsKey(edges[i].p2)) edges[i].p2 = allPoints[edges[i].p2];
                else AddPoint(edges[i].p2);

                List<Edge> crossEdges = new List<Edge>();
                // 检查非同原点边 的 交点 （1.点 可能与边的端点重合 ==》不属于这种情景  2. 点是新生成的点  这个点需要被当成端点添加到Dic中）
                // 如果获取到就分别计算 p到 p1 的距离   然后在添加列表中 存在记录这段子边  
                foreach (var item in allEdges)
                {
                    // Hits are only collected here; the graph changes after this foreach, which
                    // must not run while allEdges is being modified.
                    if (Edge.IsCross(edges[i], item.Value, true))
                    {
                        crossEdges.Add(item.Key);
                    }
                }

                if (crossEdges.Count == 0)
                {
                    AddEdge(edges[i].p1, edges[i].p2);
                    continue;
                }

                SortedDictionary<float, Point> tempPoints = new SortedDictionary<float, Point>();

                for (int j = 0; j < crossEdges.Count; j++)
                {

                    Point tempP = NewPoint(Edge.CrossPoint(edges[i], crossEdges[j]));
                    if (allPoints.ContainsKey(tempP)) tempP = allPoints[tempP];
                    else AddPoint(tempP);

                    // Crossings are keyed by distance from p1, so enumeration walks them along the
                    // new edge; two crossings at the same point share one key.
                    tempPoints[Point.Distance(edges[i].p1, tempP)] = tempP;

                    // A crossing at an end of the crossed edge leaves that edge whole; otherwise
                    // it is split into two edges through the crossing point.
                    if (tempP.Equals(crossEdges[j].p1) || tempP.Equals(crossEdges[j].p2)) continue;

                    DelEdge(crossEdges[j]);  //由于和交点形成了新边 所以将之前的就的edge删除了 
                    AddEdge(crossEdges[j].p1, tempP);
                    AddEdge(tempP, crossEdges[j].p2);
                }

                // Chains p1, the sorted crossings and p2 into sub-edges, skipping an end that a
                // crossing coincides with: (0,0)-(10,0) crossed at x=3 and x=7 becomes
                // (0,0)-(3,0), (3,0)-(7,0) and (7,0)-(10,0).
                SortedDictionary<float, Point>.Enumerator sorts = tempPoints.GetEnumerator();
                sorts.MoveNext();
                Point p = sorts.Current.Value;

                if (!p.Equals(edges[i].p1))
                {
                    AddEdge(edges[i].p1, p);
                }
                while (sorts.MoveNext())
                {
                    // 这里拿到的点 都是增加交点后的连在一起的点
                    AddEdge(p, sorts.Current.Value);
                    p = sorts.Current.Value;
                }
                if (!p.Equals(edges[i].p2))
                {
                    AddEdge(p, edges[i].p2);
                }
            }

            // sortedVectors was kept current edge by edge, so wedges and faces are recomputed once
            // after the whole batch.
            CalcWeges();
            CalcRegion();

            if (preCount != regions.Count) return true;
            else return false;
        }


        /// <summary>
        ///  重新刷新Edge和Point的映射表 防止json 序列化导致哈希排序混乱
        /// </summary>
        public virtual void RefreshHashTable()
        {
            // Re-adding every pair rebuilds the hash buckets from the keys' current hashes;
            // sortedVectors is rebuilt from the edges, while wedges and regions are left as they
            // were.
            allPoints = allPoints.ToDictionary(kv => kv.Key, kv => kv.Value);
            allEdges = allEdges.ToDictionary(kv => kv.Key, kv => kv.Value);

            sortedVectors.Clear();

            foreach (var item in allEdges)
            {
                AddVector(item.Value);
            }
        }

        protected virtual Point NewPoint(Point p) { return p; }
        /// <summary>
        /// Dictionary.Add throws on an existing key, so callers check allPoints first.
        /// </summary>
        protected virtual void AddPoint(Point p)
        {
            allPoints.Add(p, p);
            AddPointEvt?.Invoke(p);
        }
        public void DelPoint(Point p)
        {
            if (allPoints.Remove(p)) DelPointEvt?.Invoke(p);
        }

        protected virtual void AddEdge(Point p1, Point p2)
        {
            AddNonCrossingEdge(new Edge(p1, p2));
        }

        /// <summary>
        /// Removes both half-edges from sortedVectors before the edge itself; the event fires only
        /// when the edge was present.
        /// </summary>
        protected void DelEdge(Edge edge)
        {
            RemoveVector(edge);
            RemoveVector(new Edge(edge.p2, edge.p1));

            if (allEdges.Remove(edge)) DelEdgeEvt?.Invoke(edge);
        }

        protected void AddNonCrossingEdge(Edge edge)
        {
            if (allEdges.ContainsKey(edge)) return;

            allEdges.Add(edge, edge);
            AddVector(edge);

            AddEdgeEvt?.Invoke(edge);
        }

        /// <summary>
        /// Finds the half-edge by its angle at p1 and removes the start point's entry once it has
        /// no half-edges left.
        /// </summary>
        private void RemoveVector(Edge edge)
        {
            float angle = edge.AngleToX(true);

            if (sortedVectors.ContainsKey(edge.p1))
            {
                if (sortedVectors[edge.p1].ContainsKey(angle))
                {
                    if (sortedVectors[edge.p1].Remove(angle))
                        if (sortedVectors[edge.p1].Count == 0)
                            sortedVectors.Remove(edge.p1);
                }
            }
        }

        public void CalcWithEdges()
        {
            // With fewer than three edges all derived data is cleared; otherwise sortedVectors,
            // wedges and regions are rebuilt from allEdges.
            if (allEdges.Count < 3)
            {
                //计算允许最小边个数不得小于3  
                sortedVectors.Clear();
                wedges.Clear();
                regions.Clear();
                outlineRegions.Clear();
                return;
            }
            sortedVectors.Clear();

            foreach (var item in allEdges)
            {
                AddVector(item.Value);
            }

            CalcWeges();
            CalcRegion();
        }

        /// <summary>
        /// Stores the edge from p1 and a reversed copy from p2; a second half-edge with the same
        /// start and angle is logged as an error and not stored.
        /// </summary>
        protected void AddVector(Edge edge)
        {
            //全部相同起点的Edge 按照 弧度 存储
            float angle = edge.AngleToX(true);
            if (sortedVectors.ContainsKey(edge.p1))
            {
                if (sortedVectors[edge.p1].ContainsKey(angle))
                {
                    Debug.LogError("错误，输入边集合存在起点相同且方向向量一致的边(重叠边)");
                }
                else
                {
                    sortedVectors[edge.p1].Add(angle, edge);
                }
            }
            else
                sortedVectors.Add(edge.p1, new SortedDictionary<float, Edge>() { { angle, edge } });

            Edge newEdge = new Edge(edge.p2, edge.p1);
            float rang = newEdge.AngleToX(true);
            if (sortedVectors.ContainsKey(newEdge.p1))
            {
                if (sortedVectors[newEdge.p1].ContainsKey(rang))
                {
                    Debug.LogError("错误，输入边集合存在起点相同且方向向量一致的边(重叠边)");
                }
                else
                {
                    sortedVectors[newEdge.p1].Add(rang, newEdge);
                }
            }
            else
                sortedVectors.Add(newEdge.p1, new SortedDictionary<float, Edge>() { { rang, newEdge } });
        }

        protected void CalcWeges()
        {
            wedges.Clear();
            //对以每个点为起点的边进行遍历  对所有的 边 在对应的点 划分区域 
            foreach (var item in sortedVectors)
            {
                for (int i = 0; i < item.Value.Count; i++)
                {
                    // The modulo wraps the last half-edge around to the first, e.g. half-edges
                    // from s to A, B, C in key order give wedges[B][s] = A, wedges[C][s] = B and
                    // wedges[A][s] = C; a point with one half-edge pairs it with itself, so walks
                    // turn back at dead ends.
                    int ii = (i + 1) % item.Value.Count;

                    KeyValuePair<float, Edge> p1 = item.Value.ElementAt(i);
                    KeyValuePair<float, Edge> p2 = item.Value.ElementAt(ii);


                    if (wedges.ContainsKey(p2.Value.p2))
                        wedges[p2.Value.p2].Add(p1.Value.p1, p1.Value.p2);
                    else
                        wedges.Add(p2.Value.p2, new Dictionary<Point, Point>() { { p1.Value.p1, p1.Value.p2 } });
                }
            }
        }

        protected void CalcRegion()
        {
            regions.Clear();
            outlineRegions.Clear();

            if (wedges.Count < 2) return;

            while (wedges.Count > 0)
            {
                List<Point> regionPoints = new List<Point>();

                // Each face starts from any remaining wedge v, s, w and consumes it; every wedge
                // is used at most once, which lets the outer loop end.
                var first = wedges.First();
                regionPoints.Add(first.Key);
                regionPoints.Add(first.Value.First().Key);
                regionPoints.Add(first.Value.First().Value);
                first.Value.Remove(first.Value.First().Key);
                if (first.Value.Count == 0) wedges.Remove(first.Key);

                while (true)
                {
                    // Follows wedges[second-to-last][last] to the next point and consumes that
                    // entry; a missing entry abandons the walk without recording a loop.
                    Point p = regionPoints[regionPoints.Count - 2];

                    if (wedges.ContainsKey(p))
                    {
                        if (wedges[p].ContainsKey(regionPoints[regionPoints.Count - 1]))
                        {
                            // The loop closes when the next point would be the start; an area
                            // within 0.00005 of zero is discarded.
                            if (wedges[p][regionPoints[regionPoints.Count - 1]].Equals(regionPoints[0]))//如果该点最终返回起始点  那么这就是一个图形   
                            {
                                double area = CalArea(regionPoints);
                                if (area > 0.00005)
                                {
                                    regions.Add(regionPoints);
                                }
                                else if (area < -0.00005)  //所有 负数的面积记录为  围合范围  正数的面积记录为 区域
                                {
                                    outlineRegions.Add(regionPoints);
                                }


                                wedges[p].Remove(regionPoints[regionPoints.Count - 1]);
                                if (wedges[p].Count == 0) wedges.Remove(p);
                                break;
                            }

                            regionPoints.Add(wedges[p][regionPoints[regionPoints.Count - 1]]);
                            wedges[p].Remove(regionPoints[regionPoints.Count - 2]);
                            if (wedges[p].Count == 0) wedges.Remove(p);
                        }
                        else break;
                    }
                    else break;
                }
            }
        }

        /// <summary>
        /// Shoelace formula in double precision, positive for counterclockwise order: the square
        /// (0,0),(1,0),(1,1),(0,1) sums 0+1+1+0 = 2, giving area 1; fewer than three points give 0.
        /// </summary>
        private double CalArea(List<Point> points)
        {
            double area = 0;
            if (points.Count < 3)
                return 0;

            for (int i = 0; i < points.Count; i++)
            {
                int j = (i + 1) % points.Count;
                //  xi * yj
                area += points[i].x * points[j].y;
                // -yi*xj  
                area -= points[i].y * points[j].x;
            }
            return area * 0.5;
        }
    }
}
