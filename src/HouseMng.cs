/*
 * Builds the 3D model of the drawn floor plan and manages the on-screen labels for each room.
 * RefreshHouses tears down the walls, floors, roofs and labels it made last time, then rebuilds
 * them from DrawHouseUnit.unique.houseData. Each houseData entry pairs a list of outer wall
 * segments with a list of rooms, and each room is a list of segments. Room records in roomsInfos
 * are keyed by a (house, room) Point and survive a rebuild, so custom names carry over; records
 * whose index is not rebuilt are dropped. The panel toggles, the rename message handler, SaveData
 * and Regain read and write these records. DHConfig holds shared sizes and materials, and
 * wallMat3D and matDragLine stay null until DHConfig.Initial runs.
 */
using AnalyticGeometry2D;
using script.common;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HouseMng
{
    /// <summary>
    /// Keys are assigned as houses.Count while rebuilding, so they run 0, 1, 2… in houseData
    /// enumeration order.
    /// </summary>
    public static Dictionary<int, Transform> houses = new Dictionary<int, Transform>();
    /// <summary>
    /// Keyed by Point(houseIndex, roomIndex); cleared and refilled on every refresh.
    /// </summary>
    public static Dictionary<Point, Transform> rooms = new Dictionary<Point, Transform>();
    /// <summary>
    /// Unlike the other maps, records here outlive a refresh: only uiObj and uiPos are replaced, so
    /// roomName is kept when the same (house, room) index is rebuilt.
    /// </summary>
    public static Dictionary<Point, RoomInfo> roomsInfos = new Dictionary<Point, RoomInfo>();//房间信息
    /// <summary>
    /// Maps each dimension label to the world midpoint of the segment it measures; RefreshHouses
    /// destroys every one of them.
    /// </summary>
    public static Dictionary<GameObject, Vector3> sizeLineUi = new Dictionary<GameObject, Vector3>();

    /// <summary>
    /// Floors are moved into floorToDel at the start of a refresh and destroyed only after the new
    /// floors have been built.
    /// </summary>
    public static Dictionary<Point, GameObject> floorObjs = new Dictionary<Point, GameObject>();
    static Dictionary<Point, GameObject> floorToDel = new Dictionary<Point, GameObject>();
    /// <summary>
    /// Uses the same (house, room) keys as rooms; RoofVisible and SetRoofActive act only on these
    /// objects.
    /// </summary>
    static Dictionary<Point, GameObject> roofObjs = new Dictionary<Point, GameObject>();   //记录屋顶
    /// <summary>
    /// Created lazily by Root(). After Clear destroys it, Unity's overloaded null check treats the
    /// field as null, so Root() makes a new one.
    /// </summary>
    private static Transform ROOT;
    /// <summary>
    /// One gap plane per house, keyed by house index.
    /// </summary>
    static Dictionary<int, GameObject> outWallGap = new Dictionary<int, GameObject>();
    public class Info
    {
        /// <summary>
        /// The Point's x and y are stored as strings, e.g. Point(1, 2) gives hi "1" and ri "2";
        /// Regain parses them back with int.Parse.
        /// </summary>
        public string hi;
        public string ri;
        public string name;
        public Info(Point p, string name)
        {
            hi = p.x.ToString();
            ri = p.y.ToString();
            this.name = name;
        }
    }
    public static bool UIactive = true;
    //存储多状态
    public class RoomInfo
    {
        public GameObject uiObj;//房间信息UI
        /// <summary>
        /// This is the label anchor in plan coordinates, placed at world (x, 0, y). RefreshRoomInfo
        /// sets it to null so the next rebuild takes it again from the room outline.
        /// </summary>
        public Point uiPos;
        public string roomName;
        public RoomInfo(GameObject ui, Point cener, string name) { uiObj = ui; uiPos = cener; roomName = name; }
    }
    /// <summary>
    /// Applied to the "name" and "area" children when labels are created, and by OnShowRoom and
    /// OnShowArea.
    /// </summary>
    private static bool showRoom = true;
    private static bool shouArea = true;
    /// <summary>
    /// Tracks whether the roofs sit at the raised position; RoofVisible moves them by 2 units.
    /// </summary>
    private static bool roofVisible = true;   //屋顶是否可视
    /// <summary>
    /// This is the room whose rename panel is open. On_Mess applies a name only while it is
    /// non-null.
    /// </summary>
    private static Point roomIDX = null;    //房间index
    public static Transform Root()
    {
        if (ROOT == null)
        {
            ROOT = new GameObject("ROOT").transform;
        }
        return ROOT;
    }
    /// <summary>
    /// 刷新所有房子
    /// </summary>
    /// houses->3dhouse  rooms-3droom
    public static void RefreshHouses()
    {
        // house3D is created on first use and hidden on each refresh.
        if (DrawHouseUnit.house3D == null)
        {
            DrawHouseUnit.house3D = new GameObject("House3D").transform;
        }
        DrawHouseUnit.house3D.SetParent(Root());
        DrawHouseUnit.house3D.gameObject.SetActive(false);
        foreach (var house in houses)   //clear 3drooms
        {
            UnityEngine.Object.Destroy(house.Value.gameObject);
        }
        houses.Clear();
        foreach (var item in sizeLineUi)    //clear 3droomInfoUI
        {
            GameObject.Destroy(item.Key);
        }
        sizeLineUi.Clear();
        // Marks every known room index as stale and destroys the old labels. The loop below
        // unmarks each index it rebuilds, so whatever is left afterwards is removed.
        var removeList = RefreshRoomInfo(); //记录所有当前的房间
        rooms.Clear();
        // floorToDel is empty on entry because the previous call clears it at its end.
        // Dictionary.Add throws on a key that is already present.
        foreach (var item in floorObjs)     //准备销毁当前房间内的floor
        {
            floorToDel.Add(item.Key, item.Value);
        }
        foreach (var item in floorToDel)    //房间内的floor全部移除
        {
            floorObjs.Remove(item.Key);
        }
        foreach (var roof in roofObjs)      //销毁3dRoof
        {
            GameObject.Destroy(roof.Value);
        }
        roofObjs.Clear();
        foreach (var item in outWallGap)    //销毁3dOutWallGap
        {
            GameObject.Destroy(item.Value);
        }
        outWallGap.Clear();
        // Key is the outer wall list and Value holds the rooms, each a list of segments whose p1
        // points form the outline.
        foreach (var roomGroup in DrawHouseUnit.unique.houseData)   //获取加多边形算法后的houseData->outLines innerLines
        {
            //每个房间，对应一个3d房子
            int houseNum = houses.Count;//房子索引
            GameObject house = new GameObject("House" + houseNum);
            houses.Add(houseNum, house.transform);//3dhouse
            house.transform.SetParent(DrawHouseUnit.house3D);

            GameObject outWalls = new GameObject("OutWalls");
            outWalls.transform.SetParent(house.transform);
            for (int wallNum = 0; wallNum < roomGroup.Key.Count; wallNum++)
            {
                // Names like "House0outWall3" are lookup keys into MatData.yzInfo for saved
                // materials.
                string wallName = "House" + houseNum + "outWall" + wallNum;
                GameObject wall = roomGroup.Key[wallNum].CreateWall(wallName, DHConfig.wallMat3D);
                if (MatData.yzInfo.ContainsKey(wallName))     //如果锚点文件里有 对应墙材质则修改墙面
                {
                    FloorTileMng.SetMat(MatData.yzInfo[wallName], wall);
                }
                wall.transform.SetParent(outWalls.transform);
                wall.layer = LyMgr.L_WallLayer; wall.tag = "WALL";
            }

            // One plane is built from the outer and room segments at wall height, and is layered
            // and tagged like a wall.
            GameObject outGap = MeshGenerator.T_Plane(roomGroup.Key, roomGroup.Value, DHConfig.wallHeight, false, "House" + houseNum + "Roof", DHConfig.wallMat2D);
            outGap.transform.SetParent(house.transform);
            outGap.layer = LyMgr.L_WallLayer;
            outGap.tag = "WALL";
            outWallGap.Add(houseNum, outGap);
            for (int roomNum = 0; roomNum < roomGroup.Value.Count; roomNum++)       //加载房间墙面
            {

                // The outline is the start point p1 of each segment, in order.
                List<Point> points = new List<Point>(roomGroup.Value[roomNum].Count);
                for (int i = 0; i < roomGroup.Value[roomNum].Count; i++)
                {
                    points.Add(roomGroup.Value[roomNum][i].p1);
                }
                // For example, the second room of the first house gets (0, 1). This key is shared
                // by rooms, roomsInfos, floorObjs, roofObjs and every ObjectMeta.index set below.
                Point index = new Point(houseNum, roomNum);
                GameObject roomObj = new GameObject("Room" + roomNum);
                roomObj.transform.SetParent(house.transform);
                rooms.Add(index, roomObj.transform);//3droom
                removeList.Remove(index);  //剔除当前存在的房间索引
                                           //房间信息UI
                GameObject infoUI = GameObject.Instantiate(Resources.Load<GameObject>("WallLine2D/RoomInfo"));
                // An existing record keeps its name but gets the new label; its center is
                // recomputed because RefreshRoomInfo nulled it. A new index gets the default name.
                if (roomsInfos.ContainsKey(index))    ////根据index是否为Key
                {
                    roomsInfos[index].uiObj = infoUI; //roomInfo->RoomInfo
                    if (roomsInfos[index].uiPos == null) //RoomInfo->uiPos
                    {
                        roomsInfos[index].uiPos = Polygon.CalcCenter(points);
                    }
                }
                else
                {
                    roomsInfos.Add(index, new RoomInfo(infoUI, Polygon.CalcCenter(points), "未命名"));
                }
                infoUI.transform.SetParent(CommonUtils.IsImportObj());
                infoUI.transform.localScale = Vector3.one;
                // The plan center is lifted to (x, 0, y), projected through the main camera to
                // screen space, and converted with TurnToUGUI.
                infoUI.transform.localPosition = ShareFunction.TurnToUGUI(Camera.main.WorldToScreenPoint(new Vector3(roomsInfos[index].uiPos.x, 0, roomsInfos[index].uiPos.y)));
                Text nameText = infoUI.transform.Find("name").GetComponent<Text>();
                nameText.gameObject.SetActive(showRoom);
                nameText.text = roomsInfos[index].roomName;
                Text areaText = infoUI.transform.Find("area").GetComponent<Text>();
                areaText.gameObject.SetActive(shouArea);
                // The area is formatted to two decimals, e.g. 12.3456 becomes "12.35m²".
                string area = Polygon.Area(points).ToString("f2");
                areaText.text = area + "m²";
                GameObject walls = new GameObject("walls");
                walls.transform.SetParent(roomObj.transform);
                for (int wallNum = 0; wallNum < roomGroup.Value[roomNum].Count; wallNum++)
                {
                    // Unlike outer walls, this name has no house number, so MatData.yzInfo matches
                    // room walls by room and wall number alone.
                    string wallName = "Room" + roomNum + "wall" + wallNum; //wallName=Room0wall0
                    GameObject wall = roomGroup.Value[roomNum][wallNum].CreateWall(wallName, DHConfig.wallMat3D);
                    wall.AddComponent<ObjectMeta>().index = index;
                    wall.transform.SetParent(walls.transform);
                    wall.layer = LyMgr.L_WallLayer;
                    wall.tag = "WALL";
                    if (MatData.yzInfo.ContainsKey(wallName))
                    {
                        FloorTileMng.SetMat(MatData.yzInfo[wallName], wall);
                    }
                }
                // For example "Room2_Floor". The roof below also looks up its material under this
                // name.
                string floorName = roomObj.name + "_Floor";
                GameObject floor = MeshGenerator.T_Plane(points, 0, false, floorName, DHConfig.floorMat);
                floor.AddComponent<ObjectMeta>().index = index;
                floor.layer = LayerMask.NameToLayer("FloorLayer");
                floor.tag = "FLOOR";
                if (MatData.yzInfo.ContainsKey(floorName))
                {
                    FloorTileMng.SetMat(MatData.yzInfo[floorName], floor);
                }
                // Floors are parented under HouseFloor beneath ROOT, not under the room object.
                if (DrawHouseUnit.houseFL == null)
                {
                    DrawHouseUnit.houseFL = new GameObject("HouseFloor").transform;
                    DrawHouseUnit.houseFL.SetParent(Root());
                }
                floor.transform.SetParent(DrawHouseUnit.houseFL);
                // The key is free because every old floor was removed from floorObjs above.
                floorObjs.Add(new Point(houseNum, roomNum), floor);

                //创建屋顶
                string roofName = "roof" + roomNum;
                // The roof is extruded 0.01 thick from the outline and then lifted to wall height.
                GameObject roof = MeshGenerator.T_Extrude(points, null, 0.01f, DHConfig.roofMat, roofName);
                // PolygonInfo receives the outline as world points on y = 0.
                List<Vector3> v = new List<Vector3>(roomGroup.Value[roomNum].Count);
                for (int i = 0; i < roomGroup.Value[roomNum].Count; i++)
                {
                    v.Add(new Vector3(roomGroup.Value[roomNum][i].p1.x, 0, roomGroup.Value[roomNum][i].p1.y));
                }
                roof.AddComponent<PolygonInfo>().polygon = v;
                roof.transform.Translate(0, DHConfig.wallHeight, 0);
                roof.AddComponent<ObjectMeta>();
                roof.layer = LyMgr.L_RoofLayer;
                roof.tag = "roof";
                roof.transform.SetParent(roomObj.transform);
                roofObjs.Add(new Point(houseNum, roomNum), roof);
                if (MatData.yzInfo.ContainsKey(floorName))
                {
                    FloorTileMng.SetMat(MatData.yzInfo[floorName], roof);
                }
            }
        }

        // The stale records' labels were already destroyed in RefreshRoomInfo.
        foreach (var index in removeList)
        {
            roomsInfos.Remove(index);
        }
        // The previous floors are destroyed last, after the new ones exist.
        foreach (var item in floorToDel)
        {
            GameObject.Destroy(item.Value);
        }
        floorToDel.Clear();
    }

    ///清空
    public static void Clear()
    {
        // Destroying ROOT takes the houses and floors parented beneath it. The labels hang under
        // CommonUtils.IsImportObj, so they are destroyed separately. Unlike a refresh, this drops
        // roomsInfos, so custom names are lost.
        if (ROOT)
            GameObject.Destroy(ROOT.gameObject);
        houses.Clear();
        rooms.Clear();
        roofObjs.Clear();
        floorObjs.Clear();
        outWallGap.Clear();
        foreach (var item in sizeLineUi)
        {
            GameObject.Destroy(item.Key);
        }
        sizeLineUi.Clear();
        foreach (var text in roomsInfos)
        {
            GameObject.Destroy(text.Value.uiObj);
        }
        roomsInfos.Clear();
    }

    ///刷新房间信息记录
    private static HashSet<Point> RefreshRoomInfo()
    {
        // Every current index is returned, and the caller removes the ones it rebuilds.
        HashSet<Point> removeRoomIndex = new HashSet<Point>();
        foreach (var roomInfo in roomsInfos)
        {
            removeRoomIndex.Add(roomInfo.Key);
            GameObject.Destroy(roomInfo.Value.uiObj);//房间info
            roomInfo.Value.uiPos = null;
        }
        return removeRoomIndex;
    }
    /// <summary>
    /// Toggles whole label objects, independently of the name and area child toggles.
    /// </summary>
    public static void SetRoomUIActive(bool b)     //控制房间面积文字与尺寸文字的显隐
    {
        UIactive = b;
        foreach (var info in roomsInfos)
        {
            info.Value.uiObj.SetActive(b);
        }
        foreach (var info in sizeLineUi)
        {
            info.Key.SetActive(b);
        }
    }
    /// /// 以下四个function是控制面板上开关的开关状态
    public static void OnShowRoom(bool b)
    {
        // Returns early when nothing changes, so the children are touched only on a real switch.
        if (showRoom == b) return;
        showRoom = b;
        foreach (var info in roomsInfos)
        {
            info.Value.uiObj.transform.Find("name").gameObject.SetActive(b);
        }
    }
    public static void OnShowArea(bool b)
    {
        if (shouArea == b) return;
        shouArea = b;
        foreach (var info in roomsInfos)
        {
            info.Value.uiObj.transform.Find("area").gameObject.SetActive(b);
        }
    }
    /// <summary>
    /// 屋顶显隐设置(2.5D视图开关)
    /// </summary>
    public static void RoofVisible(bool b)
    {
        // Past this check b differs from the state, so flipping it sets roofVisible to b. Roofs
        // built at 2.9 move to 0.9 when hidden and back to 2.9 when shown.
        if (b == roofVisible)
            return;
        roofVisible = !roofVisible;
        if (b)
        {
            foreach (var item in roofObjs)
            {
                item.Value.transform.Translate(0, 2f, 0);
            }
        }
        else
        {
            foreach (var item in roofObjs)
            {
                item.Value.transform.Translate(0, -2f, 0);
            }
        }
    }

    /// <summary>
    /// 房顶设置（关闭屋顶开关）
    /// </summary>
    public static void SetRoofActive(bool b)
    {
        // Activation only; this does not touch roofVisible or the roof height.
        foreach (var item in roofObjs)
        {
            item.Value.SetActive(b);
        }
    }

    //房间命名---------------------------------
    /// <summary>
    /// 获取房间名
    /// </summary>
    public static string GetRoomName(Point index)
    {
        // Reads the label text, which On_Mess and Regain keep equal to roomName. An unknown or
        // null index gives the default name.
        if (index != null && roomsInfos.ContainsKey(index))
        {
            return roomsInfos[index].uiObj.transform.Find("name").GetComponent<Text>().text;
        }
        return "未命名";
    }

    public static void CreateSizeLineUI(Vector3 p1, Vector3 p2)
    {
        GameObject sizeLine = GameObject.Instantiate(Resources.Load<GameObject>("WallLine2D/Text"));
        // Distance times 1000, rounded; e.g. a length of 3.2456 shows "3246".
        sizeLine.GetComponent<Text>().text = Mathf.RoundToInt(Vector3.Distance(p1, p2) * 1000).ToString();
        sizeLine.transform.SetParent(CommonUtils.IsImportObj());
        sizeLine.transform.localScale = Vector3.one / 2;
        // The midpoint is stored so the label can be placed at the segment's center.
        sizeLineUi.Add(sizeLine, (p1 + p2) / 2);
        sizeLine.transform.localPosition = ShareFunction.TurnToUGUI(Camera.main.WorldToScreenPoint(sizeLineUi[sizeLine]));
    }
    /// <summary>
    /// Each Open subscribes On_Mess once, and CloseRoomPanel removes it. Opening twice without
    /// closing subscribes it twice.
    /// </summary>
    public static void OpenRoomPanel(Point index)
    {
        CommInter.OnOpenWindow(PanelName.UIRoomPanel, null, true, null);
        roomIDX = index;
        GameMessage<MessageDef.OnRoomName>.msgHandler += On_Mess;
    }
    public static void CloseRoomPanel()
    {
        CommInter.OnCloseWindow(PanelName.UIRoomPanel, true);
        roomIDX = null;
        GameMessage<MessageDef.OnRoomName>.msgHandler -= On_Mess;
    }
    private static void On_Mess(MessageDef.OnRoomName info)
    {
        if (roomIDX != null && roomsInfos.ContainsKey(roomIDX))
        {
            // Updates the stored name and the label together so that GetRoomName and SaveData
            // agree.
            roomsInfos[roomIDX].roomName = info.arg_name;
            roomsInfos[roomIDX].uiObj.transform.Find("name").GetComponent<Text>().text = roomsInfos[roomIDX].roomName;
        }
    }

    /// <summary>
    /// 保存房间信息（自定义房间名）
    /// </summary>
    public static List<Info> SaveData()
    {
        // Saves one entry per room record, including rooms still carrying the default name.
        List<Info> data = new List<Info>();
        foreach (var info in roomsInfos)
        {
            data.Add(new Info(info.Key, info.Value.roomName));
        }
        return data;
    }
    /// <summary>
    /// 恢复房间信息
    /// </summary>
    public static void Regain(LitJson.JsonData data)
    {
        // Expects an array of objects with hi, ri and name. Entries whose index has no record are
        // skipped, so this only has effect after RefreshHouses has created the records.
        for (int i = 0; i < data.Count; i++)
        {
            Point p = new Point(int.Parse(data[i]["hi"].ToString()), int.Parse(data[i]["ri"].ToString()));
            if (roomsInfos.ContainsKey(p))
            {
                roomsInfos[p].roomName = data[i]["name"].ToString();
                roomsInfos[p].uiObj.transform.Find("name").GetComponent<Text>().text = roomsInfos[p].roomName;
            }
        }
    }
}
/// <summary>
/// Materials are cloned from Resources when the type initializes, so recoloring them leaves the
/// loaded assets unchanged.
/// </summary>
public class DHConfig
{
    public static Material wallMat2D = GameObject.Instantiate(Resources.Load<Material>("Materials/Standard"));
    public static Material wallMat3D;
    public static readonly float wallWidth = 0.12f;
    public static readonly float wallHeight = 2.9f;
    /// <summary>
    /// Slightly above wall height: 2.9 + 0.005 = 2.905.
    /// </summary>
    public static readonly float pointHight = wallHeight + 0.005f;
    public static readonly float slOffset = 1.7f;
    public static readonly float slct1 = 0.15f;
    public static readonly float slct2 = 0.1f;
    public static Material floorMat = GameObject.Instantiate(Resources.Load<Material>("Materials/Standard"));
    public static Material roofMat = GameObject.Instantiate(Resources.Load<Material>("Materials/Standard"));
    public static Material matAttackLine = GameObject.Instantiate(Resources.Load<Material>("Materials/Gizm"));
    public static Material matDrawLine = GameObject.Instantiate(Resources.Load<Material>("Materials/Gizm"));
    public static Material matDragLine;
    public static Material gridMat = GameObject.Instantiate(Resources.Load<Material>("Materials/gridMat"));
    public static Material sizeLineMat = GameObject.Instantiate(Resources.Load<Material>("Materials/Gizm"));
    public static Material pointMat = GameObject.Instantiate(Resources.Load<Material>("Materials/point_center"));
    //墙扣住数，墙不会重合
    public static readonly float InnerOutsideDis = 0.6f;
    //吸附亮起
    public static Color32 pointWarrning = new Color32(225, 184, 50, 255);


    private static bool initialed = false;
    /// <summary>
    /// Guarded by a flag so it runs once. wallMat2D is recolored first, then cloned into wallMat3D,
    /// which gets a lighter color.
    /// </summary>
    public static void Initial()
    {
        if (initialed)
            return;
        wallMat2D.color = new Color32(100, 100, 100, 255);
        wallMat3D = GameObject.Instantiate(wallMat2D);
        wallMat3D.color = new Color32(210, 210, 210, 255);
        floorMat.color = new Color32(230, 230, 230, 255);
        floorMat.mainTexture = GameObject.Instantiate(Resources.Load<Texture>("YiGui/Model/Materials/Color_3"));

        roofMat.SetColor("_Color", new Color32(200, 200, 200, 255));
        roofMat.SetFloat("_Metallic", 0.05f);
        roofMat.SetFloat("_Glossiness", 0.01f);
        sizeLineMat.color = new Color32(0, 0, 0, 255);
        // The drag-line material uses Hidden/Internal-Colored and is flagged HideAndDontSave.
        Shader shader = Shader.Find("Hidden/Internal-Colored");
        matDragLine = new Material(shader);
        matDragLine.hideFlags = HideFlags.HideAndDontSave;
        matDragLine.color = new Color32(100, 100, 100, 255);
        matDrawLine.color = new Color32(178, 194, 234, 255);
        matAttackLine.color = new Color32(0, 0, 0, 255);
        // Frees loaded assets that are no longer referenced once the clones exist.
        Resources.UnloadUnusedAssets();
        initialed = true;
    }

}
