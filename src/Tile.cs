/*
 * Lays floor tiles in a room outline, all through static state. StartTileMode reads the room
 * polygon into poly and adds a helper plane. StartPadding hooks PrePadding to the chosen tile's
 * RendAction; PrePadding raycasts the floor and fills objsPos with a grid of tile centres. Padding
 * then places whole copies inside the outline and rebuilt cut tiles along its edge, and drops the
 * template. AttachToPoint snaps a tile corner to a room corner or to a corner of a tile kept in
 * attachPoints. The two DrawGird overloads draw GL guides.
 */
using System.Collections.Generic;
using UnityEngine;
using AnalyticGeometry2D;
using System;

/// <summary>
/// 处理瓷砖编辑时的一系列问题。
/// </summary>
public class Tile
{
    public static GameObject dragObj = null;
    public static GameObject seltObj = null;
    /// <summary>
    /// The tile template being laid. StartPadding sets it, and Padding or EndTilePading clears it.
    /// </summary>
    public static GameObject tileSeltObj = null;
    public static float objPos_y = 0;
    /// <summary>
    /// Sets the preview grid spacing and the cell outline size. AttachToPoint uses each tile's
    /// collider size instead.
    /// </summary>
    public static Vector2 tileSize = new Vector2(0.6f, 0.6f);
    public static Material lineMat = UnityEngine.Object.Instantiate<Material>(Resources.Load<Material>("Materials/Gizm"));
    public static int num = 1;
    /// <summary>
    /// Room outline, indexed from DrawHouseUnit regions. It is set only in StartTileMode, so
    /// Padding and AttachToPoint need that call to have happened first.
    /// </summary>
    private static Point[] poly = null;
    //连接点
    private static HashSet<GameObject> attachPoints = new HashSet<GameObject>();
    private static List<GameObject> auxiliaryObjs = new List<GameObject>();//辅助物体合集

    public static bool firstTile = false;
    public static bool flag = false;

    public static void StartTileMode(GameObject _selctObj, GameObject[] objs = null)
    {
        // Room floors are named "Room", an index and "_Floor" (HouseMng). For example,
        // "Room3_Floor" gives the index 3.
        if (_selctObj.name.Contains("_Floor"))
        {
            objPos_y = _selctObj.transform.position.y;
            roomIndex = int.Parse(_selctObj.name.Substring(4, _selctObj.name.Length - 10));
            poly = DrawHouseUnit.unique.regions[roomIndex].ToArray();
            CreateAuxiliaryObjs(_selctObj);
        }
        else if (_selctObj.CompareTag("YZ_ceramicTile"))
        {
            // A tile was picked instead, so the room is found from the tile's position and its
            // floor is looked up by name.
            int roomIndex = DrawHouseUnit.unique.CheckWhichRoomIn(_selctObj.transform.position);
            GameObject floors = GameObject.Find("Room" + roomIndex + "_Floor");
            if (floors)
            {
                objPos_y = floors.transform.position.y;
                poly = DrawHouseUnit.unique.regions[roomIndex].ToArray();
                CreateAuxiliaryObjs(floors);
            }
            else
            {
                Debug.Log(floors);
                return;
            }
        }
        else
        {
            // Neither a floor nor a tile: the mode and the editor button stay as they were.
            Debug.Log("Not Floor.");
            return;
        }

        EnumList.payProject = EnumList.PayProjec.TileEidtor;

        CommonUtils.SetEditorButton(true, EndTileMode);
    }

    public static void EndTileMode()
    {
        dragObj = null;
        seltObj = null;
        EndTilePading();

        DestroyAuxiliaryObjs();
        EnumList.payProject = EnumList.PayProjec.YingZhuang;

        CommonUtils.SetEditorButton(false, null);
    }

    /// <summary>
    /// 创建瓷砖工具的辅助物体
    /// </summary>
    /// <param name="_selctObj"></param>
    private static void CreateAuxiliaryObjs(GameObject _selctObj)
    {
        // Unity's plane primitive is 10×10 units. Scale 5 makes it 50×50, centred on the room
        // polygon and 0.05 below the floor.
        GameObject hitPlan = GameObject.CreatePrimitive(PrimitiveType.Plane);
        hitPlan.name = "hitPlan";

        hitPlan.layer = LayerMask.NameToLayer("EditRegion");

        Point center = Polygon.CalcCenter(poly);
        hitPlan.transform.position = new Vector3(center.x, _selctObj.transform.position.y - 0.05f, center.y);
        hitPlan.transform.localScale = new Vector3(5, 5, 5);

        auxiliaryObjs.Add(hitPlan);
    }

    private static void DestroyAuxiliaryObjs()
    {
        for (int i = 0; i < auxiliaryObjs.Count; i++)
        {
            UnityEngine.Object.Destroy(auxiliaryObjs[i]);
        }
    }

    public static GameObject CreateTileObj(Vector2[] _tileProfile, Texture _texture, string name = "t_mesh", Transform _trans = null)
    {
        // Each tile gets its own material instance, so its colour and texture do not change other
        // tiles.
        Material mat = UnityEngine.Object.Instantiate(Resources.Load("Materials/Mat")) as Material;
        mat.color = new Color32(235, 235, 235, 255);
        mat.mainTexture = _texture;
        GameObject temp = MeshGenerator.O_Extrude(_tileProfile, .01f, mat, name);
        // The collider is added after the mesh exists. AttachToPoint and DrawGird take their
        // corners from its center and size.
        temp.AddComponent<BoxCollider>();
        temp.AddComponent<ObjectMeta>();
        temp.layer = LayerMask.NameToLayer("FloorLayer");
        // The layer lets PrePadding's raycast see the tile. The tag lets StartTileMode accept the
        // tile as a selection.
        temp.tag = "YZ_ceramicTile";

        return temp;
    }

    public static void StartPadding(GameObject _obj)
    {
        tileSeltObj = _obj;
        // From now on, PrePadding runs every time this ObjectMeta raises RendAction, until Padding
        // or EndTilePading unhooks it.
        tileSeltObj.GetComponent<ObjectMeta>().RendAction += PrePadding;
    }

    private static int roomIndex;
    //预铺贴
    private static void PrePadding()
    {
        RaycastHit hitInfo;

        // Tiles are on FloorLayer too. A hit on a tile clears objsPos, so Padding then lays
        // nothing. A miss leaves the previous grid in objsPos.
        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hitInfo, float.PositiveInfinity, 1 << LayerMask.NameToLayer("FloorLayer")))
        {
            if (!hitInfo.collider.name.Contains("_Floor"))
            {
                objsPos = null;
                return;
            }
            if (tileSeltObj == null)
            {
                return;
            }

            // The grid grows from the template's centre, not from the hit point. The hit only sets
            // its direction and extent.
            Vector3 hitPoint = tileSeltObj.transform.position;
            Vector2 c_xy = new Vector2(hitInfo.point.x - hitPoint.x, hitInfo.point.z - hitPoint.z);

            //计算当前点击坐标相对于义物中心点的距离
            float w = c_xy.x / tileSize.x;
            float h = c_xy.y / tileSize.y;
            //计算瓷砖应该生成几横几纵
            int count_x = (int)(Mathf.Abs(w) + 0.5f) + 1;
            int count_y = (int)(Mathf.Abs(h) + 0.5f) + 1;
            objsPos = new Vector3[count_x * count_y];

            int index = 0;
            //确定瓷砖数量
            for (int i = 0; i < count_x; i++)
            {
                for (int j = 0; j < count_y; j++)
                {
                    // The sign of w and h picks which way from the template the grid extends. A
                    // zero value takes the negative branch.
                    if (w > 0)
                    {
                        if (h > 0)//第一象限
                        {
                            objsPos[index++] = hitPoint + new Vector3(i * tileSize.x, 0, j * tileSize.y);
                        }
                        else//第四象限
                        {
                            objsPos[index++] = hitPoint + new Vector3(i * tileSize.x, 0, -j * tileSize.y);
                        }
                    }
                    else
                    {
                        if (h > 0)//第二象限
                        {
                            objsPos[index++] = hitPoint + new Vector3(-i * tileSize.x, 0, j * tileSize.y);
                        }
                        else//第三象限
                        {
                            objsPos[index++] = hitPoint - new Vector3(i * tileSize.x, 0, j * tileSize.y);
                        }
                    }

                    // Outlines each cell as soon as it is placed, using the Vector3 overload of
                    // DrawGird.
                    DrawGird(objsPos[index - 1]);
                }
            }
        }
    }

    /// <summary>
    /// Centres from the last PrePadding. Null means Padding has nothing to lay.
    /// </summary>
    private static Vector3[] objsPos = null;
    public static void Padding()
    {
        if (objsPos != null)
        {
            // PolygonOffset offsets closed outlines only, and the room outline may still be open.
            var closed = new List<Point>(poly);
            if (closed[0] != closed[closed.Count - 1])
                closed.Add(closed[0]);
            //生成瓷砖
            for (int i = 0; i < objsPos.Length; i++)
            {
                Vector2[] v2sObj = new Vector2[4];
                Vector3 v3ObjOffset = new Vector3(tileSize.x / 2, 0, tileSize.y / 2);
                // Corners are listed counter-clockwise in x/z from the minimum corner: min-min,
                // max-min, max-max, min-max.
                v2sObj[0] = new Vector2(objsPos[i].x - v3ObjOffset.x, objsPos[i].z - v3ObjOffset.z);
                v2sObj[1] = new Vector2(objsPos[i].x + v3ObjOffset.x, objsPos[i].z - v3ObjOffset.z);
                v2sObj[2] = new Vector2(objsPos[i].x + v3ObjOffset.x, objsPos[i].z + v3ObjOffset.z);
                v2sObj[3] = new Vector2(objsPos[i].x - v3ObjOffset.x, objsPos[i].z + v3ObjOffset.z);

                //添加偏移量，规范计算精度误差
                Vector2[] offsetPoly = Polygon.PolygonOffset(closed, 0.01f);
                Vector2[] offsetPoly2 = Polygon.PolygonOffset(closed, -0.003f);

                if (CheckInPoly(offsetPoly, v2sObj))
                {
                    // A whole tile is a plain copy of the template, so it keeps the template's
                    // mesh, material and components.
                    GameObject temp = UnityEngine.Object.Instantiate<GameObject>(tileSeltObj);
                    temp.name = "Tile" + num++;
                    temp.transform.position = objsPos[i];
                    continue;
                }
                else
                {
                    // A cell that crosses the edge becomes the overlap of its square with the room
                    // outline. A null result is logged and the cell is skipped.
                    List<Vector2> intersection = Polygon.CalcIntersection(v2sObj, offsetPoly2);
                    if (intersection != null)
                    {
                        intersection.Reverse();

                        //重新生成物体
                        Texture tempTex = tileSeltObj.GetComponent<MeshRenderer>().material.mainTexture;

                        // The cut tile takes the template's texture. Only its height is set to the
                        // template's y; x and z stay where the mesh generator placed them.
                        GameObject temper = CreateTileObj(intersection.ToArray(), tempTex, "Tile" + num++);
                        temper.transform.position = new Vector3(temper.transform.position.x, tileSeltObj.transform.position.y, temper.transform.position.z);
                    }
                    else
                    {
                        Debug.Log(intersection);
                    }
                }
            }

            // Destroy takes effect at the end of the frame. So EndTilePading still sees
            // tileSeltObj as alive, unhooks it again (which does nothing) and nulls it.
            tileSeltObj.GetComponent<ObjectMeta>().RendAction -= PrePadding;
            UnityEngine.Object.Destroy(tileSeltObj);
        }

        EndTilePading();
    }

    /// <summary>
    /// Also the cancel path: it unhooks the preview and clears the grid without destroying the
    /// template.
    /// </summary>
    public static void EndTilePading()
    {
        if (tileSeltObj)
        {
            tileSeltObj.GetComponent<ObjectMeta>().RendAction -= PrePadding;
            tileSeltObj = null;
        }

        objsPos = null;
    }

    /// <summary>
    /// True only when every point lies inside _poly. An empty point array returns true.
    /// </summary>
    private static bool CheckInPoly(Vector2[] _poly, Vector2[] _points)
    {
        for (int i = 0; i < _points.Length; i++)
        {
            if (!Polygon.Contains(new List<Vector2>(_poly), _points[i]))
            {
                return false;
            }
        }

        return true;
    }
    
    #region 生成瓷砖后进行吸附功能 By：20170615

    /// <summary>
    /// 吸附点
    /// </summary>
    /// <param name="_obj">瓷砖物体</param>
    /// <param name="threshold">距离阈值，再小范围内进行吸附</param>
    public static void AttachToPoint(GameObject _obj, float threshold = 0.1f)
    {
        // The moving tile's corners come from its collider, ordered like Padding's.
        Vector2[] v2s = new Vector2[4];

        Vector3 i_1 = new Vector3();
        BoxCollider objRender = _obj.GetComponent<BoxCollider>();
        i_1 = _obj.transform.TransformPoint(objRender.center);

        Vector2 objCenter = new Vector2(i_1.x, i_1.z);
        Vector2 size = new Vector2(objRender.size.x / 2, objRender.size.z / 2);

        v2s[0] = new Vector2(objCenter.x - size.x, objCenter.y - size.y);
        v2s[1] = new Vector2(objCenter.x + size.x, objCenter.y - size.y);
        v2s[2] = new Vector2(objCenter.x + size.x, objCenter.y + size.y);
        v2s[3] = new Vector2(objCenter.x - size.x, objCenter.y + size.y);

        for (int i = 0; i < poly.Length; i++)
        {
            for (int j = 0; j < v2s.Length; j++)
            {
                //自定义两个点之间的距离
                if (Point.Distance(poly[i], v2s[j]) < threshold)
                {
                    switch (j)
                    {
                        case 0:
                            _obj.transform.position = new Vector3(poly[i].x + size.x, _obj.transform.position.y, poly[i].y + size.y);
                            break;
                        case 1:
                            _obj.transform.position = new Vector3(poly[i].x - size.x, _obj.transform.position.y, poly[i].y + size.y);
                            break;
                        case 2:
                            _obj.transform.position = new Vector3(poly[i].x - size.x, _obj.transform.position.y, poly[i].y - size.y);
                            break;
                        case 3:
                            _obj.transform.position = new Vector3(poly[i].x + size.x, _obj.transform.position.y, poly[i].y - size.y);
                            break;
                    }
                    // The first room-corner match wins and the search stops. In that case
                    // attachPoints is left unchanged.
                    return;
                }
            }
        }

        //删掉之前的连接点
        if (attachPoints.Contains(_obj))
        {
            attachPoints.Remove(_obj);
        }

        //对其它物体的吸附处理
        foreach (var item in attachPoints)
        {
            // Destroyed tiles fail this test. They are logged and stay in the set.
            if (item)
            {
                BoxCollider itemRender = item.GetComponent<BoxCollider>();
                Vector3 item_center = item.transform.TransformPoint(itemRender.center);
                Vector3 item_size = itemRender.size / 2;

                Vector2[] v2s_item = new Vector2[4];
                v2s_item[0] = new Vector2(item_center.x - item_size.x, item_center.z - item_size.z);
                v2s_item[1] = new Vector2(item_center.x + item_size.x, item_center.z - item_size.z);
                v2s_item[2] = new Vector2(item_center.x + item_size.x, item_center.z + item_size.z);
                v2s_item[3] = new Vector2(item_center.x - item_size.x, item_center.z + item_size.z);

                for (int i = 0; i < v2s_item.Length; i++)
                {
                    for (int j = 0; j < v2s.Length; j++)
                    {
                        //距离小于阈值则吸附
                        if (Vector2.Distance(v2s_item[i], v2s[j]) < threshold)
                        {
                            switch (j)//瓷砖吸附在一起
                            {
                                case 0:
                                    _obj.transform.position = new Vector3(v2s_item[i].x + size.x, _obj.transform.position.y, v2s_item[i].y + size.y);

                                    // Each snap returns right after Add. Changing the set and then
                                    // going on through the foreach would make the enumerator
                                    // throw.
                                    attachPoints.Add(_obj);
                                    return;
                                case 1:
                                    _obj.transform.position = new Vector3(v2s_item[i].x - size.x, _obj.transform.position.y, v2s_item[i].y + size.y);

                                    attachPoints.Add(_obj);
                                    return;
                                case 2:
                                    _obj.transform.position = new Vector3(v2s_item[i].x - size.x, _obj.transform.position.y, v2s_item[i].y - size.y);

                                    attachPoints.Add(_obj);
                                    return;
                                case 3:
                                    _obj.transform.position = new Vector3(v2s_item[i].x + size.x, _obj.transform.position.y, v2s_item[i].y - size.y);

                                    attachPoints.Add(_obj);
                                    return;
                            }
                        }
                    }
                }
            }
            else
            {
                Debug.Log(item);
            }
        }

        // No snap happened: the tile is registered so later tiles can snap to it.
        attachPoints.Add(_obj);
    }

    /// <summary>
    /// 保存吸附点
    /// </summary>
    /// <param name="_tileObj"></param>
    public static void AddAttachPoint(GameObject _tileObj)
    {
        // A HashSet ignores an object that is already present.
        attachPoints.Add(_tileObj);
    }

    //删掉不需要的吸附点
    public static void DeleteAttachPoint(GameObject _tileObj)
    {
        if (attachPoints.Contains(_tileObj))
        {
            attachPoints.Remove(_tileObj);
        }
    }
    #endregion

    #region 瓷砖辅助显示 By：20170614

    //瓷砖辅助线
    private static Vector3 girdCenter = new Vector3();
    private static Vector3[] girdP = new Vector3[4];
    /// <summary>
    /// Outlines a placed tile in blue. Its corners are written into the shared v2s array, which the
    /// other DrawGird overload does not use.
    /// </summary>
    public static void DrawGird(GameObject _obj)
    {
        #region GL画瓷砖辅助面

        lineMat.color = new Color32(88, 163, 243, 255);
        lineMat.SetPass(0);
        GL.PushMatrix();

        girdCenter = _obj.transform.TransformPoint(_obj.GetComponent<BoxCollider>().center);
        Vector3 dis = _obj.GetComponent<BoxCollider>().size / 2;
        v2s[0] = new Vector2(girdCenter.x - dis.x, girdCenter.z - dis.z);
        v2s[1] = new Vector2(girdCenter.x + dis.x, girdCenter.z - dis.z);
        v2s[2] = new Vector2(girdCenter.x + dis.x, girdCenter.z + dis.z);
        v2s[3] = new Vector2(girdCenter.x - dis.x, girdCenter.z + dis.z);

        // Each edge is turned into quads by Edge.GetQuad, and only the first quad of each edge is
        // drawn. GL.QUADS consumes its vertices four at a time.
        Vector3[] segment0 = AnalyticGeometry2D.Edge.GetQuad(v2s[0], v2s[1], 0.02f, 0.1f)[0];
        Vector3[] segment1 = AnalyticGeometry2D.Edge.GetQuad(v2s[1], v2s[2], 0.02f, 0.1f)[0];
        Vector3[] segment2 = AnalyticGeometry2D.Edge.GetQuad(v2s[2], v2s[3], 0.02f, 0.1f)[0];
        Vector3[] segment3 = AnalyticGeometry2D.Edge.GetQuad(v2s[3], v2s[0], 0.02f, 0.1f)[0];
        List<Vector3[]> segments = new List<Vector3[]>(4) { segment0, segment1, segment2, segment3 };
        GL.Begin(GL.QUADS);
        for (int i = 0; i < segments.Count; i++)
        {
            for (int j = 0; j < segments[i].Length; j++)
            {
                GL.Vertex3(segments[i][j].x, segments[i][j].y, segments[i][j].z);
            }
        }
        GL.End();

        GL.PopMatrix();
        #endregion
    }

    //瓷砖辅助线
    private static Vector2[] v2s = new Vector2[4];//辅助线
    /// <summary>
    /// Yellow outline of one grid cell at tileSize around center. half.y is 0, so the lines are
    /// always drawn at height 0.1, whatever center.y is.
    /// </summary>
    public static void DrawGird(Vector3 center)
    {
        #region GL画瓷砖辅助线

        lineMat.color = new Color(1, 1, 0.1f, 1);
        lineMat.SetPass(0);//设置渲染状态

        Vector3 half = new Vector3(tileSize.x / 2, 0, tileSize.y / 2);//计算缩放长度的偏移量
        girdP[0] = new Vector3(center.x - half.x, half.y + 0.1f, center.z - half.z);
        girdP[1] = new Vector3(center.x + half.x, half.y + 0.1f, center.z - half.z);
        girdP[2] = new Vector3(center.x + half.x, half.y + 0.1f, center.z + half.z);
        girdP[3] = new Vector3(center.x - half.x, half.y + 0.1f, center.z + half.z);

        GL.PushMatrix();
        GL.Begin(GL.LINES);
        for (int i = 0; i < girdP.Length; i++)
        {
            GL.Vertex3(girdP[i].x, girdP[i].y, girdP[i].z);//画线
            // GL.LINES draws one segment per pair of vertices. The modulo pairs corner 3 with
            // corner 0, which closes the square.
            GL.Vertex3(girdP[(i + 1) % girdP.Length].x, girdP[(i + 1) % girdP.Length].y, girdP[(i + 1) % girdP.Length].z);//画线
        }
        GL.End();
        GL.PopMatrix();

        #endregion
    }
    #endregion
}
