/*
 * Collects the current floor plan, placed models and tile layouts into order data and uploads them
 * to the server, and can quit the application afterwards. A System.Timers timer only flips a flag
 * every 60 seconds while a plan name is set. SaveAutoOrder then starts SaveOrder when that flag is
 * open, the view is not 2D and models are loaded, and closes the flag first. SaveOrder clears the
 * per-save collections, renders a top-down JPEG into CadData, rebuilds tile-layout records, builds
 * house JSON (Detail) and a goods string (Goods), and drives UpToService step by step. UpToService
 * posts the order form, keeps the server-assigned ID after the first successful save, then posts
 * cabinet and tile JSON tied to that ID.
 */
using Alchemy;
using LitJson;
using script.common;
using Newtonsoft.Json;
using script.loginRegister;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
/// <summary>
/// Every member is static, so all order state is shared across the process.
/// </summary>
public class OrderMgr
{
    /// <summary>
    /// Order ID used by the current save; SaveOrder fills it from LoginSucces.orderID while it is
    /// still 0, and UpToService overwrites it after each successful upload.
    /// </summary>
    public static int orderID = 0;
    /// <summary>
    /// Set to the same ID as orderID after every successful upload.
    /// </summary>
    public static int renderID = 0;
    /// <summary>
    /// Counts successful uploads: none before the first, one after it, more after any later one;
    /// UpToService takes the server-returned ID only while this is none.
    /// </summary>
    public enum SaveNum
    { none, one, more }
    /// <summary>
    /// Pixel size of the top-down capture taken in CreatTopCAD, 752 by 530.
    /// </summary>
    private static Vector2 size = new Vector2(752, 530);
    public static SaveNum saveNum = SaveNum.none;
    /// <summary>
    /// Nulled at the start of each SaveOrder and refilled by CreatTopCAD before the upload sends it
    /// as order_img.
    /// </summary>
    public static string CadData = null;//cad的base64
    /// <summary>
    /// Hooks SetDistanceTime to the timer and starts it; a second call attaches the handler again,
    /// which only repeats the same flag update.
    /// </summary>
    public static void InitMgr()
    {
        _time.Elapsed += new System.Timers.ElapsedEventHandler(SetDistanceTime);
        _time.Start();

    }

    /// <summary>
    /// 1000*60 gives 60000 ms, the interval handed to the Timer constructor.
    /// </summary>
    private static int distanceTime = 1000*60;//60秒
    /// <summary>
    /// System.Timers.Timer raises Elapsed on a thread-pool thread, so its handler only writes the
    /// flag and does no scene work.
    /// </summary>
    public static System.Timers.Timer _time = new System.Timers.Timer(distanceTime);
    /// <summary>
    /// Gate between the timer and SaveAutoOrder: open means a save may be started.
    /// </summary>
    enum AutoSaveOrder{
        close,
        open
    }
    private static AutoSaveOrder autoSO = AutoSaveOrder.close;

     /// <summary>
     /// Opens the gate on each tick while a plan name is set and closes it otherwise; it never
     /// starts a save itself.
     /// </summary>
     private static void SetDistanceTime(object source, System.Timers.ElapsedEventArgs e)
    {
        if(!string.IsNullOrEmpty(PlaneUIMgr.BaseInfo.planeName))
        {
            autoSO = AutoSaveOrder.open;
        }else{
            autoSO = AutoSaveOrder.close;
        }
    }

    /// <summary>
    /// Starts at most one save per opening of the gate: the flag is closed before the coroutine is
    /// started, so repeated calls do nothing until the next tick reopens it.
    /// </summary>
    public static void SaveAutoOrder()
    {
        if(autoSO == AutoSaveOrder.open)
        {
            if(EnumList.mType != EnumList.ViewType.TwoD && DataMgr.AllModelInfoList.Count > 0)
            {
                autoSO = AutoSaveOrder.close;
                SystemEvt.StartCoroutineAction(SaveOrder());
            }
        }
    }


    /// <summary>
    /// True only while CreatTopCAD is preparing and taking the capture.
    /// </summary>
    public static bool openSave = false;
    public static IEnumerator SaveOrder()
    {
        UnityEngine.Debug.Log("保存订单");
        // An empty plan has nothing to save, so the coroutine ends before touching any state.
        if (DrawHouseUnit.unique.allPoints.Count == 0)
        {
            yield break;
        }
        CadData = null;
        // Zero means this class has no ID yet, so the login-time ID is taken.
        if (orderID == 0)
        {
            orderID = LoginSucces.orderID;
        }
        // Both collections are rebuilt by Goods; AddDataToOrderList only adds IDs that are absent,
        // so lists from a previous save would otherwise survive into this one.
        DataMgr.OrderModelData.Clear();
        DataMgr.sameIDList.Clear();
        CommonUtils.SetTips(true, "数据处理中...",true);
        // Has to run before the upload because it fills CadData, which the order form sends.
        CreatTopCAD();
        JieGouMgr.JieGouObjOrder();//创建结构物体保存
        SpellingOrder.CleanData();
        // The program map type becomes the spelling ID and the surface's texture IDs are joined
        // with '&'; the surface's own key is always used as the area name.
        foreach (var yz in MatData.yzInfo)//拼砖数据记录（踢脚线、波导线立在场景根下，记在自身名下）
            SpellingOrder.GetData(yz.Value.thisObj.transform.parent == null ? yz.Key : yz.Value.thisObj.transform.parent.name, ((int)yz.Value.matInfo.programMapType).ToString(), string.Join("&", yz.Value.texturIds), yz.Key);
        // Cabinet JSON is built now but only posted inside UpToService after the order upload
        // succeeds.
        string orderDesign = Alchemy.ClosetTools.AddCabinetJsonDataToServer();
        // Detail and Goods run here as arguments, before any of UpToService's body, because an
        // iterator body does not start until the first MoveNext.
        IEnumerator iDetail = UpToService(FloorLayerDataMgr.mTogtherHouseData(floorID, Detail()), FloorLayerDataMgr.mTogtherGoodsData(floorID, Goods()), orderDesign);
        // UpToService is advanced by hand: the values it yields are not passed on to Unity, and
        // each of its steps is followed by one yield of Message_Deal.IEwaitForEndOfFrame.
        while (iDetail.MoveNext())
            yield return Message_Deal.IEwaitForEndOfFrame;
        // Set by QuitAppMgr's save-and-quit choice; the application quits once the upload loop has
        // ended, whatever its outcome.
        if (QuitAppMgr.quitAfterSave)
            Application.Quit();
    }

    /// <summary>
    /// Renders the plan from above into a JPEG, keeps the texture in CommonUtils.CADtex and its
    /// base64 text in CadData. UFrame hooks, UFrame.inst, the room UI state and hole visibility are
    /// switched for the capture and put back afterwards in reverse order.
    /// </summary>
    public static void CreatTopCAD()
    {
        openSave = true;
        JieGouAddHole.VisiHole(true);
        ModelSelect.UnSelect();
        Camera mCamera;
        //设置camera参数
        GameObject go = new GameObject("TopCamera");
        mCamera = go.AddComponent<Camera>();
        // Saved before a second UFrame is added so that UFrame.inst can be put back after the
        // temporary camera object is destroyed.
        UFrame tempFrame = UFrame.inst;
        go.AddComponent<UFrame>();

        // The current size-line and grid handlers are kept for restoring; during the capture size
        // lines come from the plan and no grid is drawn.
        Action tempsline = UFrame.DrawSizeLineEvt;

        UFrame.DrawSizeLineEvt = DrawHouseUnit.unique.DrawSizeLine;

        Action tempGrid = UFrame.DrawGridEvt;

        UFrame.DrawGridEvt = null;

        // Room UI state before the capture, restored once the image is taken.
        bool tempActive = HouseMng.UIactive;

        HouseMng.SetRoomUIActive(true);
        // Looking straight down from y = 10 with an orthographic projection gives a plan view
        // without perspective; the rect's 2D y maps to world z.
        mCamera.transform.eulerAngles = new Vector3(90, 0, 0);
        mCamera.clearFlags = CameraClearFlags.SolidColor;
        mCamera.cullingMask = LyMgr.Mask_Capture;
        mCamera.backgroundColor = ColorMgr.capColor;
        mCamera.orthographic = true;
        Rect rec = DrawHouseUnit.unique.Rect();

        // The view must fit the larger side of the plan. Example: an 8 by 6 rect with slOffset 1
        // gives 8/2 + 1/2 + 0.4 = 4.9 as the orthographic half-height.
        float maxLength = Math.Max(rec.height, rec.width);
        mCamera.transform.position = new Vector3(rec.center.x, 10, rec.center.y);
        mCamera.orthographicSize = maxLength / 2f + DHConfig.slOffset / 2f + 0.4f;
        mCamera.depth = -2;
        // Captured at the fixed size field, 752 by 530 pixels.
        Texture2D mTex = ShareFunction.CaptureCamera(mCamera, new Rect(0, 0, size.x, size.y));
        Action tempDestroy = UFrame.DestroyEvt;//临时的UFrame不触发销毁事件
        // DestroyEvt is nulled only around DestroyImmediate and restored right after it.
        UFrame.DestroyEvt = null;
        GameObject.DestroyImmediate(go);
        UFrame.DestroyEvt = tempDestroy;
        UFrame.inst = tempFrame;
        CommonUtils.CADtex = mTex;
        // JPEG bytes as base64 text, sent unchanged in the order form.
        CadData = Convert.ToBase64String(mTex.EncodeToJPG());
        HouseMng.SetRoomUIActive(tempActive);
        UFrame.DrawGridEvt = tempGrid;
        UFrame.DrawSizeLineEvt = tempsline;
        JieGouAddHole.VisiHole(false);
        openSave = false;
    }

    /// <summary>
    /// Current floor; its entries live under the key "FloorLayer" + floorID, for example
    /// "FloorLayer1" for this default.
    /// </summary>
    public static string floorID = "1";
    /// <summary>
    /// Per-floor goods strings in the id|count|[...] format built by Goods; mSortGoodsData merges
    /// the other floors' entries into the current one.
    /// </summary>
    public static Dictionary<string, object> FloorLayerGoodsData = new Dictionary<string, object>();
    /// <summary>
    /// Per-floor house dictionaries; Detail serializes the whole map, so every stored floor is in
    /// its result.
    /// </summary>
    public static Dictionary<string, object> FloorLayerHouseData = new Dictionary<string, object>();
    /// <summary>
    /// 生成房屋数据json
    /// </summary>
    private static string Detail()
    {
        // Each value is taken from its manager's save call at this moment, so the snapshot
        // reflects the scene as it is during SaveOrder.
        Dictionary<string, object> dic = new Dictionary<string, object>
        {
            {"point",GetPointData()},
            {"roomInfo",HouseMng.SaveData()},
            { "EditeRegion",EditRegion.GetSaveData()},
            { "wallHole",DWMng.SaveHoleData()},
            { "Mat_Info",FloorTileMng.SaveMatInfo()},
            {"FloorLayer",floorID},
            {"BuJian",JieGouMgr.JieGouList}
        };
        // Remove then Add replaces only the current floor's entry and leaves other floors
        // untouched.
        if (FloorLayerHouseData.ContainsKey("FloorLayer" + floorID))
        {
            FloorLayerHouseData.Remove("FloorLayer" + floorID);
            FloorLayerHouseData.Add("FloorLayer" + floorID, dic);
        }
        else
        {
            FloorLayerHouseData.Add("FloorLayer" + floorID, dic);
        }

        // Serializes all floors, not just the current one.
        return JsonMapper.ToJson(FloorLayerHouseData);
    }
    /// <summary>
    /// Builds the goods string for the current floor: id|count|[{...},{...}] per model ID, entries
    /// joined by ';'. Example: ID A placed twice and B once gives A|2|[{..},{..}];B|1|[{..}]. Every
    /// value inside the braces is written as a quoted string.
    /// </summary>
    private static string Goods()
    {
        //生成商品清单
        Order_Model();
        string str = string.Empty;
        // Removed up front so a floor with no goods keeps no entry from an earlier save.
        FloorLayerGoodsData.Remove("FloorLayer" + floorID);
        if (DataMgr.sameIDList.Count > 0)
        {
            foreach (var items in DataMgr.sameIDList)
            {
                string id = items.Key;
                // Models with an empty ID are left out of the list.
                if (id == string.Empty)
                {
                    continue;
                }
                List<GoodsInfo> gInfo = items.Value;

                string strDetails = string.Empty;

                // Header of one entry: the ID, the number of placements, then the opening bracket
                // of its detail array.
                str += id + "|" + gInfo.Count + "|" + "[";
                for (int i = 0; i < gInfo.Count; i++)
                {
                    strDetails += "{" + "\"" + "px" + "\"" + ":" + "\"" + gInfo[i].px + "\"" + ",";
                    strDetails += "\"" + "py" + "\"" + ":" + "\"" + gInfo[i].py + "\"" + ",";
                    strDetails += "\"" + "pz" + "\"" + ":" + "\"" + gInfo[i].pz + "\"" + ",";
                    strDetails += "\"" + "rx" + "\"" + ":" + "\"" + gInfo[i].rx + "\"" + ",";
                    strDetails += "\"" + "ry" + "\"" + ":" + "\"" + gInfo[i].ry + "\"" + ",";
                    strDetails += "\"" + "rz" + "\"" + ":" + "\"" + gInfo[i].rz + "\"" + ",";
                    strDetails += "\"" + "sx" + "\"" + ":" + "\"" + gInfo[i].sx + "\"" + ",";
                    strDetails += "\"" + "sy" + "\"" + ":" + "\"" + gInfo[i].sy + "\"" + ",";
                    strDetails += "\"" + "sz" + "\"" + ":" + "\"" + gInfo[i].sz + "\"" + ",";
                    strDetails += "\"" + "src" + "\"" + ":" + "\"" + gInfo[i].url + "\"" + ",";
                    strDetails += "\"" + "layer" + "\"" + ":" + "\"" + gInfo[i].Layer + "\"" + ",";
                    strDetails += "\"" + "face" + "\"" + ":" + "\"" + gInfo[i].currentFace + "\"" + ",";
                    strDetails += "\"" + "width" + "\"" + ":" + "\"" + gInfo[i].widths + "\"" + ",";
                    strDetails += "\"" + "height" + "\"" + ":" + "\"" + gInfo[i].heights + "\"" + ",";
                    strDetails += "\"" + "length" + "\"" + ":" + "\"" + gInfo[i].lengths + "\"" + ",";
                    strDetails += "\"" + "qiangID" + "\"" + ":" + "\"" + gInfo[i].qiangID + "\"" + ",";
                    strDetails += "\"" + "type" + "\"" + ":" + "\"" + gInfo[i].type + "\"" + ",";
                    strDetails += "\"" + "floorTexIndex" + "\"" + ":" + "\"" + gInfo[i].floorTexIndex + "\"" + ",";
                    strDetails += "\"" + "floorTexTiledType" + "\"" + ":" + "\"" + gInfo[i].floorTexTiledType + "\"" + ",";
                    // Each object ends with its floor key, so after merging a placement still
                    // tells which floor it came from.
                    strDetails += "\"" + "FloorLayer" + "\"" + ":" + "\"" + "FloorLayer" + floorID + "\"" + "}";
                    // Comma between objects, none after the last.
                    if (gInfo.Count > 1 && i < gInfo.Count - 1)
                    {
                        strDetails += ",";
                    }
                    // The array is closed and the entry appended only at the last object, followed
                    // by the ';' separator.
                    if (i == gInfo.Count - 1)
                    {
                        strDetails += "]" + ";";
                        str += strDetails;
                    }
                }
            }
            // Removes the trailing ';' of the last entry.
            if (str != null && str.Length > 1)
            {
                str = str.Remove(str.Length - 1, 1);
            }
            if (FloorLayerGoodsData.ContainsKey("FloorLayer" + floorID))
            {
                FloorLayerGoodsData.Remove("FloorLayer" + floorID);
                FloorLayerGoodsData.Add("FloorLayer" + floorID, str);
            }
            else
            {
                FloorLayerGoodsData.Add("FloorLayer" + floorID, str);
            }
        }
        // Merged with the other floors by mSortGoodsData, then passed through DWMng.SaveData.
        return DWMng.SaveData(mSortGoodsData(str));
    }
    /// <summary>
    /// 处理上传数据
    /// </summary>
    /// <param name="order_detail"></param>
    /// <param name="goods_info"></param>
    /// <returns></returns>
    private static IEnumerator UpToService(string order_detail, string goods_info,string orderDesign)
    {
        // Nothing is uploaded without house data and a non-empty plan name; the tips overlay is
        // hidden and the coroutine ends.
        if (order_detail != null && PlaneUIMgr.BaseInfo.planeName != null && PlaneUIMgr.BaseInfo.planeName.Length != 0)
        {
            WWWForm form = new WWWForm();
            // The token field is added only when a login token exists.
            if (LoginSucces.tokens != null)
            {
                form.AddField("token", LoginSucces.tokens);
            }
            form.AddField("buy_info", goods_info);
            form.AddField("order_detail", order_detail);
            form.AddField("id", LoginSucces.orderID.ToString());
            form.AddField("delivery_id", "3");
            form.AddField("accept_time", "任意");
            form.AddField("payment", "15");
            form.AddField("order_message", string.Empty);
            form.AddField("tax_title", string.Empty);
            form.AddField("num", "1");
            form.AddField("origin", "vr");
            form.AddField("order_img", CadData);
            form.AddField("name", PlaneUIMgr.BaseInfo.planeName);

            // mobile and accept_name are sent only when a phone number is set.
            if (PlaneUIMgr.BaseInfo.telphone != null)
            {
                form.AddField("mobile", PlaneUIMgr.BaseInfo.telphone);
                form.AddField("accept_name", PlaneUIMgr.BaseInfo.UserName);
            }
            form.AddField("built_area", PlaneUIMgr.PlaneInfo.text_build);
            // Null profile values are sent as empty strings.
            form.AddField("house_type", PlaneUIMgr.PlaneInfo.buildType == null?string.Empty : PlaneUIMgr.PlaneInfo.buildType);
            form.AddField("room_style_id", PlaneUIMgr.BaseInfo.fengge == null ? string.Empty : PlaneUIMgr.BaseInfo.fengge);
            form.AddField("room_type_id", PlaneUIMgr.BaseInfo.houseType == null ? string.Empty : PlaneUIMgr.BaseInfo.houseType);
            form.AddField("village_id", PlaneUIMgr.PlaneInfo.propertiesType == null ? string.Empty : PlaneUIMgr.PlaneInfo.propertiesType);

            // Second form for the cabinet JSON; its orderId is added only after the order upload
            // has returned.
            WWWForm door = new WWWForm();
            if (LoginSucces.tokens != null)
            {
                door.AddField("token", LoginSucces.tokens);
            }
            door.AddField("json", orderDesign);
            WWW www1 = new WWW(IUrl.service, form);
            // Polls once per step while uploading and shows the percentage without decimals; above
            // 0.99 the text is held at 99% until the request completes.
            while(!www1.isDone)
            {
                string str = "上传进度"+(www1.uploadProgress*100).ToString("F0") + "%";
                CommonUtils.SetTips(true, str, true);
                if (www1.uploadProgress > 0.99f)
                {
                    str = "上传进度" + (99).ToString("F0") + "%";
                    CommonUtils.SetTips(true, str, true);
                }
                yield return false;
            }
            // A network error skips the response handling; the request is still disposed below.
            if (www1.isDone && www1.error == null)
            {
                JsonData data = JsonMapper.ToObject(www1.text);
                // Only code "200" counts as success; its data text is shown as the tip.
                if (data["code"].ToString() == "200")
                {
                    string m_tipsStr = data["data"].ToString();
                    CommonUtils.SetTips(true, m_tipsStr,true);
                    // On the first successful upload the returned id becomes the order ID
                    // everywhere, and int.Parse throws if it is not numeric. Later uploads keep
                    // LoginSucces.orderID, which the form already sent as id.
                    if (saveNum == SaveNum.none)
                    {
                        int tID = int.Parse(data["id"].ToString());
                        renderID = tID;
                        orderID = tID;
                        LoginSucces.orderID = tID;
                        saveNum = SaveNum.one;
                    }else{
                        orderID =renderID =  LoginSucces.orderID;
                        saveNum = SaveNum.more;
                    }
                    //柜子和拼砖数据随订单ID上传
                    door.AddField("orderId", LoginSucces.orderID.ToString());
                    WWW www2 = new WWW(IUrl.yigui_order, door);
                    while (!www2.isDone)
                        yield return false;
                    www2.Dispose();
                    // Starts the separate tile-layout upload, which sends the same
                    // LoginSucces.orderID.
                    SpellingOrder.CreateJsonFile();
                    // When a rendering panel was requested, it is opened only once the order
                    // exists.
                    if (xuanRanPanelAnim.isCreateRenderingPanel)
                    {
                        CommonUtils.SetCanvas().Find("UIComm/xuanran/xuanranPanel").GetComponent<xuanRanPanelAnim>().EnterAnimation();
                        RenderSet.CreateRenderPlane();
                    }
                    yield return new WaitForSeconds(2);
                    CommonUtils.SetTips(false, string.Empty, false);
                }
                else
                {
                    // On any other code the server message is shown and then hidden again straight
                    // away.
                    CommonUtils.SetTips(true, data["data"].ToString(),true);
                    CommonUtils.SetTips(false, string.Empty,false);
                }
            }
            www1.Dispose();
        }
        else
        {
            CommonUtils.SetTips(false, string.Empty, false);
            yield break;
        }
        yield return true;
    }
    /// <summary>
    /// Groups active models under DownAssetController.Model by their JSON id into
    /// DataMgr.OrderModelData, then turns the groups into goods lists; does nothing when that root
    /// is missing.
    /// </summary>
    private static void Order_Model()
    {
        if (!DownAssetController.Model)
        {
            return;
        }

        // GetComponentsInChildren without includeInactive already skips objects that are inactive
        // in the hierarchy.
        ModelInfo[] models = DownAssetController.Model.transform.GetComponentsInChildren<ModelInfo>();
        ArrangementModel(GetActiveObj(models));
        AddDataToOrderList();
    }

    /// <summary>
    /// Keeps models whose own GameObject is active and pairs each with its info JSON.
    /// </summary>
    private static List<OrderModelData> GetActiveObj(ModelInfo[] models)
    {
        List<OrderModelData> tList = new List<OrderModelData>();

        for (int i = 0; i < models.Length; i++)
        {
            if (models[i].gameObject.activeSelf)
            {
                ModelInfo tModelInfo = models[i];
                OrderModelData tmd = new OrderModelData { obj = models[i].gameObject, json = tModelInfo.info.json };
                tList.Add(tmd);
            }
        }
        return tList;
    }

    /// <summary>
    /// Puts every model into its ID group, visiting IDs in order of first appearance. Example: IDs
    /// [A, B, A]: at i = 0 the A at 0 is added, the reverse scan adds the A at 2 and removes it,
    /// then i = 1 adds B, giving A:[0,2] and B:[1]. The inner scan runs backwards so RemoveAt does
    /// not shift positions still to be checked.
    /// </summary>
    private static void ArrangementModel(List<OrderModelData> tList)
    {
        if (tList.Count == 0)
        {
            return;
        }
        for (int i = 0; i < tList.Count; i++)
        {
            string ID = tList[i].json["id"].ToString();
            AddNewModelData(tList[i]);
            for (int k = tList.Count - 1; k > i; k--)
            {
                if (tList[k].json["id"].ToString() == ID)
                {
                    AddNewModelData(tList[k]);
                    tList.RemoveAt(k);
                }
            }
        }
    }

    /// <summary>
    /// Appends to the list for the model's ID, creating that list on first use.
    /// </summary>
    private static void AddNewModelData(OrderModelData info)
    {
        List<OrderModelData> aaa;
        if (DataMgr.OrderModelData.TryGetValue(info.json["id"].ToString(), out aaa))
        {
            aaa.Add(info);
        }
        else
        {
            List<OrderModelData> tempList = new List<OrderModelData>();
            tempList.Add(info);
            aaa = tempList;
            DataMgr.OrderModelData.Add(info.json["id"].ToString(), aaa);
        }
    }

    /// <summary>
    /// Turns each ID group into one GoodsInfo per placement, with world position, Euler angles and
    /// local scale as strings; every item's num is the group size and type is "1".
    /// </summary>
    private static void AddDataToOrderList()
    {
        foreach (KeyValuePair<string, List<OrderModelData>> temp in DataMgr.OrderModelData)
        {
            List<GoodsInfo> tInfo = new List<GoodsInfo>();
            for (int j = 0; j < temp.Value.Count; j++)
            {
                GameObject aModelObj = temp.Value[j].obj;
                Vector3 V_Pos = aModelObj.transform.position;
                Vector3 V_Scl = aModelObj.transform.localScale;
                Vector3 V_Erc = aModelObj.transform.eulerAngles;

                GoodsInfo goodsObj = new GoodsInfo();
                goodsObj.good_name = aModelObj.name;
                goodsObj.goods_id = temp.Key.ToString();
                goodsObj.num = temp.Value.Count.ToString();
                goodsObj.px = V_Pos.x.ToString();
                goodsObj.py = V_Pos.y.ToString();
                goodsObj.pz = V_Pos.z.ToString();
                goodsObj.rx = V_Erc.x.ToString();
                goodsObj.ry = V_Erc.y.ToString();
                goodsObj.rz = V_Erc.z.ToString();
                goodsObj.sx = V_Scl.x.ToString();
                goodsObj.sy = V_Scl.y.ToString();
                goodsObj.sz = V_Scl.z.ToString();
                goodsObj.url = string.Empty;
                goodsObj.Layer = string.Empty;
                goodsObj.widths = string.Empty;
                goodsObj.heights = string.Empty;
                goodsObj.lengths = string.Empty;
                goodsObj.currentFace = string.Empty;
                goodsObj.qiangID = string.Empty;
                goodsObj.type = "1";
                goodsObj.floorTexIndex = string.Empty;
                goodsObj.floorTexTiledType = string.Empty;
                tInfo.Add(goodsObj);
            }
            // An ID already present is kept as it is; SaveOrder clears sameIDList so each save
            // starts empty.
            if (!DataMgr.sameIDList.ContainsKey(temp.Key.ToString()))
            {
                DataMgr.sameIDList.Add(temp.Key, tInfo);
            }
        }
    }

    /// <summary>
    /// Merges the current floor's goods with the other floors' entries in FloorLayerGoodsData,
    /// summing counts and joining detail arrays per ID. Example: current A|2|[x,y] and another
    /// floor A|1|[z];B|1|[w] give A|3|[x,y,z];B|1|[w]. With an empty map the input is returned
    /// unchanged.
    /// </summary>
    private static string mSortGoodsData(string str)
    {
        // Each entry splits on '|' into ID, count and bracketed details; the brackets are stripped
        // so details from several floors can be joined with commas.
        string[] strArry = str.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
        List<GoodsDataInfo> goodsIDList = new List<GoodsDataInfo>();

        for (int i = 0; i < strArry.Length; i++)
        {
            string[] cArry = strArry[i].Split('|');
            string temp = cArry[2].Replace("[", string.Empty);
            temp = temp.Replace("]", string.Empty);
            GoodsDataInfo goodsInfo = new GoodsDataInfo();
            goodsInfo.goodID = cArry[0];
            goodsInfo.num = cArry[1];
            goodsInfo.detail = temp;
            goodsIDList.Add(goodsInfo);
        }
        if (FloorLayerGoodsData.Count > 0)
        {
            foreach (var floor in FloorLayerGoodsData)
            {
                // The current floor was already parsed from str, so its stored copy is skipped.
                if ("FloorLayer" + floorID ==floor.Key)
                {
                    continue;
                }
                string tstr = (string)floor.Value;
                string[] tstrArry = tstr.Split(';');
                for (int i = 0; i < tstrArry.Length; i++)
                {
                    string[] cArry = tstrArry[i].Split('|');
                    string temp = cArry[2].Replace("[", string.Empty);
                    temp = temp.Replace("]", string.Empty);
                    bool hasID = false;
                    for (int j = 0; j < goodsIDList.Count; j++)
                    {
                        if (goodsIDList[j].goodID == cArry[0])
                        {
                            // Counts are parsed as integers, summed and stored back as text.
                            goodsIDList[j].num = (int.Parse(goodsIDList[j].num) + int.Parse(cArry[1])).ToString();
                            goodsIDList[j].detail += "," + temp;
                            hasID = true;
                        }
                    }
                    if (!hasID)
                    {
                        GoodsDataInfo goodsInfo = new GoodsDataInfo();
                        goodsInfo.goodID = cArry[0];
                        goodsInfo.num = cArry[1];
                        goodsInfo.detail = temp;
                        goodsIDList.Add(goodsInfo);
                    }
                }
            }
            // Rebuilds the string in the same format, with ';' between entries and none after the
            // last.
            string tempStr = string.Empty;
            for (int i = 0; i < goodsIDList.Count; i++)
            {
                if (i == goodsIDList.Count - 1)
                {
                    tempStr += goodsIDList[i].goodID + "|" + goodsIDList[i].num + "|" + "[" + goodsIDList[i].detail + "]";
                }
                else
                {
                    tempStr += goodsIDList[i].goodID + "|" + goodsIDList[i].num + "|" + "[" + goodsIDList[i].detail + "]" + ";";
                }
                str = tempStr;
            }
            return str;
        }
        else
        {
            return str;
        }
    }
    /// <summary>
    /// Stores both end points of every edge under keys p0, p1, p2 and so on: edge n gives p(2n) and
    /// p(2n+1), so a point shared by two edges is written twice.
    /// </summary>
    private static Dictionary<string, PointInfo> GetPointData()
    {
        Dictionary<string, PointInfo> PointData = new Dictionary<string, PointInfo>();
        var tPoint = DrawHouseUnit.unique.allEdges.GetEnumerator();
        int ID = 0;
        while (tPoint.MoveNext())
        {
            PointData.Add("p" + ID++, new PointInfo(tPoint.Current.Value.p1));
            PointData.Add("p" + ID++, new PointInfo(tPoint.Current.Value.p2));
        }
        return PointData;
    }

    /// <summary>
    ///设置订单的页面状态
    /// </summary>
    /// <param name="currentID"></param>
    public static void SetOrderDataOfHistroyCtr(int currentID)
    {
        // An empty history list returns at once; otherwise currentID must be a valid index into
        // it.
        if (HistroyRecodMgr.HistroyRecodList.Count == 0)
        {
            return;
        }
        HistroyData tempData = HistroyRecodMgr.HistroyRecodList[currentID];
        switch (tempData.type)
        {
            // Entries of type "0" look up the scene object by its recorded name.
            case "0"://添加商品
                GameObject go = GameObject.Find(tempData.objName);
                break;
        }
    }


}
/// <summary>
/// Pairs a placed model object with the JSON from its ModelInfo; the JSON's id is what groups
/// models into goods entries.
/// </summary>
public class OrderModelData
{
    public GameObject obj;
    public JsonData json;
}
/// <summary>
/// A plan point kept as strings; the 2D y goes to pz because the plan lies on the world XZ plane,
/// as the capture camera placement also uses.
/// </summary>
public class PointInfo
{
    public string px;
    public string pz;
    public PointInfo(AnalyticGeometry2D.Point p)
    {
        px = p.x.ToString();
        pz = p.y.ToString();
    }
    public PointInfo(string v1, string v2)
    {
        this.px = v1;
        this.pz = v2;
    }
}
public class CubeInfo
{
    public string cubeID;
    public string cubeHeight;
    public string cubeHouDu;
}
/// <summary>
/// One merged entry in mSortGoodsData; num holds a decimal count and detail the comma-joined
/// objects without brackets.
/// </summary>
public class GoodsDataInfo
{
    public string goodID;
    public string num;
    public string detail;
}
/// <summary>
/// Plan and contact fields held as static members of nested structs, read by the auto-save gate and
/// the order form.
/// </summary>
public class PlaneUIMgr
{
    public struct BaseInfo
    {
        /// <summary>
        /// A non-empty value is required both for the timer to open the auto-save gate and for
        /// UpToService to upload.
        /// </summary>
        public static string planeName = null;
        public static string UserName;
        public static string telphone = null;
        public static string fengge;
        public static string houseType;
    }
    public struct PlaneInfo
    {
        public static string text_build = null;//面积
        public static string text_taonei = null;//使用面积
        public static string buildType = null;//建筑类型
        public static string shi = null;
        public static string ting = null;
        public static string wei = null;
        public static string chu = null;
        public static string cityType = null;
        public static string propertiesType = null;//小区
    }
}

/// <summary>
/// Tile-layout records rebuilt during SaveOrder and uploaded with the order ID after the order
/// upload succeeds.
/// </summary>
public class SpellingOrder
{
    /// <summary>
    /// 拼砖订单信息
    /// </summary>
    public static Dictionary<string,Dictionary<string, Dictionary<string, string>>> spellingList = new Dictionary<string, Dictionary<string, Dictionary<string, string>>>();
    // string-->ObjectName
    // string-->areaName [1,2,3,4]
    // string-->spellingID [2,3]
    // string-->goodID [砖ID1-砖ID2-砖ID3...]

    /// <summary>
    /// 清除数据
    /// </summary>
    public static void CleanData()
    {
        spellingList.Clear();
    }
    //取得数据，进行比较
    public static void GetData(string objID,string spellingID,string goodID,string areName)
    {
        // Stores goodID under object, area and spelling ID. A new object or new area gets a fresh
        // entry; a known area without this spelling ID is replaced by one holding only this ID.
        // With a stored value, the new goodID replaces it only when the two '&'-separated lists
        // share at least one ID.
        MonoBehaviour.print("拼砖数据记录");
        Dictionary<string, Dictionary<string, string>> outDic;
        if (spellingList.TryGetValue(objID, out outDic))
        {
            //有物体編號

            Dictionary<string, string> innerDic;
            if (outDic.TryGetValue(areName, out innerDic))
            {
                //有内部区域编号
                string tgetGoodID;
                if (innerDic.TryGetValue(spellingID, out tgetGoodID))
                {
                    //有拼砖种类ID
                    string[] tCArry = tgetGoodID.Split('&');
                    string[] nCArry = goodID.Split('&');
                    ArrayList aList = ArrList(tCArry);
                    ArrayList bList = ArrList(nCArry);
                    for(int i =0; i < bList.Count;i++)
                    {
                        for(int j = 0; j < aList.Count;j++)
                        {
                            if(bList[i].Equals(aList[j]))
                            {
                                //有商品引用
                                aList.RemoveAt(j);
                            }
                        }
                    }
                    // aList is shorter only when some ID of the new list matched one of the stored
                    // IDs.
                    if (aList.Count < tCArry.Length)
                    {
                        innerDic[spellingID] = goodID;
                    }
                }
                else
                {
                    //没有种类建立内部区域
                    outDic.Remove(areName);
                    Dictionary<string, string> mInnerDic = new Dictionary<string, string>();
                    mInnerDic.Add(spellingID, goodID);
                    outDic.Add(areName, mInnerDic);
                }
            }
            else
            {
                //没有区域建区域
                innerDic = new Dictionary<string, string>();
                Dictionary<string, string> mInnerDic = new Dictionary<string, string>();
                mInnerDic.Add(spellingID, goodID);
                outDic.Add(areName, mInnerDic);
            }
        }
        else
        {
            //没有物体编号
            Dictionary<string, string> innerDic = new Dictionary<string, string>();
            Dictionary<string, string> mInnerDic = new Dictionary<string, string>();
            outDic = new Dictionary<string, Dictionary<string, string>>();
            mInnerDic.Add(spellingID, goodID);
            outDic.Add(areName, mInnerDic);
            spellingList.Add(objID, outDic);
        }
    }

    /// <summary>
    /// Copies the strings into an ArrayList so matched entries can be removed during comparison.
    /// </summary>
    private static ArrayList ArrList(string[] str)
    {
        ArrayList tList = new ArrayList();
        for(int i = 0; i < str.Length;i++)
        {
            tList.Add(str[i]);
        }
        return tList;
    }

    //枚举类型 拼砖 橱柜衣柜
    public enum OrderType
    {
        spelling_brick,
        Wardrobe_cabinet
    }
    //创建json数据
    public static void CreateJsonFile()
    {
        // Serializes the whole nested map, keyed by object, then area, then spelling ID.
        string json = JsonMapper.ToJson(spellingList);

        // The upload is handed to SystemEvt.StartCoroutineAction rather than awaited here.
        SystemEvt.StartCoroutineAction.Invoke(SpellingOrder.UpToServer(json,OrderType.spelling_brick));
    }
    /// <summary>
    /// Posts json with the token and the current LoginSucces.orderID to the URL chosen by type, and
    /// only logs the server reply.
    /// </summary>
    public static IEnumerator UpToServer(string json, OrderType type)
    {
        CommonUtils.SetLog("**********************************************拼砖+衣柜橱柜数据上传");
        if (json != null)
        {
            string url=null;
            switch (type)
            {
                case OrderType.spelling_brick:
                    url =  IUrl.SpellingBrick;
                    break;
                case OrderType.Wardrobe_cabinet:
                    url = IUrl.yigui_order;
                    break;
            }
            WWWForm form = new WWWForm();
            if (LoginSucces.tokens != null)
            {
                form.AddField("token", LoginSucces.tokens);
            }
            form.AddField("json", json);
            form.AddField("orderId", LoginSucces.orderID);    
            WWW www = new WWW(url, form);
            // Yielding the WWW lets Unity resume this coroutine when the request has finished.
            yield return www;
            if (www.isDone && www.error == null)
            {
                JsonData data = JsonMapper.ToObject(www.text);
                if (data["code"].ToString() == "200")
                {
                    CommonUtils.SetLog("上传成功=" + data["data"].ToString());
                }
                else
                {
                    CommonUtils.SetLog(data["data"].ToString());
                }
            }
        }
        yield return true;
    }
}

/// <summary>
/// Escape handling: leaves VR rendering, closes the large texture view, or asks whether to save
/// before quitting.
/// </summary>
public class QuitAppMgr
{
    static GameObject QuitUI;
    static Action sh, si;
    static UICommonTipData.OnFunc1Btn sj;
    static UICommonTipData.OnFunc2Btn sk;
    /// <summary>
    /// Read by SaveOrder after its upload loop; true makes it quit the application.
    /// </summary>
    public static bool quitAfterSave = false;

    public static void QuitApp()
    {
        // Only an Escape press does anything.
        if (new QuickKeyCtr().KeyDown(KeyCode.Escape))
        {
            // In MVR pay mode with rendering active, Escape ends rendering, exits the VR camera
            // setup and resets the pay mode instead of quitting.
            if (RenderCtrl.rendCtrl != null && EnumList.payProject == EnumList.PayProjec.MVR)
            {
                SystemEvt.StartCoroutineAction.Invoke(GameObject.Find("rendCtrl").GetComponent<RenderCtrl>().EndRend());
                VRCameraMgr.CloseVrSet();
                SystemEvt.updateEvt -= VRCameraMgr.SetEnabled;           
                EnumList.payProject = EnumList.PayProjec.NONE;
                return;
            }
            // With the large texture shown, Escape closes it; otherwise the quit dialog opens.
            if (EnumList._viewTex == EnumList.ViewTex.YES)
            {
                RenderTexList.CloseBigTexture();
            }
            else
            {
                CreateHintRect();
            }
        }
    }

    private static void CreateHintRect()
    {
        // The first callback quits without saving; the second saves first and relies on SaveOrder
        // to quit afterwards.
        CommInter.OnOpenWindow(PanelName.UICommonTips, new UICommonTipData("温馨提示", "是否在关闭前保存对此场景的修改？", "如果不保存你的修改将要丢失", TipsType.saveAndQuit,null,
            () =>
             {                 
                 Application.Quit();
             }, () =>
             {
                 //关闭前保存
                 Quit();
             }, null), true);                        
    }
    /// <summary>
    /// Requests a save through CommonUtils.UISave and sets quitAfterSave, which SaveOrder checks
    /// after its upload loop.
    /// </summary>
    private static void Quit()
    {
        CommonUtils.UISave("78.5", "82.6", "2", "1", "1", "1");
        quitAfterSave = true;                         //保存后退出
    }
}
