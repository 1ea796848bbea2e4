/*
 * Runs interactive wall drawing on the floor plane on top of the planar edge/region graph
 * inherited from RegionAlgorism.Region. SetActive(true) hooks the shared instance's Update into
 * SystemEvt.updateEvt and its GL drawing into Alchemy.UFrame. Each frame the floor is raycast and
 * snapped through Attach to give the pending end point. A left click commits the segment through
 * AddEdges, which splits snapped and crossed edges and rebuilds regions. CalcHouse then groups
 * regions under their outlines and builds ruler vertices. The base-class point and edge callbacks
 * wired in the constructor create and destroy the matching GameObjects and keep each point's
 * linkedEdges in step.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using AnalyticGeometry2D;
using script.common;
using static EnumList;

///<summary>
///画墙
///</summary>
public class DrawHouseUnit : RegionAlgorism.Region
{
    #region public
    /// <summary>
    /// Only SetActive changes this, and SetActive acts only on a real off→on or on→off change, so
    /// repeated calls with the same value do nothing.
    /// </summary>
    public static bool Active { get; private set; } = false;

    /// <summary>
    /// 是否在画墙
    /// </summary>
    public static NDrawType drawType = NDrawType.None;
    /// <summary>
    /// Shared instance created when the type initialises, so its constructor (DHConfig.Initial and
    /// the grid build) runs then; SetActive subscribes this instance's Update, DrawHight and
    /// DrawGLLine.
    /// </summary>
    public static DrawHouseUnit unique = new DrawHouseUnit();
    /// <summary>
    /// Scene containers built lazily: draft2D holds every point and wall object made by
    /// CreatePoint/CreateWall, and house3D is created in SetActive and kept inactive.
    /// </summary>
    public static Transform draft2D = null;
    public static Transform house3D = null;
    public static Transform houseFL = null;
    /// <summary>
    /// 输入框物体
    /// </summary>
    public static GameObject inputRect = GameObject.Instantiate<GameObject>(Resources.Load<GameObject>("WallLine2D/InputField"));
    /// <summary>
    /// 输入框
    /// </summary>
    public static InputField input = null;
    #endregion
    #region private
    /// <summary>
    /// 网格顶点
    /// </summary>
    private Vector3[] gridPoint;
    /// <summary>
    /// 标尺顶点
    /// </summary>
    private Vector3[] sizeLinePoint;
    /// <summary>
    /// 已绘制的点信息,
    /// </summary>
    private Dictionary<DHPoint, GameObject> points = new Dictionary<DHPoint, GameObject>();
    /// <summary>
    /// 已绘制的点信息及其墙体实例对象
    /// </summary>
    private Dictionary<Edge, GameObject> walls = new Dictionary<Edge, GameObject>();
    /// <summary>
    /// 已绘制的房间信息,
    /// </summary>
    public readonly Dictionary<List<DHEdge>, List<List<DHEdge>>> houseData = new Dictionary<List<DHEdge>, List<List<DHEdge>>>();
    /// <summary>
    /// 起始点
    /// </summary>
    private DHPoint fstHitPoint;
    /// <summary>
    /// 当前点
    /// </summary>
    private DHPoint secHitPoint;
    /// <summary>
    /// 点击次数
    /// </summary>
    private static EnumList.ClickTimes clickTimes = EnumList.ClickTimes.zero;
    #endregion
    #region attach
    /// <summary>
    /// axiskValue is the distance for snapping to an edge or an axis. pointValue = 0.1 × 1.41421356
    /// ≈ 0.1414 is the distance for snapping to an existing point, the diagonal of a 0.1 × 0.1
    /// square.
    /// </summary>
    public static readonly float axiskValue = 0.1f;
    public static readonly float pointValue = axiskValue * 1.41421356f;
    /// <summary>
    /// axisAttach is flipped by F3 in EveryFrame and makes AxisAttach return null when false;
    /// edgeAttach turns the edge-foot step of Attach on or off.
    /// </summary>
    public static bool axisAttach = true;
    public static bool edgeAttach = true;
    /// <summary>
    /// 当前吸附结果
    /// </summary>
    public AttachPoint attachPoint = null;
    #endregion

    /// <summary>
    /// Builds the background grid once: each loop step adds two vertex pairs, so DrawGrid can send
    /// them straight to GL lines.
    /// </summary>
    public DrawHouseUnit()
    {
        DHConfig.Initial();
        List<Vector3> gridPoint_list = new List<Vector3>();
        float gridSize = 60f;
        // The cast applies to gridSize alone: 60 * 4 + 1 = 241 steps, giving 964 vertices, or 482
        // line segments.
        int lineNum = (int)gridSize * 4 + 1;
        for (int i = 0; i < lineNum; i++)
        {
            // Steps by 0.5 from -60 (i = 0) through 0 (i = 120) to 60 (i = 240). Each step adds
            // one line along z at x = magnitude and one line along x at z = magnitude, both at y =
            // -0.1, just under the floor.
            float magnitude = (float)i * 0.5f - gridSize;
            gridPoint_list.Add(new Vector3(magnitude, -0.1f, gridSize));
            gridPoint_list.Add(new Vector3(magnitude, -0.1f, -gridSize));
            gridPoint_list.Add(new Vector3(gridSize, -0.1f, magnitude));
            gridPoint_list.Add(new Vector3(-gridSize, -0.1f, magnitude));
        }
        gridPoint = gridPoint_list.ToArray();
        // The base class raises these callbacks whenever it adds or removes a graph point or edge,
        // so scene objects and the points/walls dictionaries follow the graph.
        AddPointEvt = AddPointHdl;
        DelPointEvt = DelPointHdl;
        AddEdgeEvt = AddEdgeHdl;
        DelEdgeEvt = DelEdgeHdl;
    }
    /// <summary>
    /// 开启/关闭画墙
    /// </summary>
    public static void SetActive(bool b)
    {
        // Turning on sets Free mode, cursor and room UI. It also reattaches the input field to the
        // canvas, recreating it if CancelDraw destroyed it.
        if (!Active && b)
        {
            Active = b;
            drawType = NDrawType.Free;
            HouseMng.SetRoomUIActive(true);
            MouseController.SetMouseCursor(CoordinateTrans.cursor[1], MouseStyle.Draw);
            if (null == inputRect)
            {
                inputRect = GameObject.Instantiate(Resources.Load<GameObject>("WallLine2D/InputField"));
            }
            inputRect.transform.SetParent(CommonUtils.SetCanvas());
            inputRect.transform.localScale = Vector3.one;
            inputRect.name = "input_rect";
            input = inputRect.GetComponent<InputField>();

            if (null == house3D)
            {
                house3D = new GameObject("House3D").transform;
            }
            house3D.SetParent(HouseMng.Root());
            house3D.gameObject.SetActive(false);
            clickTimes = ClickTimes.zero;
            // Update and DrawGLLine are added with +=, while AttachHltEvt is assigned and so
            // replaces any handler already there.
            SystemEvt.updateEvt += unique.Update;
            Alchemy.UFrame.AttachHltEvt = unique.DrawHight;
            Alchemy.UFrame.DrawHouseLineEvt += unique.DrawGLLine;
        }
        else if (Active && !b)
        {
            // Unsubscribes first so no frame or draw callback runs against the state that
            // CancelDraw is about to reset.
            Active = b;
            drawType = NDrawType.None;
            SystemEvt.updateEvt -= unique.Update;
            Alchemy.UFrame.AttachHltEvt = null;
            Alchemy.UFrame.DrawHouseLineEvt -= unique.DrawGLLine;
            unique.CancelDraw();
        }
    }
    /// <summary>
    /// Per-frame driver. It does nothing while drawType is None, which CancelDraw also sets.
    /// </summary>
    private void Update()
    {
        if (NDrawType.None == drawType)
        {
            return;
        }

        #region 鼠标触发显示设计
        // 左键被按下,鼠标是否点击了UI，若点击了就不进行画线操作
        if (Input.GetMouseButtonDown(0))
        {
            // Clicks over UI elements are ignored, so pressing a button never places a wall point.
            if (!EventSystem.current.IsPointerOverGameObject())
            {
                _LeftMouseButtonDown();
            }
        }

        // 右键被松开
        if (Input.GetMouseButtonUp(1))
        {
            if (!EventSystem.current.IsPointerOverGameObject())
            {
                _RightMouseButtonUp();
            }
        }
        #endregion

        // EveryFrame runs after the click handlers, so a click commits the secHitPoint computed on
        // the previous frame, which is the snapped point the preview was showing.
        EveryFrame();
    }
    /// <summary>
    /// The floor raycast here uses LyMgr.L_FloorLayer, while EveryFrame looks the layer up by name.
    /// Only Free mode reacts to clicks.
    /// </summary>
    private void _LeftMouseButtonDown()
    {
        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out RaycastHit hitInfo, float.PositiveInfinity, 1 << LyMgr.L_FloorLayer))
        {
            switch (drawType)
            {
                case NDrawType.Free://自由绘制
                    switch (clickTimes)
                    {
                        // First click: stores the snapped start point, or the raw hit point if
                        // nothing snapped, and moves to the chaining state.
                        case ClickTimes.zero:
                            clickTimes = ClickTimes.once;
                            AttachPoint at = Attach(new DHPoint(hitInfo.point.x, hitInfo.point.z), axiskValue, pointValue, fstHitPoint);
                            if (at == null)
                            {
                                fstHitPoint = new DHPoint(hitInfo.point.x, hitInfo.point.z);
                            }
                            else
                            {
                                fstHitPoint = at.p as DHPoint;
                            }
                            break;
                        // Later clicks commit start→current as one wall. The end then becomes the
                        // next start and clickTimes stays once, so walls chain as a polyline until
                        // a right click.
                        case ClickTimes.once:
                            if (fstHitPoint != null && secHitPoint != null && fstHitPoint != secHitPoint)
                            {
                                AddEdges(new List<Edge>() { (Edge)new DHEdge(fstHitPoint, secHitPoint, DHConfig.wallWidth, this) });
                                // Must follow AddEdges so houseData and the rulers reflect the
                                // regions that were just rebuilt.
                                CalcHouse();
                                fstHitPoint = secHitPoint;

                            }
                            break;
                        default:
                            break;
                    }

                    break;

                default:
                    break;
            }
        }
        else
        {

        }
    }
    /// <summary>
    /// 增加边【多】
    /// </summary>
    /// <returns>是否增加了区域</returns>
    public override bool AddEdges(List<Edge> edges)
    {
        // Region count before the change; the return value reports whether it differs afterwards.
        int cnt = regions.Count;
        // Edges already in the graph are skipped. Endpoints are swapped for the stored instances
        // so that shared corners are one object in the graph.
        for (int i = 0; i < edges.Count; i++)//除去相同的边
        {
            if (allEdges.ContainsKey(edges[i]))
            {
                continue;
            }
            if (allPoints.ContainsKey(edges[i].p1))
            {
                edges[i].p1 = allPoints[edges[i].p1];
            }
            else
            {
                AddPoint(edges[i].p1);
            }
            if (allPoints.ContainsKey(edges[i].p2))
            {
                edges[i].p2 = allPoints[edges[i].p2];
            }
            else
            {
                AddPoint(edges[i].p2);
            }
            // Attach sets attachEdge when the point was snapped onto an edge's interior. That edge
            // is replaced by two halves meeting at the point: edge (0,0)-(4,0) with p1 at (2,0)
            // becomes (0,0)-(2,0) and (2,0)-(4,0).
            if ((edges[i].p1 as DHPoint).attachEdge != null)//若点绑定了边，则将边分割
            {
                DelEdge((edges[i].p1 as DHPoint).attachEdge);
                AddEdge((edges[i].p1 as DHPoint).attachEdge.p1, edges[i].p1 as DHPoint);
                AddEdge(edges[i].p1 as DHPoint, (edges[i].p1 as DHPoint).attachEdge.p2);
                // If the other endpoint is an end of the split edge, the new edge equals one of
                // the halves just added. attachEdge is cleared, regions are recomputed and the
                // method returns at once, without handling further entries in the list.
                if ((edges[i].p1 as DHPoint).attachEdge.p1 == (DHPoint)(edges[i].p2) || (edges[i].p1 as DHPoint).attachEdge.p2 == (DHPoint)(edges[i].p2))
                {
                    (edges[i].p1 as DHPoint).attachEdge = null;
                    CalcWeges();
                    CalcRegion();
                    return cnt != regions.Count;
                }
                (edges[i].p1 as DHPoint).attachEdge = null;
            }
            // Same split for p2, with the matching early return when p1 lies at an end of the edge
            // p2 was snapped onto.
            if ((edges[i].p2 as DHPoint).attachEdge != null)
            {
                DelEdge((edges[i].p2 as DHPoint).attachEdge);
                AddEdge((edges[i].p2 as DHPoint).attachEdge.p1, edges[i].p2 as DHPoint);
                AddEdge(edges[i].p2 as DHPoint, (edges[i].p2 as DHPoint).attachEdge.p2);
                if ((edges[i].p2 as DHPoint).attachEdge.p1 == (DHPoint)(edges[i].p1) || (edges[i].p2 as DHPoint).attachEdge.p2 == (DHPoint)(edges[i].p1))
                {
                    (edges[i].p2 as DHPoint).attachEdge = null;
                    CalcWeges();
                    CalcRegion();
                    return cnt != regions.Count;
                }
                (edges[i].p2 as DHPoint).attachEdge = null;
            }
            // Collects every stored edge the new edge crosses, so both sides can be split at the
            // shared points.
            List<Edge> collision = new List<Edge>();
            foreach (var item in allEdges)
            {
                if (Edge.IsCross(edges[i], item.Value, true))
                {
                    collision.Add(item.Key);
                }
            }
            if (collision.Count == 0)
            {
                AddEdge(edges[i].p1, edges[i].p2);
            }
            else
            {
                // Keys are distances from p1, so the crossings come out ordered along the new
                // edge. For (0,0)-(10,0) crossed at x = 7 and x = 3, the pieces are p1-(3,0),
                // (3,0)-(7,0) and (7,0)-p2. Equal distances collapse into one entry.
                SortedDictionary<float, Point> sd = new SortedDictionary<float, Point>();
                for (int j = 0; j < collision.Count; j++)
                {
                    Point p = NewPoint(Edge.CrossPoint(edges[i], collision[j]));
                    if (allPoints.ContainsKey(p))
                    {
                        p = allPoints[p];
                    }
                    else
                    {
                        AddPoint(p);
                    }
                    sd[Point.Distance(edges[i].p1, p)] = p;
                    // A crossing at an existing edge's endpoint leaves that edge whole; only
                    // interior crossings split it.
                    if (p.Equals(collision[j].p1) || p.Equals(collision[j].p2))
                    {
                        continue;
                    }
                    DelEdge(collision[j]);
                    AddEdge(collision[j].p1, p);
                    AddEdge(p, collision[j].p2);
                }
                var k = sd.GetEnumerator(); k.MoveNext();

                Point last = k.Current.Value;
                // Skips a zero-length first or last piece when a crossing coincides with p1 or p2.
                if (!last.Equals(edges[i].p1))
                {
                    AddEdge(edges[i].p1, last);
                }
                while (k.MoveNext())
                {
                    AddEdge(last, (k.Current.Value));
                    last = k.Current.Value;
                }
                if (!last.Equals(edges[i].p2))
                {
                    AddEdge(last, edges[i].p2);
                }
            }
        }

        // Rebuilds wedges and regions from the edge graph once all edges are in.
        CalcWeges();
        CalcRegion();
        return cnt != regions.Count;
    }
    /// <summary>
    /// The first right click drops the current chain but stays in drawing mode. A right click with
    /// no chain in progress turns drawing off.
    /// </summary>
    private void _RightMouseButtonUp()
    {
        if (clickTimes == ClickTimes.once)
        {
            clickTimes = ClickTimes.zero;
            fstHitPoint = null;
            secHitPoint = null;
            attachPoint = null;
        }
        else
        {
            SetActive(false);
        }
    }
    /// <summary>
    /// 每帧确定绘制状态
    /// </summary>
    private void EveryFrame()
    {
        if (Input.GetKeyDown(KeyCode.F3))
        {
            axisAttach = !axisAttach;
        }
        // Updates attachPoint (read by DrawHight) and secHitPoint (the preview end), using
        // fstHitPoint as the axis-snap reference.
        if ((drawType == NDrawType.Free || drawType == NDrawType.Rect))
        {
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out RaycastHit hitInfo, float.PositiveInfinity, 1 << LayerMask.NameToLayer("FloorLayer")))
            {
                attachPoint = Attach(new DHPoint(hitInfo.point.x, hitInfo.point.z), axiskValue, pointValue, fstHitPoint);
                if (attachPoint == null)
                {
                    secHitPoint = new DHPoint(hitInfo.point.x, hitInfo.point.z);
                }
                else
                {
                    secHitPoint = attachPoint.p as DHPoint;
                }
            }

        }
    }
    /// <summary>
    /// 取消画墙
    /// </summary>
    private void CancelDraw()
    {
        // Resets the click state and destroys the static input field, which SetActive recreates on
        // the next activation, then restores the cursor.
        drawType = NDrawType.None;
        clickTimes = ClickTimes.zero;

        fstHitPoint = null;
        secHitPoint = null;
        attachPoint = null;
        if (inputRect)
        {
            GameObject.Destroy(inputRect);
            inputRect = null;
        }
        MouseController.SetMouseCursor(null, MouseStyle.None);
        MouseController.FinishOperate();
    }
    public override void Clear()
    {
        // Unity's overloaded null check treats a destroyed Transform as null, so CreatePoint,
        // CreateWall and SetActive build new containers after these are destroyed.
        base.Clear();
        sizeLinePoint = null;
        if (draft2D)
        {
            GameObject.Destroy(draft2D.gameObject);
        }
        if (house3D)
        {
            GameObject.Destroy(house3D.gameObject);
        }
        points.Clear();
        walls.Clear();
        houseData.Clear();
    }
    /// <summary>
    /// Every edge the base class creates becomes a DHEdge with the configured wall width and this
    /// instance as its owner.
    /// </summary>
    protected override void AddEdge(Point p1, Point p2)
    {
        AddNonCrossingEdge(new DHEdge(p1 as DHPoint, p2 as DHPoint, DHConfig.wallWidth, this));
    }
    /// <summary>
    /// 刷新数组
    /// </summary>
    public override void RefreshHashTable()
    {
        // Rebuilds each dictionary from its own pairs, so every key is stored again under its
        // current hash code. The sorted vector list is then rebuilt from all edges.
        allPoints = allPoints.ToDictionary(kv => kv.Key, kv => kv.Value);
        allEdges = allEdges.ToDictionary(kv => kv.Key, kv => kv.Value);
        walls = walls.ToDictionary(kv => kv.Key, kv => kv.Value);
        points = points.ToDictionary(kv => kv.Key, kv => kv.Value);

        sortedVectors.Clear();
        foreach (var item in allEdges)
        {
            AddVector(item.Value);
        }
    }
    /// <summary>
    /// 删除墙
    /// </summary>
    public void DelWall(DHEdge e)
    {
        // DelEdgeHdl has already removed e from its endpoints' linkedEdges, so a count of zero
        // means the endpoint is now isolated and is removed; otherwise only its colour is
        // rechecked.
        DelEdge(e);
        if ((e.p1 as DHPoint).linkedEdges.Count == 0)
        {
            DelPoint(e.p1);
        }
        else
        {
            (e.p1 as DHPoint).pInfo.CheckColor();
        }
        if ((e.p2 as DHPoint).linkedEdges.Count == 0)
        {
            DelPoint(e.p2);
        }
        else
        {
            (e.p2 as DHPoint).pInfo.CheckColor();
        }
        ReCalcRegion();
        CalcHouse();
    }
    /// <summary>
    /// Recomputes wedges before regions, the same order AddEdges uses.
    /// </summary>
    public void ReCalcRegion()
    {
        CalcWeges();
        CalcRegion();
    }
    /// <summary>
    /// 计算房间
    /// </summary>
    public void CalcHouse()
    {
        // Keys are the wall-offset outline polygons, and values are the wall-offset rooms inside
        // them. With a single outline, every region goes under it without a containment test;
        // otherwise a region goes under each outline that contains it.
        houseData.Clear();
        for (int i = 0; i < outlineRegions.Count; i++)
        {
            houseData.Add(Polygon.T_WallOffset(outlineRegions[i], allEdges), new List<List<DHEdge>>());
        }
        if (houseData.Count == 1)
        {
            var enu = houseData.GetEnumerator();
            enu.MoveNext();
            for (int i = 0; i < regions.Count; i++)
            {
                enu.Current.Value.Add(Polygon.T_WallOffset(regions[i], allEdges));
            }
        }
        else {
            for (int i = 0; i < regions.Count; i++)
            {
                var deva = Polygon.T_WallOffset(regions[i], allEdges);
                var enu = houseData.GetEnumerator();
                while (enu.MoveNext())
                {
                    if (Polygon.Contains(enu.Current.Key, deva))
                    {
                        enu.Current.Value.Add(deva);
                    }
                }
            }
        }


        // Called once houseData is complete, before the ruler geometry is rebuilt.
        HouseMng.RefreshHouses();

        // Ruler vertices in pairs for GL lines. The 2D y coordinate maps to world z throughout.
        List<Vector3> dict_sizeLine_temp = new List<Vector3>();

        for (int j = 0; j < outlineRegions.Count; j++)
        {
            List<Edge> edgesInOutLine = new List<Edge>();
            //求轮廓包围盒
            float maxX = outlineRegions[j][0].x;
            float minX = outlineRegions[j][0].x;
            float maxY = outlineRegions[j][0].y;
            float minY = outlineRegions[j][0].y;
            // Takes the outline's bounding box and closes the outline into edges, wrapping the
            // last vertex to the first: with 4 vertices, i = 3 gives edge 3→0.
            for (int i = 0; i < outlineRegions[j].Count; i++)
            {
                maxX = Mathf.Max(maxX, outlineRegions[j][i].x);
                minX = Mathf.Min(minX, outlineRegions[j][i].x);
                maxY = Mathf.Max(maxY, outlineRegions[j][i].y);
                minY = Mathf.Min(minY, outlineRegions[j][i].y);
                edgesInOutLine.Add(new Edge(outlineRegions[j][i], outlineRegions[j][(i + 1) % outlineRegions[j].Count]));
            }
            // slOffset pushes the overall ruler lines outside the bounding box.
            float maxX_ = maxX + DHConfig.slOffset;
            float minX_ = minX - DHConfig.slOffset;
            float maxY_ = maxY + DHConfig.slOffset;
            float minY_ = minY - DHConfig.slOffset;
            //整体长宽高
            Vector3 point = new Vector3(minX_, -0.1f, minY);
            Vector3 point1 = new Vector3(minX_, -0.1f, maxY);
            // Each overall ruler adds a main line plus two tick marks of half-length slct1 across
            // its ends; this one runs along z at the left, from minY to maxY.
            dict_sizeLine_temp.Add(point);
            dict_sizeLine_temp.Add(point1);
            dict_sizeLine_temp.Add(new Vector3(minX_ - DHConfig.slct1, -0.1f, minY));
            dict_sizeLine_temp.Add(new Vector3(minX_ + DHConfig.slct1, -0.1f, minY));
            dict_sizeLine_temp.Add(new Vector3(minX_ - DHConfig.slct1, -0.1f, maxY));
            dict_sizeLine_temp.Add(new Vector3(minX_ + DHConfig.slct1, -0.1f, maxY));
            HouseMng.CreateSizeLineUI(point, point1);

            // Right-hand overall ruler at maxX_, spanning the same z range.
            Vector3 _point = new Vector3(maxX_, -0.1f, minY);
            Vector3 _point1 = new Vector3(maxX_, -0.1f, maxY);
            dict_sizeLine_temp.Add(_point);
            dict_sizeLine_temp.Add(_point1);
            dict_sizeLine_temp.Add(new Vector3(maxX_ - DHConfig.slct1, -0.1f, minY));
            dict_sizeLine_temp.Add(new Vector3(maxX_ + DHConfig.slct1, -0.1f, minY));
            dict_sizeLine_temp.Add(new Vector3(maxX_ - DHConfig.slct1, -0.1f, maxY));
            dict_sizeLine_temp.Add(new Vector3(maxX_ + DHConfig.slct1, -0.1f, maxY));
            HouseMng.CreateSizeLineUI(_point, _point1);

            // Bottom overall ruler along x at minY_, spanning minX to maxX.
            Vector3 __point = new Vector3(maxX, -0.1f, minY_);
            Vector3 __point1 = new Vector3(minX, -0.1f, minY_);
            dict_sizeLine_temp.Add(__point);
            dict_sizeLine_temp.Add(__point1);
            dict_sizeLine_temp.Add(new Vector3(maxX, -0.1f, minY_ - DHConfig.slct1));
            dict_sizeLine_temp.Add(new Vector3(maxX, -0.1f, minY_ + DHConfig.slct1));
            dict_sizeLine_temp.Add(new Vector3(minX, -0.1f, minY_ - DHConfig.slct1));
            dict_sizeLine_temp.Add(new Vector3(minX, -0.1f, minY_ + DHConfig.slct1));
            HouseMng.CreateSizeLineUI(__point, __point1);

            // Top overall ruler along x at maxY_.
            Vector3 ___point = new Vector3(maxX, -0.1f, maxY_);
            Vector3 ___point1 = new Vector3(minX, -0.1f, maxY_);
            dict_sizeLine_temp.Add(___point);
            dict_sizeLine_temp.Add(___point1);
            dict_sizeLine_temp.Add(new Vector3(maxX, -0.1f, maxY_ - DHConfig.slct1));
            dict_sizeLine_temp.Add(new Vector3(maxX, -0.1f, maxY_ + DHConfig.slct1));
            dict_sizeLine_temp.Add(new Vector3(minX, -0.1f, maxY_ - DHConfig.slct1));
            dict_sizeLine_temp.Add(new Vector3(minX, -0.1f, maxY_ + DHConfig.slct1));
            HouseMng.CreateSizeLineUI(___point, ___point1);

            //局部长度
            for (int i = 0; i < edgesInOutLine.Count; i++)
            {
                // Per-edge rulers only for axis-aligned outline edges, tested by exact float
                // equality; any other edge gets none. A vertical edge with decreasing y is
                // measured inside the right ruler, otherwise inside the left one.
                if (edgesInOutLine[i].p1.x == edgesInOutLine[i].p2.x)
                {
                    if (edgesInOutLine[i].p1.y > edgesInOutLine[i].p2.y)
                    {
                        // Ends are inset by half the wall width: with wallWidth 0.2, an edge from
                        // y = 5 to y = 0 gives a ruler from z = 4.9 to z = 0.1.
                        Vector3 point2 = new Vector3(maxX_ - DHConfig.InnerOutsideDis, -0.1f, edgesInOutLine[i].p1.y - (DHConfig.wallWidth / 2));
                        Vector3 point3 = new Vector3(maxX_ - DHConfig.InnerOutsideDis, -0.1f, edgesInOutLine[i].p2.y + (DHConfig.wallWidth / 2));

                        dict_sizeLine_temp.Add(point2);
                        dict_sizeLine_temp.Add(point3);
                        HouseMng.CreateSizeLineUI(point2, point3);
                        dict_sizeLine_temp.Add(new Vector3(maxX_ - DHConfig.InnerOutsideDis - DHConfig.slct2, -0.1f, edgesInOutLine[i].p1.y - (DHConfig.wallWidth / 2)));
                        dict_sizeLine_temp.Add(new Vector3(maxX_ - DHConfig.InnerOutsideDis + DHConfig.slct2, -0.1f, edgesInOutLine[i].p1.y - (DHConfig.wallWidth / 2)));
                        dict_sizeLine_temp.Add(new Vector3(maxX_ - DHConfig.InnerOutsideDis - DHConfig.slct2, -0.1f, edgesInOutLine[i].p2.y + (DHConfig.wallWidth / 2)));
                        dict_sizeLine_temp.Add(new Vector3(maxX_ - DHConfig.InnerOutsideDis + DHConfig.slct2, -0.1f, edgesInOutLine[i].p2.y + (DHConfig.wallWidth / 2)));
                    }
                    else
                    {
                        Vector3 point2 = new Vector3(minX_ + DHConfig.InnerOutsideDis, -0.1f, edgesInOutLine[i].p1.y + (DHConfig.wallWidth / 2));
                        Vector3 point3 = new Vector3(minX_ + DHConfig.InnerOutsideDis, -0.1f, edgesInOutLine[i].p2.y - (DHConfig.wallWidth / 2));
                        dict_sizeLine_temp.Add(point2);
                        dict_sizeLine_temp.Add(point3);
                        HouseMng.CreateSizeLineUI(point2, point3);
                        dict_sizeLine_temp.Add(new Vector3(minX_ + DHConfig.InnerOutsideDis - DHConfig.slct2, -0.1f, edgesInOutLine[i].p1.y + (DHConfig.wallWidth / 2)));
                        dict_sizeLine_temp.Add(new Vector3(minX_ + DHConfig.InnerOutsideDis + DHConfig.slct2, -0.1f, edgesInOutLine[i].p1.y + (DHConfig.wallWidth / 2)));
                        dict_sizeLine_temp.Add(new Vector3(minX_ + DHConfig.InnerOutsideDis - DHConfig.slct2, -0.1f, edgesInOutLine[i].p2.y - (DHConfig.wallWidth / 2)));
                        dict_sizeLine_temp.Add(new Vector3(minX_ + DHConfig.InnerOutsideDis + DHConfig.slct2, -0.1f, edgesInOutLine[i].p2.y - (DHConfig.wallWidth / 2)));
                    }
                }
                else if (edgesInOutLine[i].p1.y == edgesInOutLine[i].p2.y)
                {
                    if (edgesInOutLine[i].p1.x > edgesInOutLine[i].p2.x)
                    {
                        Vector3 point2 = new Vector3(edgesInOutLine[i].p1.x - (DHConfig.wallWidth / 2), -0.1f, minY_ + DHConfig.InnerOutsideDis);
                        Vector3 point3 = new Vector3(edgesInOutLine[i].p2.x + (DHConfig.wallWidth / 2), -0.1f, minY_ + DHConfig.InnerOutsideDis);

                        dict_sizeLine_temp.Add(point2);
                        dict_sizeLine_temp.Add(point3);
                        HouseMng.CreateSizeLineUI(point2, point3);
                        dict_sizeLine_temp.Add(new Vector3(edgesInOutLine[i].p1.x - (DHConfig.wallWidth / 2), -0.1f, minY_ + DHConfig.InnerOutsideDis - DHConfig.slct2));
                        dict_sizeLine_temp.Add(new Vector3(edgesInOutLine[i].p1.x - (DHConfig.wallWidth / 2), -0.1f, minY_ + DHConfig.InnerOutsideDis + DHConfig.slct2));
                        dict_sizeLine_temp.Add(new Vector3(edgesInOutLine[i].p2.x + (DHConfig.wallWidth / 2), -0.1f, minY_ + DHConfig.InnerOutsideDis - DHConfig.slct2));
                        dict_sizeLine_temp.Add(new Vector3(edgesInOutLine[i].p2.x + (DHConfig.wallWidth / 2), -0.1f, minY_ + DHConfig.InnerOutsideDis + DHConfig.slct2));
                    }
                    else
                    {
                        Vector3 point2 = new Vector3(edgesInOutLine[i].p1.x + (DHConfig.wallWidth / 2), -0.1f, maxY_ - DHConfig.InnerOutsideDis);
                        Vector3 point3 = new Vector3(edgesInOutLine[i].p2.x - (DHConfig.wallWidth / 2), -0.1f, maxY_ - DHConfig.InnerOutsideDis);

                        dict_sizeLine_temp.Add(point2);
                        dict_sizeLine_temp.Add(point3);
                        HouseMng.CreateSizeLineUI(point2, point3);
                        dict_sizeLine_temp.Add(new Vector3(edgesInOutLine[i].p1.x + (DHConfig.wallWidth / 2), -0.1f, maxY_ - DHConfig.InnerOutsideDis - DHConfig.slct2));
                        dict_sizeLine_temp.Add(new Vector3(edgesInOutLine[i].p1.x + (DHConfig.wallWidth / 2), -0.1f, maxY_ - DHConfig.InnerOutsideDis + DHConfig.slct2));
                        dict_sizeLine_temp.Add(new Vector3(edgesInOutLine[i].p2.x - (DHConfig.wallWidth / 2), -0.1f, maxY_ - DHConfig.InnerOutsideDis - DHConfig.slct2));
                        dict_sizeLine_temp.Add(new Vector3(edgesInOutLine[i].p2.x - (DHConfig.wallWidth / 2), -0.1f, maxY_ - DHConfig.InnerOutsideDis + DHConfig.slct2));
                    }
                }
            }
        }
        // Replaced wholesale on every CalcHouse; DrawSizeLine reads it.
        sizeLinePoint = dict_sizeLine_temp.ToArray();

    }
    #region 委托事件
    /// <summary>
    /// Makes points the base class creates (such as crossing points) DHPoints, which the handlers
    /// below cast to.
    /// </summary>
    protected override Point NewPoint(Point p)
    {
        return new DHPoint(p.x, p.y);
    }
    protected override void AddPoint(Point p)
    {
        // The explicit cast throws InvalidCastException for a point that is not a DHPoint.
        base.AddPoint((DHPoint)p);
    }
    private void AddPointHdl(Point point)
    {
        CreatePoint(point as DHPoint);
    }
    private void DelPointHdl(Point p)
    {
        if (points.ContainsKey(p as DHPoint))
        {
            GameObject.Destroy(points[p as DHPoint]);
            points.Remove(p as DHPoint);
        }
    }
    /// <summary>
    /// The wall object is created first, then the edge is registered on both endpoints before
    /// CheckColor runs, so colour checks see the updated linkedEdges.
    /// </summary>
    private void AddEdgeHdl(Edge edge)
    {
        CreateWall(edge as DHEdge);
        (edge.p1 as DHPoint).linkedEdges.Add(edge);
        (edge.p2 as DHPoint).linkedEdges.Add(edge);
        (edge.p1 as DHPoint).pInfo.CheckColor();
        (edge.p2 as DHPoint).pInfo.CheckColor();
    }
    /// <summary>
    /// Removing the edge from linkedEdges here is what lets DelWall detect endpoints left with no
    /// walls.
    /// </summary>
    private void DelEdgeHdl(Edge edge)
    {
        (edge.p1 as DHPoint).linkedEdges.Remove(edge);
        (edge.p2 as DHPoint).linkedEdges.Remove(edge);
        if (walls.ContainsKey(edge))
        {
            GameObject.Destroy(walls[edge]);
            walls.Remove(edge);
        }
    }
    #endregion
    #region 创建
    /// <summary>
    /// Spawns the point prefab at pointHight, with the 2D y used as world z. The object is placed
    /// on WallLayer with tag WALL and linked both ways with the DHPoint through PointUnit.
    /// </summary>
    private void CreatePoint(DHPoint point)
    {
        if (null == draft2D)
        {
            draft2D = new GameObject("Draft2D").transform;
        }
        draft2D.SetParent(HouseMng.Root());
        GameObject temp = GameObject.Instantiate((Resources.Load("Model/Point1") as GameObject));
        // Names come from the current count, so a name can repeat after deletions.
        temp.name = "Point" + points.Count;
        temp.transform.localPosition = new Vector3(point.x, DHConfig.pointHight, point.y);
        temp.layer = LayerMask.NameToLayer("WallLayer");
        temp.tag = "WALL";
        temp.transform.SetParent(draft2D);
        temp.AddComponent<PointUnit>().p = point;
        point.pInfo = temp.GetComponent<PointUnit>();
        point.pInfo.DHUnit = this;

        points.Add(point, temp);

    }
    /// <summary>
    /// The first quad from GetQuad is flattened to x/z and extruded to wallHeight. The edge and the
    /// wall object are then linked both ways through instanceObj and EdgeUnit.
    /// </summary>
    private void CreateWall(DHEdge edge)
    {
        if (null == draft2D)
        {
            draft2D = new GameObject("Draft2D").transform;
        }
        draft2D.SetParent(HouseMng.Root());
        Vector3[] all = Edge.GetQuad(edge.p1, edge.p2, DHConfig.wallWidth, 0)[0];
        Vector2[] wallPoint2D = new Vector2[all.Length];
        for (int i = 0; i < all.Length; i++)
        {
            wallPoint2D[i] = new Vector2(all[i].x, all[i].z);
        }

        GameObject wall = MeshGenerator.O_Extrude(wallPoint2D, DHConfig.wallHeight, DHConfig.wallMat2D, "Wall" + walls.Count);
        edge.instanceObj = wall;
        wall.layer = LayerMask.NameToLayer("WallLayer");
        wall.tag = "WALL";
        wall.transform.SetParent(draft2D);
        wall.AddComponent<EdgeUnit>().e = edge as DHEdge;
        EdgeUnit e = wall.GetComponent<EdgeUnit>();
        e.region = this;

        walls.Add(edge, wall);
    }
    #endregion

    #region Attach
    /// <summary>
    /// 吸附
    /// </summary>
    /// <param name="axisThreshold">吸轴阈值</param>
    /// <param name="pointThreshold">吸点阈值</param>
    /// <param name="fstHitPoint">第一个点,若为null说明设置在绘制当前点</param>
    public AttachPoint Attach(DHPoint p, float axisThreshold, float pointThreshold, Point fstHitPoint = null, Point origPoint = null)
    {
        // Snap priority: the original point, then any existing non-dragged point within
        // pointThreshold (the first one found wins), then the foot on a nearby edge, then plain
        // axis snapping. flag true marks a snap to a point or an edge.
        if (origPoint != null && Point.Distance(p, origPoint) < pointThreshold)
        {
            return new AttachPoint() { p = origPoint, flag = true };
        }
        foreach (var item in allPoints)
        {
            if ((item.Value as DHPoint).isDrag)
            {
                continue;
            }
            if (Point.Distance(item.Value, p) < pointThreshold)
            {
                return new AttachPoint() { p = item.Value as DHPoint, flag = true };
            }
        }
        if (edgeAttach)
        {
            foreach (var item in allEdges)
            {
                if ((item.Value as DHEdge).isDrag)
                {
                    continue;
                }
                if (item.Value.DisToPoint(p) < axisThreshold)
                {
                    // The foot point carries attachEdge, so AddEdges later splits that edge where
                    // the wall meets it.
                    DHPoint footPoint = new DHPoint(item.Value.FootPoint(p)) { attachEdge = item.Value as DHEdge };
                    if (item.Value.PointOnEdge(footPoint))
                    {
                        AttachPoint ap2 = AxisAttach(footPoint, axisThreshold, fstHitPoint);
                        if (ap2 == null)
                        {
                            return new AttachPoint() { p = footPoint, flag = true };
                        }
                        // An axis snap found near the edge is rewrapped to keep attachEdge, so the
                        // edge split still happens.
                        ap2.p = new DHPoint(ap2.p) { attachEdge = footPoint.attachEdge };
                        return ap2;
                    }
                }
            }
        }
        return AxisAttach(p, axisThreshold, fstHitPoint);
    }
    /// <summary>
    /// float.MinValue marks "no snap" on an axis. The start point is tried first, and each existing
    /// non-dragged point can override it. Example: p (2.05, 3.97), start (0, 4) sets y = 4; a point
    /// at (2, 1) then sets x = 2 and returns (2, 4) as XY.
    /// </summary>
    private AttachPoint AxisAttach(DHPoint p, float axisThreshold, Point fstHitPoint = null)
    {
        if (axisAttach)
        {
            float attachMagX = float.MinValue;
            float attachMagY = float.MinValue;
            if (fstHitPoint != null)
            {
                if (Mathf.Abs(fstHitPoint.x - p.x) < axisThreshold)
                {
                    attachMagX = fstHitPoint.x;
                }
                if (Mathf.Abs(fstHitPoint.y - p.y) < axisThreshold)
                {
                    attachMagY = fstHitPoint.y;
                }
            }
            foreach (var item in allPoints)
            {
                if ((item.Value as DHPoint).isDrag)
                {
                    continue;
                }
                if (Mathf.Abs(item.Value.x - p.x) < axisThreshold)
                {
                    attachMagX = item.Value.x;
                    if (attachMagY != float.MinValue)
                    {
                        return new AttachPoint() { p = new DHPoint(attachMagX, attachMagY), flag = false, Axis = Axis.XY };
                    }
                }
                if (Mathf.Abs(item.Value.y - p.y) < axisThreshold)
                {
                    attachMagY = item.Value.y;
                    if (attachMagX != float.MinValue)
                    {
                        return new AttachPoint() { p = new DHPoint(attachMagX, attachMagY), flag = false, Axis = Axis.XY };
                    }
                }
            }
            // With only y snapped, the result is Axis.X, because DrawHight draws the guide along x
            // at p.y for it. With only x snapped, the result is Axis.Y.
            if (attachMagX == float.MinValue && attachMagY == float.MinValue)
            {
                return null;
            }
            else if (attachMagX == float.MinValue)
            {
                return new AttachPoint() { p = new DHPoint(p.x, attachMagY), flag = false, Axis = Axis.X };
            }
            else if (attachMagY == float.MinValue)
            {
                return new AttachPoint() { p = new DHPoint(attachMagX, p.y), flag = false, Axis = Axis.Y };
            }
        }
        return null;
    }
    #endregion


    #region AnalyticGeometry2D

    /// <summary>
    /// 获取中心点
    /// </summary>
    public Vector3 Center(float y = 0)
    {
        // Centre of the point bounding box, with the 2D y placed on world z and the height
        // supplied by the caller.
        Rect rect = Rect();
        return new Vector3(rect.center.x, y, rect.center.y);
    }
    /// <summary>
    /// 获取最小外接矩形
    /// </summary>
    public Rect Rect()
    {
        // Bounding box of all graph points; with no points it returns a 12 × 12 square centred on
        // the origin.
        var dict_points = allPoints.GetEnumerator();

        float minX = 0;
        float minY = 0;
        float maxX = 0;
        float maxY = 0;
        if (dict_points.MoveNext())
        {
            minX = maxX = dict_points.Current.Value.x;
            minY = maxY = dict_points.Current.Value.y;
        }
        else
        {
            return new Rect(-6, -6, 12, 12);
        }
        while (dict_points.MoveNext())
        {
            minX = Math.Min(minX, dict_points.Current.Value.x);
            maxX = Math.Max(maxX, dict_points.Current.Value.x);

            minY = Math.Min(minY, dict_points.Current.Value.y);
            maxY = Math.Max(maxY, dict_points.Current.Value.y);
        }
        return new Rect(minX, minY, maxX - minX, maxY - minY);
    }
    /// <summary>
    /// 获取正交模式下当前模型的比例
    /// </summary>
    public float OrthographicSize()
    {
        // Half of the larger side: an 8 × 4 box gives 4.
        Rect rect = Rect();
        return Math.Max(rect.height, rect.width) / 2;
    }
    /// <summary>
    /// 点存在哪个房间
    /// </summary>
    public int CheckWhichRoomIn(Vector3 point)
    {
        // Returns the index in regions of the first room containing the point's x/z, or -1 when
        // none does.
        if (regions == null)
        {
            return -1;
        }
        for (int i = 0; i < regions.Count; i++)
        {
            if (Polygon.Contains(regions[i], new Point(point.x, point.z)))
            {
                return i;
            }
        }
        return -1;
    }
    /// <summary>
    /// 返回x轴第几个房间....
    /// </summary>
    public Point CheckIndex(Vector3 point)
    {
        // Reads the shared instance's houseData. x counts outlines in enumeration order, and y is
        // the room index within the first containing outline that also has a containing room; the
        // result is null if no room contains the point.
        float x_temp = 0;
        var enu = unique.houseData.GetEnumerator();
        while (enu.MoveNext())
        {
            if (Polygon.Contains(enu.Current.Key, point))
            {
                for (int j = 0; j < enu.Current.Value.Count; j++)
                {
                    if (Polygon.Contains(enu.Current.Value[j], point))
                    {
                        return new Point(x_temp, j);
                    }
                }
            }
            x_temp++;
        }
        return null;
    }
    #endregion

    #region 绘制
    /// <summary>
    /// 绘制未封入
    /// </summary>
    public void DrawGLLine()
    {
        // Preview of the pending wall: the quad is drawn with GL mode 7 (quads) and the ruler with
        // mode 1 (lines), sending every ruler vertex except the last.
        if (fstHitPoint != null && secHitPoint != null && !fstHitPoint.Equals(secHitPoint))
        {
            Vector3[] v3 = Edge.GetQuad(fstHitPoint, secHitPoint, DHConfig.wallWidth, 0)[0];
            Vector3[] sizeline_temp = DHEdge.GetSizeLine(fstHitPoint, secHitPoint, 0);
            DHConfig.matDrawLine.SetPass(0);
            GL.PushMatrix();
            GL.Begin(7);
            for (int i = 0; i < v3.Length; i++)
            {
                GL.Vertex(v3[i]);
            }
            GL.End();
            DHConfig.sizeLineMat.SetPass(0);
            GL.Begin(1);
            for (int i = 0; i < sizeline_temp.Length - 1; i++)
            {
                GL.Vertex(sizeline_temp[i]);
            }
            GL.End();
            GL.PopMatrix();
            // Places the length field at ruler vertex 6 and shows 1000 × the distance, truncated:
            // a distance of 3.2456 shows 3245.
            inputRect.transform.localPosition = ShareFunction.TurnToUGUI(Camera.main.WorldToScreenPoint(sizeline_temp[6]));
            input.text = ((int)(1000 * Point.Distance(fstHitPoint, secHitPoint))).ToString();
        }
        else
        {
            // With no pending segment, the field is moved far off-screen instead of being hidden.
            inputRect.transform.position = new Vector3(-99999, -99999, -99999);
        }
    }
    /// <summary>
    /// 绘制网格
    /// </summary>
    public void DrawGrid()
    {
        // Sends the grid vertex pairs built in the constructor as GL lines.
        DHConfig.gridMat.SetPass(0);
        GL.PushMatrix();
        GL.Begin(1);
        for (int i = 0; i < gridPoint.Length; i++)
        {
            GL.Vertex(gridPoint[i]);
        }
        GL.End();
        GL.PopMatrix();
    }
    /// <summary>
    /// 绘制标尺
    /// </summary>
    public void DrawSizeLine()
    {
        // Nothing is drawn until CalcHouse has built the ruler vertices; Clear sets them back to
        // null.
        if (sizeLinePoint == null) { return; }
        DHConfig.sizeLineMat.SetPass(0);
        GL.PushMatrix();
        GL.Begin(1);
        for (int i = 0; i < sizeLinePoint.Length; i++)
        {
            GL.Vertex(sizeLinePoint[i]);
        }
        GL.End();
        GL.PopMatrix();
    }
    /// <summary>
    /// 绘制辅助线
    /// </summary>
    public void DrawHight()
    {
        // Only axis snaps (flag false) draw guide lines. They sit at y = 0.01 and span ±10000 so
        // they cross the whole view; XY draws both lines.
        if (attachPoint == null || attachPoint.flag == true)
        {
            return;
        }
        if (attachPoint.Axis == Axis.X)
        {
            DHConfig.matAttackLine.SetPass(0);
            GL.PushMatrix();
            GL.Begin(1);
            GL.Vertex3(-10000, 0.01f, attachPoint.p.y);
            GL.Vertex3(10000, 0.01f, attachPoint.p.y);
            GL.End();
            GL.PopMatrix();
        }
        else if (attachPoint.Axis == Axis.Y)
        {
            DHConfig.matAttackLine.SetPass(0);
            GL.PushMatrix();
            GL.Begin(1);
            GL.Vertex3(attachPoint.p.x, 0.01f, -10000);
            GL.Vertex3(attachPoint.p.x, 0.01f, 10000);
            GL.End();
            GL.PopMatrix();
        }
        else if (attachPoint.Axis == Axis.XY)
        {
            DHConfig.matAttackLine.SetPass(0);
            GL.PushMatrix();
            GL.Begin(1);
            GL.Vertex3(-10000, 0.01f, attachPoint.p.y);
            GL.Vertex3(10000, 0.01f, attachPoint.p.y);
            GL.Vertex3(attachPoint.p.x, 0.01f, -10000);
            GL.Vertex3(attachPoint.p.x, 0.01f, 10000);
            GL.End();
            GL.PopMatrix();
        }
    }
    #endregion
}
