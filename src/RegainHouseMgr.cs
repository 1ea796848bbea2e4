/*
 * Rebuilds a saved house order in the scene. RegainHouse downloads the order, and BackHouse
 * restores the current floor in this order: walls, room names, wall holes, building parts,
 * products, edit regions and floor materials. It then waits until the progress counters meet
 * before it closes the wait panel. mBackotherHouse and mGetFloorIDdata switch floors. They save
 * first if needed, clear the scene, and rebuild from data saved in this session or from the
 * downloaded lists. All of this shares the static lists and counters at the bottom, so the
 * download must run before a floor switch can use Floor_hpoint_List.
 */
using System.Collections;
using System.Collections.Generic;
using Alchemy;
using AnalyticGeometry2D;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;
using script.common;
using script.loginRegister;

public class RegainHouseMgr
{
    #region 户型ID获取图纸解析
    /// <summary>
    /// RegainHouse and mGetFloorIDdata set this to open when a restore starts.
    /// </summary>
    public static BackMgr backmgr = BackMgr.close;
    private static System.Text.RegularExpressions.MatchEvaluator pu;
    public enum BackMgr
    {
        open,
        close
    }
    /// <summary>
    /// Entry point of a restore. It resets the counters, opens the wait panel, reports 0 of 0
    /// progress, clears the scene and starts the download. DownLoadHouseData closes the panel on
    /// failure, and BackHouse closes it at the end.
    /// </summary>
    public static void RegainHouse(int orderID)
    {
        count = 0;
        toltal = 0;
        dwCount = 0;
        CommInter.OnOpenWindow(PanelName.UIWaitFor, data: null, true, null);
        UFrame.IsWaitForProgressEvt(count, toltal);
        backmgr = BackMgr.open;
        SystemEvt.CleanData();
        SystemEvt.StartCoroutineAction(DownLoadHouseData(orderID));
    }
    /// <summary>
    /// 下载户型图纸数据解析
    /// </summary>
    /// <returns></returns>
    private static IEnumerator DownLoadHouseData(int houseID)
    {
        // The request is the order detail endpoint followed by the login token and the order id as
        // the oid query value.
        WWW www = new WWW(IUrl.backHuxingOrderDeatail + LoginSucces.tokens + "&oid=" + houseID);
        yield return www;
        // Only a finished request with no error is parsed; a transport error only closes the wait
        // panel.
        if (www.isDone && www.error == null)
        {
            JsonData mwww = LitJson.JsonMapper.ToObject(www.text);
            ShareFunction.CreateOrOPenFile("C:/", "log.txt", www.text);
            // Any code other than "200" ends the restore with the wait panel closed.
            if (mwww["code"].ToString() == "200")
            {
                SystemEvt.StartCoroutineAction(BackHouse(mwww["data"]));
            }
            else
            {
                Debug.LogError("code == 100");
                CommInter.OnCloseWindow(PanelName.UIWaitFor, true);
            }
            www.Dispose();
        }
        else
        {
            CommInter.OnCloseWindow(PanelName.UIWaitFor, true);
        }
    }

    /// <summary>
    /// 解析户型数据
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    private static IEnumerator BackHouse(JsonData data)
    {
        LoginSucces.orderID = int.Parse(data["id"].ToString());
        LoginSucces.uid = data["user_id"].ToString();
        // order_detail arrives as a string whose unicode escapes may use # in place of a
        // backslash. ConvertToUTF8 unescapes it before it is parsed into an object keyed by
        // FloorLayer names.
        JsonData orderDetail = LitJson.JsonMapper.ToObject(ConvertToUTF8(data["order_detail"].ToString()));
        JsonData goodsDetail = data["goods_info"];

        //存储总层
        Message_Deal.floorMaxID = 1;
        Message_Deal.floorMinID = 0;
        // Every key must be FloorLayer followed by an integer. Substring(10) skips those ten
        // letters, so keys FloorLayer1 and FloorLayer3 give max 3 and min 0, because the bounds
        // start at 1 and 0.
        foreach (string key in orderDetail.Keys)
        {
            Message_Deal.floorMaxID = Mathf.Max(Message_Deal.floorMaxID, int.Parse(key.Substring(10)));
            Message_Deal.floorMinID = Mathf.Min(Message_Deal.floorMinID, int.Parse(key.Substring(10)));
        }

        //存储每层的户型信息
        Floor_hpoint_List.Add(orderDetail);

        //显示户型
        JsonData floor = orderDetail["FloorLayer" + OrderMgr.floorID];
        // Only the floor named by OrderMgr.floorID is built now; the other floors stay in
        // Floor_hpoint_List for floor switching.
        JsonData wallPoints = floor["point"];
        JsonData mats = null;
        if (ReadJSON.ContainsKey(floor, "Mat_Info"))
        {
            mats = floor["Mat_Info"];
            // Each material entry adds one unit to the progress total.
            toltal += mats.Count;
        }

        JsonData edrgs = null;
        if (ReadJSON.ContainsKey(floor, "EditeRegion"))
        {
            edrgs = floor["EditeRegion"];
        }

        // Walls, room names and wall holes are restored synchronously before building parts and
        // products.
        RegainWalls(wallPoints);
        if (ReadJSON.ContainsKey(floor, "roomInfo"))
            HouseMng.Regain(floor["roomInfo"]);

        //恢复下门窗
        if (ReadJSON.ContainsKey(floor, "wallHole"))
        {
            List<DWMng.Info> datas = new List<DWMng.Info>();
            for (int i = 0; i < floor["wallHole"].Count; i++)
            {
                datas.Add(new DWMng.Info(floor["wallHole"][i]));
            }

            DWMng.RestoreDW(datas);
        }
        GetJieGouData(orderDetail);
        RegainModel(goodsDetail);
        // Edit regions are awaited, and they first wait on the opening counter, before the
        // materials start.
        yield return RegainEditeRegion(edrgs);
        RegainMats(mats);

        // Polls once per frame until count comes within 0.1 of toltal.
        while ((toltal - count) > 0.1f)
        {
            yield return Message_Deal.IEwaitForEndOfFrame;
        }

        yield return new WaitForSeconds(0.03f);
        // The import root and the door and window UI become visible only after loading finishes;
        // order_design, if present, is restored last.
        CommonUtils.IsImportObj().gameObject.SetActive(true);
        DWMng.UI_Visible(true);
        CommInter.OnCloseWindow(PanelName.UIWaitFor, true);
        if (ReadJSON.ContainsKey(data, "order_design"))
            Alchemy.ClosetTools.RegainYGData(data["order_design"]);
    }

    //获取构件数据
    private static void GetJieGouData(JsonData orderDetail)
    {
        // Reads the BuJian list of the current floor into jiegouList, which is not cleared here.
        // Entries without goodID are skipped, and every other entry needs numeric px, py, pz, rx,
        // ry, rz, sx, sy, sz and a jiegouType, or parsing throws.
        if (!ReadJSON.ContainsKey(orderDetail["FloorLayer" + OrderMgr.floorID], "BuJian"))
        {
            return;
        }
        JsonData BuJian = orderDetail["FloorLayer" + OrderMgr.floorID]["BuJian"];
        for (int i = 0; i < BuJian.Count; i++)
        {
            if (!ReadJSON.ContainsKey(BuJian[i], "goodID"))
            {
                continue;
            }
            GoodData data = new GoodData();
            data.goodID = BuJian[i]["goodID"].ToString();
            data.position = new Vector3(GetJsonValue(BuJian, i, "px"), GetJsonValue(BuJian, i, "py"), GetJsonValue(BuJian, i, "pz"));
            data.angle = new Vector3(GetJsonValue(BuJian, i, "rx"), GetJsonValue(BuJian, i, "ry"), GetJsonValue(BuJian, i, "rz"));
            data.scale = new Vector3(GetJsonValue(BuJian, i, "sx"), GetJsonValue(BuJian, i, "sy"), GetJsonValue(BuJian, i, "sz"));
            data.goodType = BuJian[i]["jiegouType"].ToString();
            jiegouList.Add(data);
        }
    }

    /// <summary>
    /// 解析产品数据
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    private static void RegainModel(JsonData data)
    {
        // modelList is rebuilt from scratch, but Floor_goods_List keeps every goods array added so
        // far, and all of them are scanned.
        modelList.Clear();

        Floor_goods_List.Add(data);
        List<DWMng.Info> dws = new List<DWMng.Info>();
        for (int j = 0; j < Floor_goods_List.Count; j++)
        {
            JsonData goodsDetail1 = Floor_goods_List[j];
            for (int i = 0; i < goodsDetail1.Count; i++)
            {
                // Each product's goods_detail is a JSON string holding an array of placements, so
                // one product can add several models.
                JsonData goodsDetail = LitJson.JsonMapper.ToObject(goodsDetail1[i]["goods_detail"].ToString());
                for (int k = 0; k < goodsDetail.Count; k++)
                {
                    // Entries with an isDW key go to DWMng.RestoreDW instead of the model list,
                    // whatever their floor or type.
                    if (ReadJSON.ContainsKey(goodsDetail[k], "isDW"))
                    {
                        dws.Add(new DWMng.Info(goodsDetail[k]));
                        continue;
                    }
                    GoodData data1 = new GoodData
                    {
                        goodID = goodsDetail1[i]["goods_id"].ToString(),
                        position = new Vector3(GetJsonValue(goodsDetail, k, "px"), GetJsonValue(goodsDetail, k, "py"), GetJsonValue(goodsDetail, k, "pz")),
                        angle = new Vector3(GetJsonValue(goodsDetail, k, "rx"), GetJsonValue(goodsDetail, k, "ry"), GetJsonValue(goodsDetail, k, "rz")),
                        scale = new Vector3(GetJsonValue(goodsDetail, k, "sx"), GetJsonValue(goodsDetail, k, "sy"), GetJsonValue(goodsDetail, k, "sz")),
                        goodType = goodsDetail[k]["type"].ToString()
                    };
                    // Only type "1" placements on the current floor become models; other entries
                    // are parsed, so they must still hold all fields, and are then dropped.
                    if (goodsDetail[k]["type"].ToString() == "1" && goodsDetail[k]["FloorLayer"].ToString() == "FloorLayer" + OrderMgr.floorID)
                    {
                        modelList.Add(data1);
                    }
                }
            }
        }

        // Adds the expected models and openings to toltal, which already holds the material count
        // from BackHouse; for example 3 materials, 5 models and 2 openings give 10.
        toltal += modelList.Count + dws.Count;
        dwCount = dws.Count;
        // With nothing to load, both counters become 0.01, so the progress call gets a nonzero
        // total and the wait loop in BackHouse exits at once.
        if (toltal == 0) { count = toltal = 0.01f; }
        UFrame.IsWaitForProgressEvt(count, toltal);

        DWMng.RestoreDW(dws);
        RestoreModels(modelList);
        LoadJieGou();
    }

    private static void RestoreModels(List<GoodData> datas)
    {
        for (int i = 0; i < datas.Count; i++)
        {
            // Each model downloads in its own coroutine, so models load side by side and finish in
            // any order.
            SystemEvt.StartCoroutineAction(Model.DownGood(datas[i], null));
        }
    }

    private static void LoadJieGou()
    {
        if (jiegouList.Count == 0)
        {
            return;
        }
        for (int i = 0; i < jiegouList.Count; i++)
        {
            GoodData goodData = jiegouList[i];
            // Only the type is passed here; SetJieGouInfo applies the stored transform by a
            // 1-based index into jiegouList.
            JieGouMgr.CreateBuJian(goodData.goodType);
        }
    }

    private static float GetJsonValue(JsonData goodsDetail, int k, string str)
    {
        // Throws if the key is missing or its text is not a number.
        return float.Parse(goodsDetail[k][str].ToString());
    }

    /// <summary>
    /// 解析户型
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    private static List<Vector3> p3 = new List<Vector3>();
    /// <summary>
    /// Point keys must run p0, p1, and so on up to Count-1. Only px and pz are read, which gives 2D
    /// points on the floor plane.
    /// </summary>
    private static void RegainWalls(JsonData wallPoints)
    {
        List<Vector2> vector2List = new List<Vector2>();
        for (int i = 0; i < wallPoints.Count; i++)
        {
            JsonData goodsDetail = wallPoints["p" + i];
            float point_px = float.Parse(goodsDetail["px"].ToString());
            float point_pz = float.Parse(goodsDetail["pz"].ToString());
            vector2List.Add(new Vector2(point_px, point_pz));
        }
        RegainWalls(vector2List);
    }
    private static void RegainWalls(List<Vector2> vector2List)
    {
        List<Edge> list = new List<Edge>();
        // Consecutive points pair into wall segments: points 0 and 1 form the first edge, 2 and 3
        // the second, so six points give three edges. The list needs an even count, because an odd
        // count indexes one past the end.
        for (int j = 0; j * 2 < vector2List.Count; j++)
        {
            list.Add(new DHEdge(new DHPoint(vector2List[j * 2].x, vector2List[j * 2].y), new DHPoint(vector2List[j * 2 + 1].x, vector2List[j * 2 + 1].y), width: DHConfig.wallWidth, DrawHouseUnit.unique));
        }
        // All edges are added before CalcHouse runs once over the whole set.
        DrawHouseUnit.unique.AddEdges(list);
        DrawHouseUnit.unique.CalcHouse();
    }
    private static void Draw()
    {
        EditRegion.matAttackPoint.SetPass(0);
        GL.PushMatrix();
        GL.Begin(GL.LINES);
        for (int i = 0; i < p3.Count; i++)
        {
            GL.Vertex(p3[i]);
        }
        GL.End();
        GL.PopMatrix();
    }

    /// <summary>
    /// 恢复地砖壁纸
    /// </summary>
    /// <param name="json"></param>
    /// <returns></returns>
    private static void RegainMats(JsonData mats)
    {
        // The material restore runs as its own coroutine and is not awaited here.
        if (mats == null)
        {
            return;
        }
        SystemEvt.StartCoroutineAction(FloorTileMng.RestoreMat(mats));
    }

    /// <summary>
    /// 恢复编辑区域
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    private static IEnumerator RegainEditeRegion(JsonData edrgs)
    {
        if (edrgs == null)
        {
            yield break;
        }

        // Waits frame by frame while dwCount is above 1 before it builds the regions.
        while (dwCount > 1)
        {
            yield return Message_Deal.IEwaitForEndOfFrame;
        }
        Dictionary<string, List<Point>> infos = new Dictionary<string, List<Point>>();
        foreach (object t in edrgs)
        {
            List<Point> points = new List<Point>();
            // edrgs must be a JSON object; each key names a region, and its value is an array of
            // points with px and pz.
            var json = (KeyValuePair<string, JsonData>)t;
            for (int j = 0; j < json.Value.Count; j++)
            {
                points.Add(new EdPoint(float.Parse(json.Value[j]["px"].ToString()), float.Parse(json.Value[j]["pz"].ToString())));
            }
            infos.Add(json.Key, points);
        }
        EditRegion.Restore(infos);
        yield return null;
    }
    /// <summary>
    /// 设置构建属性
    /// </summary>
    public static void SetJieGouInfo(GameObject obj, int i)
    {
        // Callers pass a 1-based index: 1 maps to jiegouList[0], and 0, negative values and values
        // past the list are ignored.
        i = i - 1;
        if (i >= jiegouList.Count || i < 0)
        {
            return;
        }
        GoodData goodData = jiegouList[i];
        obj.transform.position = goodData.position;
        obj.transform.eulerAngles = goodData.angle;
        obj.transform.localScale = goodData.scale;
        // Drag components are added only when absent, so a second call on the same object does not
        // stack them; obj must already carry JieGouInfo.
        if (!obj.GetComponent<JieGouDrag>())
        {
            obj.AddComponent<JieGouDrag>();
        }
        if (!obj.GetComponent<ObjectDrag>())
        {
            obj.AddComponent<ObjectDrag>();
        }
        obj.GetComponent<JieGouInfo>().goodID = goodData.goodID;
    }

    /// <summary>
    /// 解析数据-带编码 \Uxxx的十六进制格式转中文
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    private static string ConvertToUTF8(string str)
    {
        // Matches a backslash, u or U, and four hex digits, case-insensitive.
        System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex(@"(?i)\\[uU]([0-9a-f]{4})");
        return reg.Replace(str.Replace("#", "\\"), delegate (System.Text.RegularExpressions.Match m)
        {
            return ((char)System.Convert.ToInt32(m.Groups[1].Value, 16)).ToString();
        });
    }
    #endregion
    #region 户型标签
    public enum LayerType
    {
        BUILD,
        DEL
    }
    //恢复上一层户型
    public static void mBackotherHouse(string floorID, LayerType type)
    {
        Debug.Log(type);
        // BUILD saves if needed and restores the chosen floor; DEL hands off to FloorLayerDataMgr.
        switch (type)
        {
            case LayerType.BUILD:
                SystemEvt.StartCoroutineAction(mGetFloorIDdata(floorID, type));
                break;
            case LayerType.DEL:
                SystemEvt.StartCoroutineAction(FloorLayerDataMgr.mDelFloorLayer(floorID, type));
                break;
        }
    }
    public static FloorLayerMgr floorLayerMgr = FloorLayerMgr.CLOSE;
    //查询是否保存后再恢复/查询orderDetail是否存在要恢复的层，不存在清空内存数据。如果点到第2层了，floorID就等于2
    public static IEnumerator mGetFloorIDdata(string floorID, LayerType type)
    {
        // Every branch sets CLOSE before the WaitUntil below; with BUILD and at least one region
        // drawn, the current order is saved first.
        floorLayerMgr = FloorLayerMgr.OPEN;
        switch (type)
        {
            case LayerType.BUILD:
                if (DrawHouseUnit.unique.regions.Count != 0)
                {
                    yield return OrderMgr.SaveOrder();
                    floorLayerMgr = FloorLayerMgr.CLOSE;
                }
                else
                {
                    floorLayerMgr = FloorLayerMgr.CLOSE;
                }
                break;
            case LayerType.DEL:
                floorLayerMgr = FloorLayerMgr.CLOSE;
                break;
        }
        //等待保存完后，才允许操作
        yield return new WaitUntil(() => { return floorLayerMgr == FloorLayerMgr.CLOSE; });
        backmgr = BackMgr.open;
        // floorID must be set before mBackHouse and mBackGoods run, because both look up data by
        // OrderMgr.floorID.
        OrderMgr.floorID = floorID;
        UIFloor.OnFlooeID(int.Parse(floorID));
        //先清空场景，才能恢复数据
        SystemEvt.CleanData();
        yield return null;//等清空的物体销毁后再恢复
        // Both lists are cleared so that the new floor's parts and models do not mix with the
        // previous floor's.
        modelList.Clear();
        jiegouList.Clear();
        JsonData floor = null;
        // Data saved in this session takes priority over the downloaded order; the JSON round trip
        // turns the stored object into JsonData.
        if (OrderMgr.FloorLayerHouseData.ContainsKey("FloorLayer" + floorID))//这次保存过的层
        {
            floor = JsonMapper.ToObject(JsonMapper.ToJson(OrderMgr.FloorLayerHouseData["FloorLayer" + floorID]));
            yield return mBackHouse();//请求户型数据
            yield return mBackGoods();//请求产品数据
        }
        else if (Floor_hpoint_List.Count != 0 && ReadJSON.ContainsKey(Floor_hpoint_List[0], "FloorLayer" + floorID))
        {
            // Otherwise the floor comes from the first downloaded order detail. When neither
            // source holds it, floor stays null and only the empty model list is restored.
            floor = Floor_hpoint_List[0]["FloorLayer" + floorID];
            RegainWalls(floor["point"]);
            GetJieGouData(Floor_hpoint_List[0]);
            yield return GetTheFloorIDGoodsData();//解析当前层户型产品
        }
        // modelList was filled by mBackGoods or GetTheFloorIDGoodsData above.
        RestoreModels(modelList);
        if (floor != null)
            yield return RegainFloor(floor);
    }
    //恢复本层的房间名、门窗墙洞、构件、编辑区域、地砖（同BackHouse）
    private static IEnumerator RegainFloor(JsonData floor)
    {
        // Unlike BackHouse, nothing is added to toltal here.
        if (ReadJSON.ContainsKey(floor, "roomInfo"))
            HouseMng.Regain(floor["roomInfo"]);
        List<DWMng.Info> datas = new List<DWMng.Info>();
        // The loop condition checks for wallHole on each pass, so a floor without it gives an
        // empty list.
        for (int i = 0; ReadJSON.ContainsKey(floor, "wallHole") && i < floor["wallHole"].Count; i++)
            datas.Add(new DWMng.Info(floor["wallHole"][i]));
        DWMng.RestoreDW(datas);
        LoadJieGou();
        yield return RegainEditeRegion(ReadJSON.ContainsKey(floor, "EditeRegion") ? floor["EditeRegion"] : null);
        RegainMats(ReadJSON.ContainsKey(floor, "Mat_Info") ? floor["Mat_Info"] : null);
    }
    //恢复本层户型信息
    static IEnumerator mBackHouse()
    {
        // The stored value must be a string-to-object dictionary whose entries have the typed
        // shapes cast below.
        if (OrderMgr.FloorLayerHouseData.TryGetValue("FloorLayer" + OrderMgr.floorID, out object HData))
        {
            Dictionary<string, object> data = (Dictionary<string, object>)HData;
            yield return mGetHouseData(data);
        }
        yield return true;
    }
    //解析单层户型数据
    private static IEnumerator mGetHouseData(Dictionary<string, object> data)
    {
        if (data.TryGetValue("point", out object pInfo))
        {
            // Points are read in dictionary order and paired into edges by RegainWalls, so that
            // order must match the saved pairing.
            Dictionary<string, PointInfo> point = (Dictionary<string, PointInfo>)pInfo;
            List<Vector2> vector2List = new List<Vector2>();
            foreach (KeyValuePair<string, PointInfo> item in point)
            {
                var goodsDetail = item.Value;
                float point_px = float.Parse(goodsDetail.px);
                float point_pz = float.Parse(goodsDetail.pz);
                Vector2 point1 = new Vector2(point_px, point_pz);
                vector2List.Add(point1);
            }
            RegainWalls(vector2List);
            if (data.TryGetValue("HouseType", out object ht))
            {
                Debug.Log("需要重新编写");
            }

            if (data.TryGetValue("CubeInfo", out object bl))
            {
                var cubeInfo = (Dictionary<string, CubeInfo>)bl;
                foreach (KeyValuePair<string, CubeInfo> item in cubeInfo)
                {
                    CubeInfo cubeData = new CubeInfo();
                    cubeData.cubeID = item.Value.cubeID;
                    cubeData.cubeHeight = item.Value.cubeHeight;
                    cubeData.cubeHouDu = item.Value.cubeHouDu;
                }
            }
            //恢复下构件
            if (data.TryGetValue("BuJian", out object bj))
            {
                // Building parts go to jiegouList with the same fields as in GetJieGouData, but
                // read from typed JieGouOrderInfo values.
                var buJianInfo = (Dictionary<string, JieGouOrderInfo>)bj;
                foreach (KeyValuePair<string, JieGouOrderInfo> item in buJianInfo)
                {
                    GoodData goodData = new GoodData();
                    goodData.goodID = item.Value.goodID;
                    goodData.position = new Vector3(float.Parse(item.Value.px), float.Parse(item.Value.py), float.Parse(item.Value.pz));
                    goodData.angle = new Vector3(float.Parse(item.Value.rx), float.Parse(item.Value.ry), float.Parse(item.Value.rz));
                    goodData.scale = new Vector3(float.Parse(item.Value.sx), float.Parse(item.Value.sy), float.Parse(item.Value.sz));
                    goodData.goodType = item.Value.jiegouType;
                    jiegouList.Add(goodData);
                }
            }
        }
        yield return true;
    }
    //解析楼层产品数据
    static IEnumerator mBackGoods()
    {
        if (OrderMgr.FloorLayerGoodsData.TryGetValue("FloorLayer" + OrderMgr.floorID, out object gData))
        {
            // Goods are one string: records are split by ';' and fields by '|', with field 0 the
            // goodID and field 2 a JSON array of placements. A record with fewer than three fields
            // throws.
            string data = (string)gData;
            string[] goodsData = data.Split(';');
            for (int i = 0; i < goodsData.Length; ++i)
            {
                string[] good_data = goodsData[i].Split('|');
                JsonData goodsDetail = LitJson.JsonMapper.ToObject(good_data[2]);
                for (int j = 0; j < goodsDetail.Count; j++)
                {
                    GoodData data1 = new GoodData
                    {
                        goodID = good_data[0],
                        position = new Vector3(float.Parse(goodsDetail[j]["px"].ToString()), float.Parse(goodsDetail[j]["py"].ToString()), float.Parse(goodsDetail[j]["pz"].ToString())),
                        angle = new Vector3(float.Parse(goodsDetail[j]["rx"].ToString()), float.Parse(goodsDetail[j]["ry"].ToString()), float.Parse(goodsDetail[j]["rz"].ToString())),
                        scale = new Vector3(float.Parse(goodsDetail[j]["sx"].ToString()), float.Parse(goodsDetail[j]["sy"].ToString()), float.Parse(goodsDetail[j]["sz"].ToString())),
                        goodType = goodsDetail[j]["type"].ToString()
                    };
                    // Same filter as RegainModel: only type "1" on the current floor.
                    if (goodsDetail[j]["type"].ToString() == "1" && goodsDetail[j]["FloorLayer"].ToString() == "FloorLayer" + OrderMgr.floorID)
                    {
                        modelList.Add(data1);
                    }
                }
            }
            //这里添加个提示正在解析数据
            CommonUtils.SetErrorLog("解析当前floorID层楼的产品数");
        }
        yield return true;
    }

    //解析产品
    private static IEnumerator GetTheFloorIDGoodsData()
    {
        // Scans every downloaded goods list like RegainModel does, but has no isDW branch, so
        // every entry is parsed as a product.
        for (int j = 0; j < Floor_goods_List.Count; j++)
        {
            JsonData goodsDetail1 = Floor_goods_List[j];
            for (int i = 0; i < goodsDetail1.Count; i++)
            {
                JsonData goodsDetail = LitJson.JsonMapper.ToObject(goodsDetail1[i]["goods_detail"].ToString());
                for (int k = 0; k < goodsDetail.Count; k++)
                {
                    GoodData data1 = new GoodData();
                    data1.goodID = goodsDetail1[i]["goods_id"].ToString();
                    data1.position = new Vector3(GetJsonValue(goodsDetail, k, "px"), GetJsonValue(goodsDetail, k, "py"), GetJsonValue(goodsDetail, k, "pz"));
                    data1.angle = new Vector3(GetJsonValue(goodsDetail, k, "rx"), GetJsonValue(goodsDetail, k, "ry"), GetJsonValue(goodsDetail, k, "rz"));
                    data1.scale = new Vector3(GetJsonValue(goodsDetail, k, "sx"), GetJsonValue(goodsDetail, k, "sy"), GetJsonValue(goodsDetail, k, "sz"));
                    data1.goodType = goodsDetail[k]["type"].ToString();
                    // Checks the serialized entry for the FloorLayer text before indexing that
                    // key, so entries without it are skipped instead of throwing.
                    if (goodsDetail[k].ToJson().Contains("FloorLayer"))
                    {
                        if (goodsDetail[k]["type"].ToString() == "1" && goodsDetail[k]["FloorLayer"].ToString() == "FloorLayer" + OrderMgr.floorID)
                        {
                            modelList.Add(data1);
                        }
                    }
                }
            }
        }
        yield return true;
        SystemEvt.StopCorouttineAction(GetTheFloorIDGoodsData());
    }
    //读取数据
    public static List<GoodData> modelList = new List<GoodData>();
    /// <summary>
    /// Building parts of the current floor, in the order that SetJieGouInfo indexes them, 1-based.
    /// </summary>
    public static List<GoodData> jiegouList = new List<GoodData>();
    //楼层户型点位信息
    public static List<JsonData> Floor_hpoint_List = new List<JsonData>();
    //楼层户型产品信息
    public static List<JsonData> Floor_goods_List = new List<JsonData>();
    /// <summary>
    /// Progress total and done count passed to UFrame.IsWaitForProgressEvt; BackHouse waits until
    /// count reaches toltal.
    /// </summary>
    public static float toltal;
    public static float count;
    /// <summary>
    /// Number of openings handed to DWMng in RegainModel; RegainEditeRegion waits until it is 1 or
    /// below.
    /// </summary>
    public static float dwCount = 0;
    #endregion
    #region 标签切换时的操作
    /// <summary>
    /// Gate used by mGetFloorIDdata: OPEN while a save may be running, CLOSE once the floor switch
    /// may go on.
    /// </summary>
    public enum FloorLayerMgr { OPEN, CLOSE }
    #endregion
}
