/*
 * Creates doors, windows and wall holes, snaps them to the nearest wall while the left button is
 * held, cuts their hole, saves and restores them, and switches their parts between the 2D view and
 * the other views. New and CreateDW build the object through Create and start Place. Place moves
 * it through Follow, NearestWall and Attach. On release it keeps the object in dwObjs and rebuilds
 * the hole with Refit, deletes it, or puts it back on its starting wall. Commodity models arrive
 * through DownLoadObj, which scales them into the opening. The static fields placing, drag, root
 * and dwObjs are shared by all these calls and reset by Clean.
 */
using System.Collections;
using System.Collections.Generic;
using AnalyticGeometry2D;
using LitJson;
using script.common;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 门窗管理器：创建门窗(内置或商品库下载)、吸附到墙上开洞、列表、保存与还原、2D显隐
/// </summary>
public static class DWMng
{
    /// <summary> 门窗的保存记录 </summary>
    public class Info
    {
        /// <summary>
        /// Stays "1" in every record, and SaveData writes it into the JSON of each goods entry.
        /// </summary>
        public string isDW = "1";
        public string goodID;
        public string name0;
        public string layer;
        public string type;
        /// <summary>
        /// Position, Euler angles and scale of the root node that Create makes as the parent of
        /// DWinfo, kept as strings.
        /// </summary>
        public string px, py, pz, rx, ry, rz, sx, sy, sz;
        public string length;
        public string height;
        public string hfg;
        public string width;
        public string FloorLayer;

        /// <summary>
        /// Reads the transform of dw's parent, so dw must still sit under its root node. layer and
        /// type both take dw.type. length is twice HalfLentgh, so a half length of 0.45 gives
        /// "0.9". FloorLayer tags the current floor, and Restore compares it with the floor it runs
        /// on.
        /// </summary>
        public Info(DWinfo dw)
        {
            Transform root = dw.transform.parent;
            goodID = dw.goodID.ToString();
            name0 = dw.name0;
            layer = type = dw.type;
            px = root.position.x.ToString(); py = root.position.y.ToString(); pz = root.position.z.ToString();
            rx = root.eulerAngles.x.ToString(); ry = root.eulerAngles.y.ToString(); rz = root.eulerAngles.z.ToString();
            sx = root.localScale.x.ToString(); sy = root.localScale.y.ToString(); sz = root.localScale.z.ToString();
            length = (dw.HalfLentgh * 2).ToString();
            height = dw.height.ToString();
            hfg = dw.heightFromGround.ToString();
            width = dw.width.ToString();
            FloorLayer = "FloorLayer" + OrderMgr.floorID;
        }
        /// <summary>
        /// A missing or null key takes the default. type falls back to the value already read for
        /// layer, and width falls back to the configured wall width. An empty FloorLayer lets
        /// Restore build the object on any floor.
        /// </summary>
        public Info(JsonData json)
        {
            goodID = Get(json, "goodID", "0");
            name0 = Get(json, "name0", "dk");
            layer = Get(json, "layer", "0");
            type = Get(json, "type", layer);
            px = Get(json, "px", "0"); py = Get(json, "py", "0"); pz = Get(json, "pz", "0");
            rx = Get(json, "rx", "0"); ry = Get(json, "ry", "0"); rz = Get(json, "rz", "0");
            sx = Get(json, "sx", "1"); sy = Get(json, "sy", "1"); sz = Get(json, "sz", "1");
            length = Get(json, "length", "0");
            height = Get(json, "height", "0");
            hfg = Get(json, "hfg", "0");
            width = Get(json, "width", DHConfig.wallWidth.ToString());
            FloorLayer = Get(json, "FloorLayer", string.Empty);
        }
        static string Get(JsonData json, string key, string def)
        {
            return ReadJSON.ContainsKey(json, key) && json[key] != null ? json[key].ToString() : def;
        }
    }

    /// <summary> 门窗种类：源文件名、商品layer、默认长、高、离地高 </summary>
    class Kind
    {
        public string name0, layer;
        public float length, height, ground;
        public Kind(string n, string l, float len, float h, float g) { name0 = n; layer = l; length = len; height = h; ground = g; }
    }
    /// <summary>
    /// KindOf matches either column, by name0 or by layer. The last entry, the wall hole, is the
    /// fallback for unknown keys, so it must stay last.
    /// </summary>
    static readonly Kind[] kinds =
    {
        new Kind("dkm", "41", 0.9f, 2.1f, 0),    //单开门
        new Kind("skm", "42", 1.5f, 2.1f, 0),    //双开门
        new Kind("tlm", "43", 1.8f, 2.2f, 0),    //推拉门
        new Kind("fc", "51", 1.2f, 1.5f, 0.9f),  //平开窗
        new Kind("pw", "52", 1.8f, 1.6f, 0.5f),  //飘窗
        new Kind("ldc", "53", 2.0f, 2.4f, 0),    //落地窗
        new Kind("dk", "0", 0.9f, 2.05f, 0),     //墙洞
    };
    /// <summary> 吸附墙的距离 </summary>
    static readonly float attachDis = 0.5f;
    /// <summary>
    /// A restored length below this is not applied, and the prefab or Layout length stays.
    /// </summary>
    static readonly float minLength = 0.3f;

    /// <summary>
    /// Set by Place while an object is moving. It is cleared on release and by Clean.
    /// </summary>
    public static bool drag;
    public static List<DWinfo> dwObjs = new List<DWinfo>();
    static bool uiVisible = true;
    /// <summary> 正在从工具栏/商品库放置的新门窗 </summary>
    static DWinfo placing;
    static Transform root;
    /// <summary>
    /// Grows with each Create and is never reset, so root node names stay unique ("dkm_0",
    /// "dkm_1"). Refit finds the hole frame by that name.
    /// </summary>
    static int serial;

    #region 创建
    public static void DanKdoor(BaseEventData data) { New("dkm"); }
    public static void ShuangKdoor(BaseEventData data) { New("skm"); }
    public static void TuiLadoor(BaseEventData data) { New("tlm"); }
    public static void RectWindow(BaseEventData data) { New("fc"); }
    public static void PiaoWindow(BaseEventData data) { New("pw"); }
    public static void LuoDiWindow(BaseEventData data) { New("ldc"); }
    /// <summary> 墙洞 </summary>
    public static void WallHole() { New("dk"); }

    /// <summary> 商品库的门窗：生成门窗跟随鼠标，同时下载模型 </summary>
    public static void CreateDW(int goodsId, string layer)
    {
        // The commodity layer picks the kind, so "52" gives the bay window and an unknown layer
        // gives a wall hole. Placement and download run as separate coroutines. The Info snapshot
        // is taken now, before the object has moved.
        DWinfo dw = New(KindOf(layer).name0);
        dw.goodID = goodsId;
        GameObject pBar = CommonUtils.LoadProgressbar(goodsId, goodsId.ToString(), layer);
        if (pBar)
        {
            pBar.transform.position = dw.transform.parent.position;
        }
        SystemEvt.StartCoroutineAction(DownLoadObj(goodsId, dw.transform.parent, dw, new Info(dw), pBar));
    }

    /// <summary>
    /// Starts Place with isNew set, so the object follows the mouse at once for as long as the
    /// button is held, with no offset.
    /// </summary>
    static DWinfo New(string name0)
    {
        DWinfo dw = Create(KindOf(name0));
        SystemEvt.StartCoroutineAction(Place(dw, new Point(0, 0), true));
        return dw;
    }

    /// <summary>
    /// "fc" and "51" both return the casement window. A key matching nothing returns the last kind.
    /// </summary>
    static Kind KindOf(string key)
    {
        for (int i = 0; i < kinds.Length; i++)
        {
            if (kinds[i].name0 == key || kinds[i].layer == key)
                return kinds[i];
        }
        return kinds[kinds.Length - 1];
    }

    /// <summary> 生成门窗: 根节点(墙上位置) 子0=DWinfo(门洞构件) 其余=模型 </summary>
    static DWinfo Create(Kind kind)
    {
        // The shared "DoorWindow" node is made on first use under the house root. Clean destroys
        // it and nulls it, so the next Create makes a new one.
        if (root == null)
        {
            root = new GameObject("DoorWindow").transform;
            root.SetParent(HouseMng.Root());
        }
        GameObject parent = new GameObject(kind.name0 + "_" + serial++);
        parent.transform.SetParent(root);
        // Loads the prefab "DoorWindow/<name0>" from Resources and adds a DWinfo if the prefab has
        // none.
        GameObject obj = Object.Instantiate(Resources.Load<GameObject>("DoorWindow/" + kind.name0));
        obj.name = kind.name0;
        obj.transform.SetParent(parent.transform, false);
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localRotation = Quaternion.identity;
        DWinfo dw = obj.GetComponent<DWinfo>() ?? obj.AddComponent<DWinfo>();
        dw.name0 = kind.name0;
        dw.type = kind.layer;
        dw.Init();
        // A half length near zero after Init means the prefab's end points were not placed, so
        // Layout places them from the kind's defaults.
        if (dw.HalfLentgh < 0.01f)
        {
            Layout(dw, kind);
        }
        dw.p0.gameObject.SetActive(false);
        dw.p1.gameObject.SetActive(false);
        // Applies the current view mode at once, so an object made outside 2D starts with its
        // collider off.
        Visible(dw);
        return dw;
    }

    /// <summary> 没有美术资源时按种类摆放骨骼点和碰撞盒 </summary>
    static void Layout(DWinfo dw, Kind kind)
    {
        // End points go at plus or minus half the length (±0.45 for "dkm"), v1/v2 go on one wall
        // face and v3/v4 on the other. Init runs again so DWinfo reads the new points. The box
        // spans the whole wall height plus 0.1 and is centred at half its height.
        float w = DHConfig.wallWidth;
        dw.p0.localPosition = new Vector3(-kind.length / 2, 0, 0);
        dw.p1.localPosition = new Vector3(kind.length / 2, 0, 0);
        dw.v1.localPosition = dw.v2.localPosition = new Vector3(0, 0, -w / 2);
        dw.v3.localPosition = dw.v4.localPosition = new Vector3(0, 0, w / 2);
        dw.Init();
        dw.height = kind.height;
        dw.heightFromGround = kind.ground;
        BoxCollider box = dw.GetComponent<BoxCollider>() ?? dw.gameObject.AddComponent<BoxCollider>();
        box.size = new Vector3(kind.length, DHConfig.wallHeight + 0.1f, w);
        box.center = new Vector3(0, box.size.y / 2, 0);
    }
    #endregion

    #region 拖拽吸附
    /// <summary> 按下门窗后拖动 </summary>
    public static IEnumerator FixDW(DWinfo dw, Point offset)
    {
        // Drags an object that already exists: Place with isNew false.
        return Place(dw, offset, false);
    }

    static IEnumerator Place(DWinfo dw, Point offset, bool isNew)
    {
        // A press on the object still being placed from the toolbar does not start a second loop.
        if (!isNew && placing == dw)
            yield break;
        if (isNew)
            placing = dw;
        Transform parent = dw.transform.parent;
        Vector3 startPos = parent.position;
        Quaternion startRot = parent.rotation;
        DHEdge startWall = dw.wall;
        Vector3 mouse = Input.mousePosition;
        // A new object starts illegal until Follow attaches it. An object that already sits on a
        // wall starts legal.
        bool legal = !isNew && startWall != null;
        // A new object moves at once. An existing one moves only after the mouse has travelled
        // more than 3 pixels, since the check is squared distance > 9.
        drag = isNew;
        CameraCtr.moveCamera = CameraCtr.MoveCamera.close;
        while (Input.GetMouseButton(0))
        {
            // Stops if the object was destroyed during the loop, for example by Clean.
            if (!dw)
                break;
            if (!drag && (Input.mousePosition - mouse).sqrMagnitude > 9)
                drag = true;
            if (drag)
                legal = Follow(dw, offset);
            yield return null;
        }
        if (placing == dw)
            placing = null;
        CameraCtr.moveCamera = CameraCtr.MoveCamera.open;
        // A click without movement ends here and leaves the object untouched.
        if (!dw || !drag)
            yield break;
        drag = false;   // a drag selects nothing: the next click on the door opens its menu
        dw.UnSelecte();
        // The object is kept only if it is attached, CalcHole accepted the spot, and the button
        // was not released over UI. It is added to dwObjs once.
        if (dw.curAttach != null && legal && !ShareFunction.CheckGuiRaycastObjects())
        {
            if (!dwObjs.Contains(dw))
                dwObjs.Add(dw);
            Refit(dw);
        }
        else if (isNew || startWall == null)
        {
            // A new object, or one that had no wall before the drag, is deleted when dropped in an
            // illegal spot.
            dw.OnDel();
        }
        else
        {
            // Otherwise the object goes back: the hole is closed on the current wall, the saved
            // transform is restored, and the object is reattached to its starting wall and its
            // hole rebuilt.
            if (dw.wall != null)
                dw.CalcHole(dw.wall, null);
            parent.position = startPos;
            parent.rotation = startRot;
            Attach(dw, startWall);
            Refit(dw);
        }
    }

    /// <summary> 跟随鼠标，靠近墙时吸附；return 合不合法 </summary>
    static bool Follow(DWinfo dw, Point offset)
    {
        // No camera or no floor hit returns false and leaves the position as it was.
        if (Camera.main == null)
            return false;
        RaycastHit hit;
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        if (!Physics.Raycast(ray, out hit, float.PositiveInfinity, 1 << LyMgr.L_FloorLayer | 1 << LyMgr.L_DiMianLayer))
            return false;
        // The offset is applied on the ground plane: offset.y moves world z.
        Vector2 p = new Vector2(hit.point.x + offset.x, hit.point.z + offset.y);
        Vector2 foot;
        DHEdge wall = NearestWall(p, out foot);
        Transform parent = dw.transform.parent;
        // With no wall within attachDis, the hole on any previous wall is closed and the object
        // floats at floor height y = 0, illegal.
        if (wall == null)
        {
            if (dw.wall != null)
                dw.CalcHole(dw.wall, null);
            dw.wall = dw.curAttach = null;
            parent.position = new Vector3(p.x, 0, p.y);
            return false;
        }
        // When the object moves to another wall, the hole in the old wall is closed first.
        if (dw.wall != null && dw.wall != wall)
            dw.CalcHole(dw.wall, null);
        parent.position = new Vector3(foot.x, 0, foot.y);
        return Attach(dw, wall);
    }

    /// <summary> 门窗朝向墙的方向，记录墙并开洞 </summary>
    static bool Attach(DWinfo dw, DHEdge wall)
    {
        Transform parent = dw.transform.parent;
        // The Atan2 angle is negated because a positive y rotation turns clockwise seen from
        // above. A wall from (0,0) to (0,1) gives -90, which turns local x onto +z. The check uses
        // the right axis from before the turn, so 180 is added to keep the side the object already
        // faces.
        Vector3 dir = new Vector3(wall.p2.x - wall.p1.x, 0, wall.p2.y - wall.p1.y);
        float angle = -Mathf.Atan2(dir.z, dir.x) * Mathf.Rad2Deg;
        if (Vector3.Dot(parent.right, dir) < 0)
            angle += 180;
        parent.rotation = Quaternion.Euler(0, angle, 0);
        dw.wall = dw.curAttach = wall;
        dw.SetWidth(wall);
        // CalcHole's result is the legality that Place and Follow use.
        return dw.CalcHole(wall, wall);
    }

    static DHEdge NearestWall(Vector2 p, out Vector2 foot)
    {
        // Only walls closer than attachDis can win. The foot must fall inside the segment (t from
        // 0 to 1), and walls shorter than 1 cm are skipped. Point (0.5, 0.3) and wall (0,0)–(2,0)
        // give t = 0.25, foot (0.5, 0) and distance 0.3, so the wall is chosen. With no wall, foot
        // stays p.
        DHEdge best = null;
        float min = attachDis;
        foot = p;
        foreach (Edge e in DrawHouseUnit.unique.allEdges.Values)
        {
            DHEdge de = e as DHEdge;
            if (de == null)
                continue;
            Vector2 a = new Vector2(de.p1.x, de.p1.y), b = new Vector2(de.p2.x, de.p2.y);
            float len2 = (b - a).sqrMagnitude;
            if (len2 < 0.0001f)
                continue;
            float t = Vector2.Dot(p - a, b - a) / len2;
            if (t < 0 || t > 1)
                continue;
            Vector2 f = a + (b - a) * t;
            float d = Vector2.Distance(f, p);
            if (d < min)
            {
                min = d;
                best = de;
                foot = f;
            }
        }
        return best;
    }

    /// <summary> 重新生成洞和洞框(拖拽、拉伸、换模型之后) </summary>
    public static void Refit(DWinfo dw)
    {
        // Does nothing for an object that is off every wall.
        if (!dw || dw.wall == null)
            return;
        Transform parent = dw.transform.parent;
        // Runs backwards because DestroyImmediate removes the child at once and shifts the later
        // indices.
        for (int i = dw.transform.childCount - 1; i >= 0; i--)
        {
            if (dw.transform.GetChild(i).name == "holeBox")
                Object.DestroyImmediate(dw.transform.GetChild(i).gameObject);
        }
        // With no model, an empty "frame" object under the root node stands in as dwOBJ.
        if (!dw.dwOBJ)
        {
            dw.dwOBJ = new GameObject("frame");
            dw.dwOBJ.transform.SetParent(parent, false);
        }
        // Removes any earlier child named by the root name plus "holeFrame", then calls
        // InitialHole with the width and root name.
        Transform old = dw.dwOBJ.transform.Find(parent.name + "holeFrame");
        if (old)
            Object.DestroyImmediate(old.gameObject);
        dw.InitialHole(dw.width, parent.name);
    }
    #endregion

    #region 下载模型
    /// <summary> 下载门窗商品模型，放进门窗根节点并适配门洞大小 </summary>
    public static IEnumerator DownLoadObj(int goodID, Transform parent, DWinfo dw, Info info, GameObject pBar)
    {
        // Steps Model.Get once per end of frame. Its last Current must be a DownModel, and
        // anything else ends the download with only the progress bar destroyed.
        if (pBar)
            pBar.SetActive(true);
        var e = Model.Get(goodID, pBar);
        while (e.MoveNext())
        {
            yield return Message_Deal.IEwaitForEndOfFrame;
        }
        Model.DownModel model = e.Current as Model.DownModel;
        if (pBar)
            Object.Destroy(pBar);
        if (model == null)
            yield break;
        // If the object was deleted during the download, for example dropped illegally, the model
        // is destroyed.
        if (!parent || !dw)
        {
            Object.Destroy(model.gameObject);
            yield break;
        }
        string layer = model.json["layer"].ToString();
        GameObject obj = AxisConversion.ResetCenterPosition(model.gameObject, layer);
        if (dw.dwOBJ && !dw.dwOBJ.GetComponent<ModelInfo>())
            Object.DestroyImmediate(dw.dwOBJ);
        obj.transform.SetParent(parent, false);
        obj.transform.localPosition = new Vector3(0, dw.heightFromGround, 0);
        obj.transform.localRotation = Quaternion.identity;
        Vector3 size = obj.GetComponent<BoxCollider>().size;
        // Each axis is scaled so the collider fills the opening: length 0.9 against a collider 1.8
        // wide gives 0.5.
        obj.transform.localScale = new Vector3(Fit(dw.HalfLentgh * 2, size.x), Fit(dw.height, size.y), Fit(dw.width, size.z));
        // The name is a fresh GUID, "&" and the commodity id.
        obj.name = ShareFunction.GetGUID() + "&" + model.json["id"].ToString();
        obj.tag = "model";
        ReceiveMessage.SetCompont(obj, layer);

        dw.goodID = goodID;
        dw.json = model.json;
        dw.type = layer;
        dw.dwOBJ = obj;
        // Refit runs after dwOBJ is the model, so the hole is rebuilt for it. Visible then hides
        // the parts if the view is not 2D.
        Refit(dw);
        Visible(dw);

        ModelInfo modelInfo = obj.GetComponent<ModelInfo>() ?? obj.AddComponent<ModelInfo>();
        modelInfo.info.json = model.json;
        modelInfo.info.type = layer;
        modelInfo.info.size = size;
        // The thumbnail texture loads afterwards and is stored only if the ModelInfo still exists.
        var t = MatData.GetTextur(model.json["img"].ToString());
        while (t.MoveNext())
        {
            yield return Message_Deal.IEwaitForEndOfFrame;
        }
        if (modelInfo)
            modelInfo.info.m_texture = t.Current as Texture2D;
    }

    static float Fit(float want, float size)
    {
        // A collider size that is tiny, NaN or infinite leaves that axis unscaled at 1.
        return size > 0.001f && !float.IsNaN(size) && !float.IsInfinity(size) ? want / size : 1;
    }
    #endregion

    #region 保存与还原
    /// <summary> 户型数据里的门窗(没有商品的门窗和墙洞) </summary>
    public static object SaveHoleData()
    {
        // Only objects with goodID 0 (built-in kinds and holes) are listed here. Destroyed entries
        // are skipped.
        List<Info> list = new List<Info>();
        for (int i = 0; i < dwObjs.Count; i++)
        {
            if (dwObjs[i] && dwObjs[i].goodID == 0)
                list.Add(new Info(dwObjs[i]));
        }
        return list;
    }

    /// <summary> 商品清单追加门窗商品 id|数量|[{...,"isDW":"1"}] </summary>
    public static string SaveData(string goodsStr)
    {
        // Commodity objects are grouped by goodID. Two doors of id 12 append "12|2|[{...},{...}]",
        // with ";" before it if the string is not empty. Group order follows the dictionary.
        Dictionary<int, List<string>> goods = new Dictionary<int, List<string>>();
        for (int i = 0; i < dwObjs.Count; i++)
        {
            if (!dwObjs[i] || dwObjs[i].goodID == 0)
                continue;
            if (!goods.ContainsKey(dwObjs[i].goodID))
                goods.Add(dwObjs[i].goodID, new List<string>());
            goods[dwObjs[i].goodID].Add(JsonMapper.ToJson(new Info(dwObjs[i])));
        }
        string str = goodsStr ?? string.Empty;
        foreach (var item in goods)
        {
            if (str.Length > 0)
                str += ";";
            str += item.Key + "|" + item.Value.Count + "|[" + string.Join(",", item.Value.ToArray()) + "]";
        }
        return str;
    }

    /// <summary> 还原门窗；每个完成后 dwCount-1 count+1 </summary>
    public static void RestoreDW(List<Info> list)
    {
        // Each record gets its own coroutine. Records with goodID "0" raise the total, since they
        // are not counted in it yet.
        for (int i = 0; i < list.Count; i++)
        {
            Info info = list[i];
            if (info.goodID == "0")
            {
                //户型里的门窗没有计入总数
                RegainHouseMgr.toltal += 1;
            }
            SystemEvt.StartCoroutineAction(Restore(info));
        }
    }

    static IEnumerator Restore(Info info)
    {
        // A record from another floor is not built, but it still counts as done below.
        if (info.FloorLayer == string.Empty || info.FloorLayer == "FloorLayer" + OrderMgr.floorID)
        {
            DWinfo dw = Create(KindOf(info.name0));
            Transform parent = dw.transform.parent;
            parent.position = new Vector3(float.Parse(info.px), float.Parse(info.py), float.Parse(info.pz));
            parent.eulerAngles = new Vector3(float.Parse(info.rx), float.Parse(info.ry), float.Parse(info.rz));
            float length = float.Parse(info.length);
            // Lengths below minLength and heights of zero or less keep the kind's defaults.
            if (length >= minLength)
                dw.SetLength(length);
            if (float.Parse(info.height) > 0)
                dw.height = float.Parse(info.height);
            dw.heightFromGround = float.Parse(info.hfg);
            dw.type = info.layer;
            dw.goodID = int.Parse(info.goodID);
            Vector2 foot;
            // The wall is found again near the stored position. If none lies within attachDis, the
            // root node is destroyed and the record is not listed.
            DHEdge wall = NearestWall(new Vector2(parent.position.x, parent.position.z), out foot);
            if (wall != null)
            {
                Attach(dw, wall);
                dwObjs.Add(dw);
                Refit(dw);
                if (dw.goodID != 0)
                {
                    // A commodity object counts as done only after its model download finishes.
                    yield return DownLoadObj(dw.goodID, parent, dw, info, null);
                }
            }
            else
            {
                Object.Destroy(parent.gameObject);
            }
        }
        // Runs for every record, whether it was built, skipped or dropped, so the progress always
        // reaches the total.
        RegainHouseMgr.dwCount -= 1;
        RegainHouseMgr.count += 1;
        Alchemy.UFrame.IsWaitForProgressEvt?.Invoke(RegainHouseMgr.count, RegainHouseMgr.toltal);
    }

    /// <summary> 清空门窗 </summary>
    public static void Clean()
    {
        // Holes are closed on their walls before the list is cleared and the root node destroyed.
        for (int i = 0; i < dwObjs.Count; i++)
        {
            if (dwObjs[i] && dwObjs[i].wall != null)
                dwObjs[i].CalcHole(dwObjs[i].wall, null);
        }
        dwObjs.Clear();
        if (root)
            Object.Destroy(root.gameObject);
        root = null;
        placing = null;
        drag = false;
    }
    #endregion

    #region 显隐
    /// <summary> 2D下显示门窗构件并可编辑，其它视图只显示门窗模型 </summary>
    public static void UI_Visible(bool b)
    {
        // Stores the mode for later Creates and applies it again to each listed object.
        uiVisible = b;
        for (int i = 0; i < dwObjs.Count; i++)
        {
            Visible(dwObjs[i]);
        }
    }

    static void Visible(DWinfo dw)
    {
        if (!dw)
            return;
        // Outside 2D the object is deselected and its collider is turned off so it cannot be
        // clicked. Renderers under DWinfo are hidden only when a model with ModelInfo stands in
        // for them, so holes and objects without a downloaded model stay visible.
        if (!uiVisible)
            dw.UnSelecte();
        Collider col = dw.GetComponent<Collider>();
        if (col)
            col.enabled = uiVisible;
        bool show = uiVisible || !(dw.dwOBJ && dw.dwOBJ.GetComponent<ModelInfo>());
        foreach (Renderer r in dw.GetComponentsInChildren<Renderer>(true))
        {
            r.enabled = show;
        }
    }
    #endregion
}
