/*
 * Manages the scene's downloaded content. It keeps caches and static registries of placed
 * furniture, fetches product textures and encrypted model bundles over HTTP, and tears the scene
 * down again. Downloads are iterator coroutines that callers advance by hand, one `MoveNext` per
 * frame, and read the result from `Current` once the coroutine ends. `Model.Get` feeds `DownGood`,
 * which places the clone, registers it in `DataMgr.AllModelInfoList` and then attaches its texture
 * through `MatData.GetTextur`. `RegainCommFun` saves and clears any existing plan, resets
 * per-floor state and then starts restoring an order.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using LitJson;
using UnityEngine;
using script.common;

public class DataMgr
{
    /// <summary>
    /// Every furniture object placed by `Model.DownGood` is added here, so `CleanModel` can destroy
    /// them all when the scene is cleared.
    /// </summary>
    public static List<GameObject> AllModelInfoList = new List<GameObject>();

    public static Dictionary<string, List<GoodsInfo>> sameIDList = new Dictionary<string, List<GoodsInfo>>();


    //家具存储
    [Tooltip("订单--家具")]
    public static Dictionary<string, List<OrderModelData>> OrderModelData = new Dictionary<string, List<OrderModelData>>();

    /// <summary>
    /// Resets every scene subsystem in turn, drops furniture and cached yz and same-ID entries,
    /// closes the wallpaper and column attribute panels, and finally returns the view to 2D.
    /// </summary>
    public static void CleanScenes()
    {
        Debug.Log("清空画布执行这里");
        DrawHouseUnit.unique.Clear();
        CleanFurniture();
        HouseMng.Clear();
        Ceiling.Clear();
        EditRegion.DeleteAll();
        FloorTileMng.Clear();
        MatData.yzInfo.Clear();
        DWMng.Clean();
        sameIDList.Clear();
        JieGouMgr.CleanData();

        ClearAttrPlan();
        Mess.OnViewState(EnumList.ViewType.TwoD);
    }
    public static void CleanFurniture()
    {
        // The `mNull` event is raised before the order data and model objects are dropped, so its
        // listeners run while the furniture still exists.
        SystemEvt.mNull.Invoke();
        OrderModelData.Clear();
        CleanModel();
    }
    private static void ClearAttrPlan()
    {
        CommonUtils.CloseAttr(AttrNameType.wallpaper);
        CommonUtils.CloseAttr(AttrNameType.struct_zhuzi);
    }


    /// <summary>
    /// The early return makes a call on an empty list a no-op. Unity's `Destroy` only takes effect
    /// at the end of the frame, so the list can be cleared right after queuing the destroys.
    /// </summary>
    private static void CleanModel()
    {
        if (AllModelInfoList.Count == 0) return;
        for (int i = 0; i < AllModelInfoList.Count; i++)
        {
            UnityEngine.Object.Destroy(AllModelInfoList[i]);
        }
        AllModelInfoList.Clear();
    }


}

public class MatData
{
    //On Memery
    static readonly Dictionary<long, Texture2D> textsInMemery = new Dictionary<long, Texture2D>();
    public static Dictionary<string, YZInfo> yzInfo = new Dictionary<string, YZInfo>();

    /// <summary>
    /// Runs one `GetTextur` coroutine per ID side by side and advances each of them once per frame
    /// until all have finished. The last value it yields is an array in the same order as `IDs`,
    /// and an entry stays null when its download failed.
    /// </summary>
    public static IEnumerator GetTexturs(int[] IDs)
    {
        var textures = new Texture[IDs.Length];
        List<IEnumerator> es = new List<IEnumerator>();
        for (int i = 0; i < IDs.Length; i++)
        {
            es.Add(GetTextur(IDs[i]));
        }
        var done = false;
        while (!done)
        {
            done = true;

            for (int i = 0; i < es.Count; i++)
            {
                // A finished enumerator keeps its last yielded value in `Current`. The `as
                // Texture` cast turns a non-texture final value, such as the frame wait left
                // behind by a failed download, into null.
                if (es[i].MoveNext())
                {
                    done = false;
                }
                else if (textures[i] == null && (es[i].Current) != null)
                {
                    textures[i] = es[i].Current as Texture;
                }
            }
            yield return Message_Deal.IEwaitForEndOfFrame;

        }
        yield return textures;
    }
    /// <summary>
    /// 根据商品ID请求为订单对象设置纹理
    /// </summary>
    /// <param name="ID"></param>
    /// <returns>商品所使用的纹理</returns>
    public static IEnumerator GetTextur(int ID)
    {
        // A cache hit yields the stored texture at once without waiting a frame. Otherwise two
        // requests run in sequence: first the goods-info record, then the image at its `img` URL.
        if (textsInMemery.ContainsKey(ID))
        {
            yield return textsInMemery[ID];
        }
        else
        {
            //加载数据和纹理图片
            WWW www = new WWW(script.common.IUrl.goods_info + ID);
            while (www.MoveNext())
            {
                yield return Message_Deal.IEwaitForEndOfFrame;
            }
            if (www.isDone && www.error == null)
            {
                JsonData jd = (JsonData)www.text;
                GoodsInfoByID goodsInfo = JsonDataParser.GetGoodsInfoByID(www.text);
                www.Dispose();

                WWW wwwpic = new WWW(goodsInfo.img);

                while (wwwpic.MoveNext())
                {
                    yield return Message_Deal.IEwaitForEndOfFrame;
                }
                if (wwwpic.isDone && wwwpic.error == null)
                {
                    // The key is checked again after the download because another coroutine may
                    // have cached the same ID during the wait. In that case the stored texture is
                    // returned and the new one is not added.
                    if (!textsInMemery.ContainsKey(ID))
                    {
                        Texture2D tex = wwwpic.texture;
                        wwwpic.Dispose();
                        textsInMemery.Add(ID, tex);
                        yield return tex;
                    }
                    else
                    {
                        wwwpic.Dispose();
                        yield return textsInMemery[ID];
                    }
                }
                else
                {
                    wwwpic.Dispose();
                    Debug.Log("下载错误");
                    yield break;
                }
            }
            else
            {
                www.Dispose();
                Debug.Log("下载错误");
                yield break;
            }
        }
    }
    /// <summary>
    /// Derives the cache key from the URL's last path segment with its final four characters
    /// removed. For example, `.../12345.png` becomes segment `12345.png`, then key 12345. A null
    /// URL ends with no result.
    /// </summary>
    public static IEnumerator GetTextur(string texUrl)
    {
        if (texUrl == null) yield break;
        string[] stringSplit = texUrl.Split('/');
        long texID = long.Parse(stringSplit[stringSplit.Length - 1].Substring(0, stringSplit[stringSplit.Length - 1].Length - 4));

        if (textsInMemery.ContainsKey(texID))
        {
            yield return textsInMemery[texID];
        }
        else
        {
            //加载数据和纹理图片
            WWW www = new WWW(texUrl);
            while (www.MoveNext())
            {
                yield return Message_Deal.IEwaitForEndOfFrame;
            }
            if (www.isDone && www.error == null)
            {
                Texture2D tex = www.texture;
                www.Dispose();
                // A parallel request for the same URL may have filled the cache while this one
                // waited. Only the first texture is stored, but this request still yields the
                // texture it downloaded itself.
                if (!textsInMemery.ContainsKey(texID))
                {
                    textsInMemery.Add(texID, tex);
                }
                yield return tex;
            }
            else
            {
                www.Dispose();
                Debug.Log("下载错误");
                yield break;
            }
        }
    }
    public class MatInfo
    {
        public List<string> texturIds;
        public ProgramMapType programMapType;
        public AlignmentType aliType;

        public float width;
        public float height;
        public float lineWidth;
        public float ofstX;
        public float ofstY;
        public float angle;

        public MatInfo() { }
        /// <summary>
        /// Copy constructor. The `texturIds` list reference is shared with the source rather than
        /// duplicated, while the numeric and enum fields are copied by value.
        /// </summary>
        public MatInfo(MatInfo info)
        {
            this.texturIds = info.texturIds;
            this.programMapType = info.programMapType;
            this.aliType = info.aliType;

            this.width = info.width;
            this.height = info.height;
            this.lineWidth = info.lineWidth;
            this.ofstX = info.ofstX;
            this.ofstY = info.ofstY;
            this.angle = info.angle;
        }
    }
}

public class Model
{
    //On Memery
    static readonly Dictionary<int, DownModel> modelObjInMemery = new Dictionary<int, DownModel>();

    public class DownModel
    {
        public GameObject gameObject;
        public JsonData json;
        public DownModel(GameObject gameObject, JsonData json)
        {
            this.gameObject = gameObject;
            this.json = json;
        }
    }


    //Func
    /// <summary>
    /// 下载模型包
    /// </summary>
    /// <param name="ID"></param>
    /// <returns>GameObject , JsonData</returns>
    public static IEnumerator Get(int ID, GameObject pBar = null)
    {
        if (modelObjInMemery.ContainsKey(ID))
        {
            // Another coroutine is downloading this ID. This one waits until that download either
            // fills the entry or removes it after a failure, and in the removed case it ends with
            // no model.
            while (modelObjInMemery.ContainsKey(ID) && modelObjInMemery[ID] == null)
            {
                yield return Message_Deal.IEwaitForEndOfFrame;
            }
            if (!modelObjInMemery.ContainsKey(ID)) yield break;
            DownModel model = new DownModel(GameObject.Instantiate(modelObjInMemery[ID].gameObject), modelObjInMemery[ID].json);

            if (pBar)
            {
                // The bar's first child is scaled on its Y axis to show progress. A cached model
                // sets it straight to full.
                pBar.transform.GetChild(0).localScale = Vector3.one;
            }
            yield return model;
        }
        else
        {
            // The placeholder is added before any waiting, so concurrent requests for the same ID
            // wait here instead of starting a second download.
            modelObjInMemery.Add(ID, null);

            //加载Jsoninfo数据
            WWW www = new WWW(script.common.IUrl.goods_info + ID);
            while (www.MoveNext())
            {
                yield return Message_Deal.IEwaitForEndOfFrame;
            }
            if (www.isDone && www.error == null)
            {
                JsonData json = JsonMapper.ToObject(www.text);
                if (json["code"].ToString() != "200") { Debug.Log("DonwLoad Err"); }
                string url = GetUrl(json);
                if (url == null)
                {
                    Debug.Log("DonwLoad Err");
                    modelObjInMemery.Remove(ID);
                    yield break;
                }
                WWW ab_www = new WWW(url);
                while (ab_www.MoveNext())
                {
                    if (pBar)
                    {
                        pBar.transform.GetChild(0).localScale = new Vector3(1, ab_www.progress, 1);
                    }
                    yield return Message_Deal.IEwaitForEndOfFrame;
                }
                if (ab_www.isDone && ab_www.error == null)
                {

                    //解密数据，生成实例化对象
                    byte[] decryptedData = AESEncryption.AESDecrypt(ab_www.bytes, CommData.key);

                    var acr = AssetBundle.LoadFromMemoryAsync(decryptedData);
                    yield return acr;
                    if (!acr.isDone) yield return Message_Deal.IEwaitForEndOfFrame;
                    if (acr.assetBundle == null)
                    {
                        Debug.Log("DonwLoad Err");
                        modelObjInMemery.Remove(ID);
                        yield break;
                    }
                    AssetBundle ab = acr.assetBundle;
                    AssetBundleRequest asr = ab.LoadAssetAsync<GameObject>(ab.mainAsset.name);
                    yield return asr;
                    GameObject obj = (GameObject)(UnityEngine.Object.Instantiate(asr.asset));
                    // `Unload(false)` releases the bundle's data but keeps the loaded assets, so
                    // the instantiated prototype stays intact.
                    acr.assetBundle.Unload(false);
                    obj.transform.SetParent(SystemEvt.Models);
                    DownModel md = new DownModel(obj, json["data"]);
                    //缓存数据
                    modelObjInMemery[ID] = md;

                    ab_www.Dispose();
                    www.Dispose();
                    //返回当前对象集合
                    DownModel model = new DownModel(MonoBehaviour.Instantiate(modelObjInMemery[ID].gameObject), modelObjInMemery[ID].json);


                    yield return model;
                }
                else
                {
                    modelObjInMemery.Remove(ID);
                }
            }
            else
            {
                modelObjInMemery.Remove(ID);
            }
        }
    }
    /// <summary>
    /// 替换模型
    /// </summary>
    /// <param name="GoodID">商品ID</param>
    public static void Repalce(GameObject obj, int GoodID)
    {
        JsonData json = obj.GetComponent<ModelInfo>().info.json;
        Vector3 size = obj.GetComponent<BoxCollider>().size;
        Vector3 scale = obj.transform.localScale;

        GoodData FatherObj = new GoodData()
        {
            goodID = GoodID.ToString(),

            position = obj.transform.position,
            size = new Vector3(size.x * scale.x, size.y * scale.y, size.z * scale.z),
            center = obj.GetComponent<BoxCollider>().center,
            angle = obj.transform.eulerAngles,
            scale = obj.transform.localScale,
            goodType = string.Empty
        };
        switch (json["layer"].ToString())
        {
            case "41":
            case "42":
            case "43":
            case "51":
            case "52":
            case "53":
                DWinfo dW = obj.transform.parent.GetChild(0).GetComponent<DWinfo>();
                dW.goodID = GoodID;
                DWMng.Info info = new DWMng.Info(dW);
                GameObject Pbar = CommonUtils.LoadProgressbar(GoodID, json["id"].ToString(), json["layer"].ToString());
                Pbar.transform.position = FatherObj.position;

                SystemEvt.StartCoroutineAction.Invoke(DWMng.DownLoadObj(GoodID, obj.transform.parent, dW, info, Pbar));
                break;
            default:
                GameObject pbar = CommonUtils.LoadProgressbar(GoodID, json["id"].ToString(), json["layer"].ToString());
                SystemEvt.StartCoroutineAction.Invoke(DownGood(FatherObj, pbar));
                ModelSelect.UnSelect();
                script.OverrideModelToolPlaneController.sType = script.OverrideModelToolPlaneController.ToolSelect.None;
                break;
        }
        UnityEngine.Object.Destroy(obj);
    }

    /// <summary>
    /// 下载家具
    /// </summary>
    /// <param name="data">商品数据</param>
    public static IEnumerator DownGood(GoodData data, GameObject pBar = null)
    {

        if (pBar)
        {
            pBar.SetActive(true);
            pBar.transform.position = data.position;
            pBar.transform.Translate(data.center);
            pBar.transform.eulerAngles = data.angle;
            pBar.transform.localScale = data.size;
        }
        var e = Get(int.Parse(data.goodID), pBar);
        while (e.MoveNext()) { yield return Message_Deal.IEwaitForEndOfFrame; }
        DownModel model = e.Current as DownModel;
        if (model == null)
        {
            Alchemy.UFrame.IsWaitForProgressEvt?.Invoke(RegainHouseMgr.count += 1, RegainHouseMgr.toltal);
            yield break;
        }
        GameObject obj = model.gameObject;
        //校正模型材质
        obj = AxisConversion.ResetCenterPosition(obj);

        obj.transform.SetParent(ShareFunction.CreateModelParent());

        obj.transform.position = data.position;
        obj.transform.eulerAngles = data.angle;
        obj.transform.localScale = data.scale;
        // The name joins a new GUID and the goods ID with `&`, which keeps each clone unique while
        // still carrying its product ID.
        obj.name = ShareFunction.GetGUID() + "&" + model.json["id"].ToString();
        obj.tag = "model";
        //下载完成
        if (pBar)
        {
            GameObject.Destroy(pBar);
        }

        // `SetCompont` runs before `SetLayer`, and the object is registered for scene cleanup
        // before its texture is attached by a separate coroutine.
        ReceiveMessage.SetCompont(obj, model.json["layer"].ToString());
        ShareFunction.SetLayer(obj, obj.layer);
        DataMgr.AllModelInfoList.Add(obj);
        SystemEvt.StartCoroutineAction.Invoke(AddModelInfo(obj,model.json));
        Alchemy.UFrame.IsWaitForProgressEvt?.Invoke(RegainHouseMgr.count += 1, RegainHouseMgr.toltal);

    }
    /// <summary>
    /// 为Obj对象添加JsonInfo 和 纹理（同于存储和替换家具）
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="json"></param>
    /// <returns></returns>
    static IEnumerator AddModelInfo(GameObject obj, JsonData json)
    {

        ModelInfo modelInfo = obj.GetComponent<ModelInfo>();

        if (modelInfo == null)
        {
            modelInfo = obj.AddComponent<ModelInfo>();
        }

        var e = MatData.GetTextur(json["img"].ToString());
        while (e.MoveNext()) { yield return Message_Deal.IEwaitForEndOfFrame; }
        Texture2D tex = e.Current as Texture2D;

        modelInfo.info.json = json;
        modelInfo.info.m_texture = tex;
        modelInfo.info.size = obj.GetComponent<BoxCollider>().size;
    }
    /// <summary>
    /// Reads the bundle URL from the `pc` field of the JSON `data` node. It returns null when that
    /// field is absent, and `Get` treats null as a download error.
    /// </summary>
    static string GetUrl(JsonData json)
    {
        if (ReadJSON.ContainsKey(json["data"], "pc"))
            return (json["data"]["pc"]).ToString();
        return null;
    }

}

public class RegainCommFun
{
    /// <summary>
    /// 设计概览图还原成设计图
    /// </summary>
    /// <param name="orderID"></param>
    public static void RegainHouseData(int orderID, string planeName)
    {
        SystemEvt.StartCoroutineAction.Invoke(StartRegain(orderID, planeName));
    }

    static IEnumerator StartRegain(int orderID, string planeName)
    {
        // Existing edges mean a plan is already drawn. The current order is saved first and only
        // then cleared, so the clear cannot discard unsaved work.
        if (DrawHouseUnit.unique.allEdges.Count != 0)
        {

            yield return OrderMgr.SaveOrder();

            SystemEvt.CleanData.Invoke();

        }
        RegainHouseMgr.modelList.Clear();
        RegainHouseMgr.jiegouList.Clear();
        RegainHouseMgr.Floor_hpoint_List.Clear();
        RegainHouseMgr.Floor_goods_List.Clear();
        OrderMgr.FloorLayerHouseData.Clear();
        OrderMgr.FloorLayerGoodsData.Clear();
        // Restoring always starts on floor 1. The string and the UI value are set together before
        // the house data for the order is requested.
        OrderMgr.floorID = "1";
        UIFloor.OnFlooeID(1);
        PlaneUIMgr.BaseInfo.planeName = planeName;


        RegainHouseMgr.RegainHouse(orderID);
    }
}
