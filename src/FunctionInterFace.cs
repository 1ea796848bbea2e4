/*
 * Static helpers that drive the shop and design UI. They bind pointer-down handlers for structure
 * and door/window buttons, and download template, goods, brand, ad, map and category data over
 * WWW, parsing it with LitJson. Loaders write into shared static state: the item list, the raw
 * JSON array, and the wrap content and page bar taken from whichever panel was last refreshed.
 * Per-item setters such as SetTempletBtn, SetGoodsBtn and SetBrandsBtn then read that state by
 * index i. A refresh must therefore assign wrapContent and pageItem before GetGoodsList runs. The
 * goodsRequest counter drops goods responses that a newer request has superseded.
 */
using LitJson;
using script.loginRegister;
using script.common;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

public class FunctionInterFace
{
    /// <summary>
    /// Current page of items shown by the wrap content. LoadTempletList, ProductInfo and
    /// RefreshBrandList each replace it as a whole, and the item setters read entry i from
    /// whichever list was assigned last.
    /// </summary>
    public static List<GoodsListData> list;
    /// <summary>
    /// Raw data array of the last goods page parsed by ProductInfo. SetGoodsBtn indexes it with the
    /// same i as list, so entry i of list was built from jsonShare[i].
    /// </summary>
    public static JsonData jsonShare;
    /// <summary>
    /// Set by RefreshSpeciesList, NewRefreshSpeciesList and RefreshBrandList from the active panel.
    /// ProductInfo and GetBrandGoodsList write item counts into it.
    /// </summary>
    private static UIWrapContent wrapContent;
    /// <summary>
    /// Page bar of the active panel. GetGoodsList stops without loading goods while this is null.
    /// </summary>
    private static PageItem pageItem;
    /// <summary>
    /// Per-item scratch values that ProductInfo fills before handing them to SaveInfo. Being
    /// static, they keep the previous item's values unless reassigned.
    /// </summary>
    private static string _goodsId, _name, _goodsNo, _comments, _sale, _grade, _img, _sellPrice;
    /// <summary>
    /// Retry counter shared by SetTempletBtn, IniTempletPanl and SetBrandsBtn, so failures across
    /// all buttons add up. The refresh methods reset it to 0. Once a check sees a value above 30,
    /// every retry loop that shares it gives up until the next reset.
    /// </summary>
    public static int tryTimes = 0;  //加载图片时的网络尝试次数
    /// <summary>
    /// Brand goods URL remembered by GetBrandGoodsList in Brand mode; later page requests made in
    /// Goods mode reuse it.
    /// </summary>
    private static string brandurl;
    /// <summary>
    /// Request sequence number. GetGoodsList takes a new value and LoadGoods captures the current
    /// one, and a response is used only if its number is still the latest. Example: request A gets
    /// 1, request B gets 2; when A's response arrives, 1 != 2, so it is dropped.
    /// </summary>
    private static int goodsRequest = 0;

    /// <summary>
    /// Filled by RefreshDropList. Index 0 holds an empty string for the placeholder option, and
    /// index k holds the id behind dropdown option k, so a dropdown value maps straight to an id.
    /// </summary>
    public static string[] m_styleRoom;
    public static string[] m_RoomType;
    public static string[] m_GetChoiceEstate;

    /// <summary>
    /// Row of a template filter list. Server rows fill all four fields; the fixed sort and type
    /// entries built in IniTempletPanl set only id and name.
    /// </summary>
    public struct TempletIfo
    {
        public string id;    //Id
        public string name;    //名称
        public string sort;    //排序字段
        public string create_time;    //创建时间
    }

    public enum ModelTiHuan
    {
        open,
        close
    }
    /// <summary>
    /// Starts as close.
    /// </summary>
    public static ModelTiHuan modelTiHuan = ModelTiHuan.close;

    /// <summary>
    /// Binds one of four structure creators to btn's pointer-down event according to index 0–3; any
    /// other index binds nothing.
    /// </summary>
    public static void CreatJieGou(GameObject btn,int index)
    {
        switch (index)
        {
            case 0:
                ShareFunction.EventSelf(btn, UnityEngine.EventSystems.EventTriggerType.PointerDown, Zhuzi);
                break;
            case 1:
                ShareFunction.EventSelf(btn, UnityEngine.EventSystems.EventTriggerType.PointerDown, HengLiang);
                break;
            case 2:
                ShareFunction.EventSelf(btn, UnityEngine.EventSystems.EventTriggerType.PointerDown, Ditai);
                break;
            case 3:
                ShareFunction.EventSelf(btn, UnityEngine.EventSystems.EventTriggerType.PointerDown, Hole);
                break;
        }
    }
    /// <summary>
    /// Switches to the 2D view when another view is active and clears the hover and canvas-drag
    /// states, then yields once so the coroutine ends on the next frame.
    /// </summary>
    static IEnumerator TurnModel()
    {
        if (EnumList.mType != EnumList.ViewType.TwoD)
        {
            Mess.OnViewState(EnumList.ViewType.TwoD);
        }
        EnumList.onHovel = EnumList.OnHovel.no;
        CameraCtr._DragCanvas = CameraCtr.DragCanvas.no;
        yield return null;
    }
    /// <summary>
    /// All four structure handlers close the regain-house back state, start the view switch and
    /// then create their structure type; they differ only in the JieGouType passed.
    /// </summary>
    static void Zhuzi(BaseEventData data)
    {
        RegainHouseMgr.backmgr = RegainHouseMgr.BackMgr.close;

        SystemEvt.StartCoroutineAction(TurnModel());
        JieGouMgr.CreateJieGou(JieGouMgr.JieGouType.zhuzi);
    }
    static void HengLiang(BaseEventData data)
    {
        RegainHouseMgr.backmgr = RegainHouseMgr.BackMgr.close;

        SystemEvt.StartCoroutineAction(TurnModel());
        JieGouMgr.CreateJieGou(JieGouMgr.JieGouType.hengliang);
    }
    static void Ditai(BaseEventData data)
    {
        RegainHouseMgr.backmgr = RegainHouseMgr.BackMgr.close;

        SystemEvt.StartCoroutineAction(TurnModel());
        JieGouMgr.CreateJieGou(JieGouMgr.JieGouType.ditai);
    }
    static void Hole(BaseEventData data)
    {
        RegainHouseMgr.backmgr = RegainHouseMgr.BackMgr.close;

        SystemEvt.StartCoroutineAction(TurnModel());
        JieGouMgr.CreateJieGou(JieGouMgr.JieGouType.hole);
    }

    /// <summary>
    /// Binds one of six DWMng handlers to obj's pointer-down event according to index 0–5; any
    /// other index binds nothing.
    /// </summary>
    public static void CreatDoorWindow(GameObject obj,int index)
    {
        switch (index)
        {
            case 0:
                ShareFunction.EventSelf(obj, UnityEngine.EventSystems.EventTriggerType.PointerDown, DWMng.DanKdoor);
                break;
            case 1:
                ShareFunction.EventSelf(obj, UnityEngine.EventSystems.EventTriggerType.PointerDown, DWMng.ShuangKdoor);
                break;
            case 2:
                ShareFunction.EventSelf(obj, UnityEngine.EventSystems.EventTriggerType.PointerDown, DWMng.TuiLadoor);
                break;
            case 3:
                ShareFunction.EventSelf(obj, UnityEngine.EventSystems.EventTriggerType.PointerDown, DWMng.RectWindow);
                break;
            case 4:
                ShareFunction.EventSelf(obj, UnityEngine.EventSystems.EventTriggerType.PointerDown, DWMng.PiaoWindow);
                break;
            case 5:
                ShareFunction.EventSelf(obj, UnityEngine.EventSystems.EventTriggerType.PointerDown, DWMng.LuoDiWindow);
                break;
        }
    }
    /// <summary>
    /// Loads the template house list and sizes the given wrap content for it. The parameter shadows
    /// the static wrapContent field, so that field is not changed here. m_query is appended as-is
    /// after the token, so it must carry its own leading "&amp;".
    /// </summary>
    public static IEnumerator LoadTempletList(UIWrapContent wrapContent, string m_query = "")
    {
        string url_t = IUrl.TempletHouse + "&token=" + LoginSucces.tokens + m_query;
        WWW www = new WWW(url_t);
        yield return www;
        JsonData json_t;
        // A network error logs and ends the coroutine, as does a response code other than "200"
        // below, leaving list as it was.
        if (www.isDone && www.error== null)
        {
            json_t = JsonMapper.ToObject(www.text);
            www.Dispose();
        }
        else
        {
            CommonUtils.SetErrorLog("www is not done.");
            www.Dispose();
            yield break;
        }
        if (json_t["code"].ToString() != "200")
        {
            yield break;
        }
        JsonData getData = json_t["data"];
        int value = 0;
        // Counts entries that have an id, then reads the first that many entries by position. This
        // relies on entries with an id coming first. Example: 5 entries with the last lacking an
        // id gives value 4, so entries 0–3 are read.
        for (int i = 0; i < getData.Count; i++)
        {
            if (ReadJSON.ContainsKey(getData[i], "id"))
                value++;
        }

        List<GoodsListData> _list = new List<GoodsListData>();
        for (int i = 0; i < value; i++)
        {

            GoodsListData goodslistdata = new GoodsListData
            {
                _goodsId = getData[i]["id"].ToString(),
                _name = getData[i]["name"].ToString(),
                _img = getData[i]["order_img"].ToString(),
                _createTime = getData[i]["create_time"].ToString()
            };
            _list.Add(goodslistdata);
        }
        list = _list;
        // Twenty cells are shown at once, and the data count equals the number of rows read.
        wrapContent.viewCount = 20;
        wrapContent.setDataCount(value);
        wrapContent.Init(value);
    }
    /// <summary>
    /// Fills one template button from list[i]: downloads its image, then sets the button's name to
    /// the template id, the image, the name and time texts, and the click handler. If list has not
    /// been loaded yet, the button is left untouched.
    /// </summary>
    public static IEnumerator SetTempletBtn(int i, GameObject btn)
    {
        if (list == null)
            yield break;

        WWW www = new WWW(list[i]._img);

        yield return www;

        if (www.isDone && www.error == null)
        {
            Texture2D texModel = www.texture;
            www.Dispose();
            // The button may have been destroyed while the download ran, so nothing is written
            // unless it still exists.
            if (btn)
            {
                btn.name = list[i]._goodsId;
                Transform backImage = btn.transform.Find("BackImage");
                backImage.gameObject.GetComponent<RawImage>().texture = texModel;                                 //原图
                btn.transform.Find("UserName").gameObject.GetComponent<Text>().text = list[i]._name;
                btn.transform.Find("TimeText").gameObject.GetComponent<Text>().text = list[i]._createTime;
                UIEventTriggerListener.Get(btn).onClick = mBackYanBanHouse;
            }
        }
        else
        {
            // The check compares the value before incrementing. Starting from 0, failures see 0 to
            // 30 and retry; the 32nd failure sees 31 and stops, giving at most 31 retries, fewer
            // if other loaders have already raised the shared counter.
            if (tryTimes++ > 30)
            {
                yield break;
            }
            yield return new WaitForSeconds(3.0f);
            // Retries by running this method again as a nested coroutine three seconds later; the
            // outer coroutine waits for it.
            yield return SetTempletBtn(i, btn);
        }
    }

    /// <summary>
    /// Reads the template id back from the button name set in SetTempletBtn; the name must be
    /// numeric for int.Parse. The displayed user name is passed along with it.
    /// </summary>
    private static void mBackYanBanHouse(GameObject go)
    {
        RegainCommFun.RegainHouseData(int.Parse(go.name), go.transform.Find("UserName").GetComponent<Text>().text);
    }
    /// <summary>
    /// Builds the fixed sort and type filter lists, then fetches room types and room styles. Both
    /// requests are created before either is awaited, so they download in parallel. Each successful
    /// response replaces UIYangBanJian.roomType or roomStyle.
    /// </summary>
    public static IEnumerator IniTempletPanl()
    {
        UIYangBanJian.sort = new List<TempletIfo>();

        TempletIfo tmp_sort;
        tmp_sort = new TempletIfo();
        tmp_sort.id = "最新";
        tmp_sort.name = "最新";
        UIYangBanJian.sort.Add(tmp_sort);

        tmp_sort = new TempletIfo();
        tmp_sort.id = "推荐";
        tmp_sort.name = "推荐";
        UIYangBanJian.sort.Add(tmp_sort);

        UIYangBanJian.type = new List<TempletIfo>();
        tmp_sort = new TempletIfo();
        tmp_sort.id = "单间";
        tmp_sort.name = "单间";
        UIYangBanJian.type.Add(tmp_sort);

        tmp_sort = new TempletIfo();
        tmp_sort.id = "全屋";
        tmp_sort.name = "全屋";
        UIYangBanJian.type.Add(tmp_sort);

        WWW www = new WWW(IUrl.RoomType);

        WWW wwwStyle = new WWW(IUrl.RoomStyle);
        yield return www;
        yield return wwwStyle;
        // A room-type response with a code other than "200" skips its list, leaving roomType
        // unchanged, and processing continues with the style request.
        if (www.isDone && www.error == null)
        {
            JsonData json = JsonMapper.ToObject(www.text);
            www.Dispose();
            if (json["code"].ToString() == "200")
            {
            JsonData getData = json["data"];
            int value = 0;
            for (int i = 0; i < getData.Count; i++)
            {
                if (ReadJSON.ContainsKey(getData[i], "id"))
                    value++;
            }
            UIYangBanJian.roomType = new List<TempletIfo>();
            for (int i = 0; i < value; i++)
            {
                TempletIfo tmp;
                tmp = new TempletIfo();
                tmp.id = getData[i]["id"].ToString();
                tmp.name = getData[i]["name"].ToString();
                tmp.sort = getData[i]["sort"].ToString();
                tmp.create_time = getData[i]["create_time"].ToString();
                UIYangBanJian.roomType.Add(tmp);
            }
            }
        }
        else if (www.error == null)
        {
            if (tryTimes++ > 30)
            {
                yield break;
            }
            yield return new WaitForSeconds(3.0f);
            yield return IniTempletPanl();
        }
        if (wwwStyle.isDone && wwwStyle.error == null)
        {
            JsonData json = JsonMapper.ToObject(wwwStyle.text);
            wwwStyle.Dispose();

            // A style code other than "200" ends the coroutine, unlike the room-type branch, which
            // only skips.
            if (json["code"].ToString() != "200")
            {
                yield break;
            }
            JsonData getData = json["data"];
            int value = 0;
            for (int i = 0; i < getData.Count; i++)
            {
                if (ReadJSON.ContainsKey(getData[i], "id"))
                    value++;
            }
            UIYangBanJian.roomStyle = new List<TempletIfo>();
            for (int i = 0; i < value; i++)
            {
                TempletIfo tmp;
                tmp = new TempletIfo();
                tmp.id = getData[i]["id"].ToString();
                tmp.name = getData[i]["name"].ToString();
                tmp.sort = getData[i]["sort"].ToString();
                tmp.create_time = getData[i]["create_time"].ToString();
                UIYangBanJian.roomStyle.Add(tmp);
            }
        }
        else if (wwwStyle.error == null)
        {
            if (tryTimes++ > 30)
            {
                yield break;
            }
            yield return new WaitForSeconds(3.0f);
            yield return IniTempletPanl();
        }
    }
    /// <summary>
    /// Loads the goods list into the common slide panel, or into go's panel. For a plain category
    /// request (none), species is stored as the current category. Search, brand and color requests
    /// keep the stored category, so a search can be scoped by it. With no panel available, nothing
    /// is loaded.
    /// </summary>
    public static IEnumerator RefreshSpeciesList(string species, GameObject go = null,EnumList.OnGoodsClass m_goods= EnumList.OnGoodsClass.none,string m_url="")
    {
        EnumList.onGoodsClss = m_goods;
        SystemEvt.StopCorouttineAction(RefreshSpeciesList(CommData.curSpecies, go));
        tryTimes = 0;
        if (m_goods == EnumList.OnGoodsClass.none)
        {
            CommData.curSpecies = species;
        }
        if (go == null)
            go = CommonUtils.commonSlidePanel;
        if (go != null)
        {
            UICommSliderPanel panel = go.GetComponent<UICommSliderPanel>();
            wrapContent = panel.content;
            pageItem = panel.itemPage;
            // Empties the wrap content before the request so old items are not shown while the new
            // page loads.
            wrapContent.Init(0);
            string url = IUrl.goods_by_cate + species;
            // The URL depends on the commerce mode. In the model library, a search formats
            // IUrl.serach with the search text and the stored category, while brand and color
            // requests use m_url as given. Brand hall formats brand_list_goods with species as its
            // first argument. Modes not listed keep the category URL built above.
            switch (EnumList.m_commType)
            {
                case CommIngType.modelLibrary:
                    if (m_goods == EnumList.OnGoodsClass.getSearch)             //搜索返回
                    {
                        url = string.Format(IUrl.serach, species, CommData.curSpecies);
                    }
                    else if (m_goods == EnumList.OnGoodsClass.getPipai || m_goods == EnumList.OnGoodsClass.getColor)          //品牌
                    {
                        url = m_url;
                    }
                    else
                    url = IUrl.goods_by_cate + species;
                    break;
                case CommIngType.yz_grindingKnife:
                    url = IUrl.goods_by_cate + species;
                    break;
                case CommIngType.yz_ceramicTile:
                    url= IUrl.goods_by_cate + species;
                    break;
                case CommIngType.brandHall:
                    url = string.Format(IUrl.brand_list_goods,species, string.Empty);
                    break;
            }
            SystemEvt.StartCoroutineAction(GetGoodsList(url,m_goods));
        }
        yield return null;
    }
    /// <summary>
    /// Variant that loads a ready URL. The go argument is always replaced by the common slide
    /// panel. Unlike the other refreshes, it leaves tryTimes and the stored category alone. It
    /// passes class none, so an empty result shows no tip.
    /// </summary>
    public static IEnumerator RefreshSpeciesList(string m_url,int m_index, GameObject go = null)
    {
        go = CommonUtils.commonSlidePanel;
        SystemEvt.StopCorouttineAction(RefreshSpeciesList(m_url, m_index, go));

        UICommSliderPanel panel = go.GetComponent<UICommSliderPanel>();
        wrapContent = panel.content;
        pageItem = panel.itemPage;
        wrapContent.Init(0);
        SystemEvt.StartCoroutineAction(GetGoodsList(m_url, EnumList.OnGoodsClass.none));
        yield return null;
    }

    /// <summary>
    /// 模型库：刷新
    /// </summary>
    public static IEnumerator NewRefreshSpeciesList( string m_url,GameObject go = null)
    {
        SystemEvt.StopCorouttineAction(NewRefreshSpeciesList(CommData.curSpecies, go));
        tryTimes = 0;
        if (go == null)
            go = CommonUtils.commonSlidePanel;

        if (go != null)
        {
            UICommSliderPanel panel = go.GetComponent<UICommSliderPanel>();
            wrapContent = panel.content;
            pageItem = panel.itemPage;
            wrapContent.Init(0);
            SystemEvt.StartCoroutineAction(GetGoodsList(m_url, EnumList.OnGoodsClass.none));
        }

        yield return null;
    }
    /// <summary>
    /// First of two requests for a goods page. It fetches url without a page number only to learn
    /// the page total, updates the page bar, and then lets LoadGoods fetch the current page. The
    /// request number taken here makes older, still-running requests discard their responses.
    /// </summary>
    private static IEnumerator GetGoodsList(string url, EnumList.OnGoodsClass m_goods = EnumList.OnGoodsClass.none)
    {
        int request = ++goodsRequest;
        WWW www = new WWW(url);
        yield return www;
        if (www.isDone && www.error == null && request == goodsRequest)
        {
            JsonData json = JsonMapper.ToObject(www.text);
            www.Dispose();
            JsonData getData = json["data"];

            if (json["code"].ToString() == "200")
            {
                if (pageItem == null) yield break;
                int count = 0;
                // The total comes from data.page_count when present, otherwise from
                // data.extend_data.page_total. Both must be numeric for int.Parse.
                if (ReadJSON.ContainsKey(json["data"], "page_count"))
                {
                    count = int.Parse(getData["page_count"].ToString());
                }
                else
                {
                    count = int.Parse(getData["extend_data"]["page_total"].ToString());
                }
                pageItem.PageData(UICommSliderPanel.pageIndex, count);
                // A total of 0 loads nothing and leaves the cleared wrap content empty. Only
                // searches also show the "no goods" tip.
                if (count != 0)
                {
                    SystemEvt.StartCoroutineAction(LoadGoods(url));
                }
                if (count == 0 && m_goods == EnumList.OnGoodsClass.getSearch)
                {
                    CommonUtils.SetTips(true, "暂无商品");
                }
            }
            else
            {
                // For codes other than "200", the data node's text is shown as the tip.
                CommonUtils.SetTips(true, getData.ToString());
            }
        }
        SystemEvt.StopCorouttineAction(GetGoodsList(url, m_goods));
    }
    /// <summary>
    /// Fetches the current page by appending "&amp;curpage=" and UICommSliderPanel.pageIndex, so
    /// url must already contain a query string. It captures goodsRequest without incrementing it,
    /// so a GetGoodsList started meanwhile makes this response be dropped.
    /// </summary>
    private static IEnumerator LoadGoods(string url)
    {
        string src = url + "&curpage=" + UICommSliderPanel.pageIndex;
        int request = goodsRequest;
        WWW _w = new WWW(src);
        yield return _w;
        if (_w.isDone && _w.error == null && request == goodsRequest)
        {
            yield return JsonList(_w.text);
        }
        _w.Dispose();
        SystemEvt.StopCorouttineAction(LoadGoods(url));
    }
    /// <summary>
    /// Parses a goods page. Only a "200" response with a non-empty data array replaces list and the
    /// wrap content; an empty array leaves the previous items in place.
    /// </summary>
    private static IEnumerator JsonList(string str)
    {
        JsonData json = JsonMapper.ToObject(str);
        JsonData getData = json["data"];
        if (json["code"].ToString() == "200")
        {
            if (getData.Count > 0)
            {
                List<GoodsListData> _list = new List<GoodsListData>();
                yield return ProductInfo(getData, _list);
            }
        }
        else
        {
            CommonUtils.SetTips(true, getData.ToString());
        }
        SystemEvt.StopCorouttineAction(JsonList(str));
    }
    /// <summary>
    /// Turns every data entry except the last into a GoodsListData. The last entry is not treated
    /// as an item, and the wrap content is sized to Count − 1. Example: 11 entries give 10 items
    /// and a view count of 10.
    /// </summary>
    private static IEnumerator ProductInfo(JsonData getData, List<GoodsListData> _list)
    {
        for (int i = 0; i < getData.Count - 1; i++)
        {
            // Entries with "id" have only id, name and image. Other entries are read as goods with
            // goods_id, goods_no, sale, grade, img and sell_price.
            if (ReadJSON.Check_JsonList(getData, i, "id") != null)
            {
                _goodsId = ReadJSON.Check_JsonList(getData, i, "id");
                _name = ReadJSON.Check_JsonList(getData, i, "name");
                _img = ReadJSON.Check_JsonList(getData, i, "image");
                // The goods-only fields are cleared because the scratch fields are static and
                // would otherwise carry the previous goods entry's values into this one.
                _goodsNo = _sale = _grade = _sellPrice = null;
            }
            else
            {
                _goodsId = ReadJSON.Check_JsonList(getData, i, "goods_id");
                _name = ReadJSON.Check_JsonList(getData, i, "name");
                _goodsNo = ReadJSON.Check_JsonList(getData, i, "goods_no");
                _sale = ReadJSON.Check_JsonList(getData, i, "sale");
                _grade = ReadJSON.Check_JsonList(getData, i, "grade");
                _img = ReadJSON.Check_JsonList(getData, i, "img");
                _sellPrice = ReadJSON.Check_JsonList(getData, i, "sell_price");
            }
            _list.Add(SaveInfo(_goodsId, _name, _goodsNo, _comments, _sale, _grade, _img, _sellPrice, string.Empty,string.Empty,string.Empty));
        }
        // list and jsonShare are assigned together, right before the wrap content is resized, so
        // the item setters find both describing the same page.
        yield return true;
        list = _list;
        jsonShare = getData;
        wrapContent.viewCount = getData.Count - 1;
        wrapContent.setDataCount(getData.Count - 1);
        wrapContent.Init(getData.Count - 1);

        yield return null;
    }
    /// <summary>
    /// Copies its arguments into a new GoodsListData. The parameters shadow the static scratch
    /// fields of the same names, so only the passed values are used.
    /// </summary>
    private static GoodsListData SaveInfo(string _goodsId, string _name, string _goodsNo, string _comments, string _sale, string _grade, string _img, string _sellPrice, string _storeNums,string _sellerId,string layerType)
    {
        GoodsListData goodslistdata = new GoodsListData
        {
            _goodsId = _goodsId,
            _name = _name,
            _goodsNo = _goodsNo,
            _comments = _comments,
            _sale = _sale,
            _grade = _grade,
            _img = _img,
            _sellPrice = _sellPrice,
            _storeNums = _storeNums,
            _sellerId=_sellerId,
            _layerType=layerType
        };
        return goodslistdata;
    }
    /// <summary>
    /// 下载品牌大厅品牌类型
    /// </summary>
    public static void LoadBrands()
    {
        // Starts the brand type download and returns at once.
        SystemEvt.StartCoroutineAction(DownBrandsFile ());
    }
    /// <summary>
    /// Fetches the brand types and creates one label per entry on a "200" response. A network error
    /// or any other code creates nothing and is not retried.
    /// </summary>
    private static IEnumerator DownBrandsFile()
    {
        WWW www = new WWW(IUrl.brandType);
        yield return www;
        if (www.isDone && www.error == null)
        {
            JsonData json = JsonMapper.ToObject(www.text);
            if (json["code"].ToString() == "200")
            {
                yield return CreateBrands(json);
            }
        }
    }
    private static IEnumerator CreateBrands(JsonData json)
    {
        // The label container is found by a fixed path under the canvas; the path must match the
        // scene hierarchy.
        Transform parent = CommonUtils.SetCanvas().Find("UIMain/panelTrans/panel_4/panel_0/obj");
        for (int i = 0; i < json["data"].Count; i++)
            yield return CreateLabel(parent, json["data"][i]["name"].ToString(), json["data"][i]["id"].ToString(), "10");
    }

    /// <summary>
    /// Instantiates a "newItems" label, shows the name, stores the id as the object name and adds
    /// the mouse control component. It yields one frame per label, so labels appear one per frame.
    /// </summary>
    private static IEnumerator CreateLabel(Transform parent, string name, string ID, string parent_id)
    {
        GameObject obj = UIManager.Instance.AddPrefabs(parent, "newItems", Vector3.one);
        obj.GetComponent<Text>().text = name;
        obj.name = ID;
        obj.AddComponent<UIBrandsMouseCtrl>();
        yield return null;
    }
    /// <summary>
    /// 初始化品牌列表
    /// </summary>
    /// <param name="m_currId"></param>
    public static IEnumerator RefreshBrandList(int m_currId=1,string species= "")
    {
        tryTimes = 0;
        EnumList._branBtnLoadMode = EnumList.BranBtnLoadMode.Brand;
        UIBrand m_uibrand = CommonUtils.SetCanvas().Find("UIMain/panelTrans/panel_4").GetComponent<UIBrand>();
        wrapContent = m_uibrand.content;
        pageItem = m_uibrand.itemPage;
        m_uibrand.searchInput.text = string.Empty;
        wrapContent.cellHeight = 90;
        CommData.curSpecies = species;
        string url = string.Format(IUrl.brand_list_goods, m_currId, species);
        WWW www = new WWW(url);
        yield return www;
        if (www.isDone && www.error == null)
        {
            JsonData json = JsonMapper.ToObject(www.text);
            JsonData getData = json["data"];
            www.Dispose();

            // The page total is updated only when the response carries extend_data.
            if (ReadJSON.ContainsKey(getData, "extend_data"))
            {
                JsonData extend_data = getData["extend_data"];
                pageItem.PageData(m_currId, int.Parse(extend_data["page_total"].ToString()));
            }
            List<GoodsListData> _list = new List<GoodsListData>();
            // As in ProductInfo, the last data entry is not read as an item. The id check looks
            // each entry up by the string key of i, while the reads below use position i.
            for (int i = 0; i < getData.Count - 1; i++)
            {
                if (!ReadJSON.ContainsKey(getData[i.ToString()], "id"))
                {
                    continue;
                }
                JsonData logo = getData[i]["logo"];
                // A null logo becomes an empty string, which makes SetBrandsBtn leave that button
                // unset.
                if (logo == null)
                    logo = string.Empty;
                GoodsListData goodslistdata = new GoodsListData
                {
                    _goodsId = getData[i]["id"].ToString(),  //品牌ID
                    _img = logo.ToString()            //品牌Logo
                };
                _list.Add(goodslistdata);
            }
            list = _list;
            int n = getData.Count - 1;
            wrapContent.viewCount =n;
            wrapContent.setDataCount(n);
            wrapContent.Init(n);
        }
    }
    /// <summary>
    /// 品牌拿到列表
    /// </summary>
    /// <param name="m_currId"></param>
    /// <param name="ID"></param>
    public static IEnumerator GetBrandGoodsList(int m_currId, string ID)
    {
        wrapContent.cellHeight = 124;
        CommonUtils.InitObj(wrapContent.goItemPrefab, new Vector2(120, 120), true);
        if (EnumList._branBtnLoadMode == EnumList.BranBtnLoadMode.Brand)
        {
            brandurl = IUrl.brandGoods + ID;
        }

        EnumList._branBtnLoadMode = EnumList.BranBtnLoadMode.Goods;
        string src = brandurl + "&curpage=" + m_currId;
        WWW _w = new WWW(src);
        yield return _w;
        if (_w.error == null && _w.isDone)
        {
            string str = _w.text;
            // JsonList replaces list and jsonShare and resizes the wrap content before the page
            // bar is updated.
            yield return JsonList(str);
            pageItem.PageData(m_currId);
        }
        // For the first page only, the URL is fetched again without a page number to read
        // extend_data.page_total and set the page bar's total.
        if (m_currId == 1)
        {
            WWW www = new WWW(brandurl);
            yield return www;
            if (www.error == null && www.isDone)
            {
                JsonData json = JsonMapper.ToObject(www.text);
                www.Dispose();
                if (json["code"].ToString() == "200")
                {
                    JsonData getData = json["data"];
                    JsonData extend_data = getData["extend_data"];
                    pageItem.PageData(m_currId, int.Parse(extend_data["page_total"].ToString()));
                }
            }
        }
        SystemEvt.StopCorouttineAction(GetBrandGoodsList(m_currId, ID));
    }



    /// <summary>
    /// Fills one brand button from list[i]. An empty logo URL or a missing button ends the
    /// coroutine before the button is named or hooked. Otherwise the button is named with the brand
    /// id and gets a click that loads page 1 of that brand's goods.
    /// </summary>
    public static IEnumerator SetBrandsBtn(int i, GameObject btn)
    {
        string url;
        if (btn)
        {
            if (list == null)
                yield break;
            string img = list[i]._img;
            if (img != string.Empty)
                url = img;
            else
                yield break;
            btn.name = list[i]._goodsId;
            // Listeners are cleared first, so a retry or a recycled button never ends up with more
            // than one brand click.
            btn.GetComponent<Button>().onClick.RemoveAllListeners();
            btn.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                // btn.name is read at click time, so the click follows any later renaming of a
                // recycled button.
                SystemEvt.StartCoroutineAction(GetBrandGoodsList(1, btn.name));
            });
        }
        else
            yield break;

        WWW www = new WWW(url);
        yield return www;
        if (www.error == null && www.isDone)
        {
            Texture2D tex9 = www.texture;
            www.Dispose();
            if (btn)
            {
                btn.transform.Find("frame").GetComponent<RawImage>().texture = tex9;
                btn.transform.Find("Text").gameObject.SetActive(false);
                btn.GetComponent<Button>().interactable = true;
            }
            else
                yield break;
        }
        else
        {
            // Unlike SetTempletBtn, this waits three seconds before checking the shared counter. A
            // retry reruns the whole method, including the listener setup.
            yield return new WaitForSeconds(3.0f);
            if (tryTimes++ > 30)
            {
                yield break;
            }
            yield return SetBrandsBtn(i, btn);
        }
    }

    /// <summary>
    /// 热门搜索
    /// </summary>
    /// <param name="i"></param>
    /// <param name="btn"></param>
    public static IEnumerator SetSearchBtn(int i, GameObject btn)
    {
        // Runs SetBrandsBtn as its own coroutine and returns at once, so the caller does not wait
        // for the image.
        SystemEvt.StartCoroutineAction(SetBrandsBtn(i, btn));
        yield break;
    }

    /// <summary>
    ///获取贴图
    /// </summary>
    /// <param name="url"></param>
    /// <param name="m_texture"></param>
    /// <returns></returns>
    public static IEnumerator SetTexture(string url, Texture m_texture)
    {
        // The URL must be at least three characters long for Substring. The suffix check is
        // case-sensitive, so only lowercase "jpg" or "png" endings are downloaded; anything else
        // is logged.
        string sub = url.Substring(url.Length - 3);
        if (sub == "jpg" || sub == "png")
        {
            WWW www = new WWW(url);
            yield return www;
        }
        else
            Debug.LogError("链接是否图片链接，请检查+url：" + url);
        yield break;
    }
    /// <summary>
    /// 货架上商品
    /// </summary>
    /// <param name="i"></param>
    /// <param name="m_type"></param>
    /// <param name="btn"></param>
    /// <returns></returns>
    public static IEnumerator SetGoodsBtn(int i, CommIngType m_type, GameObject btn,bool m_flag=false,bool m_assIson=true)
    {
        // id requires a numeric goods id; int.Parse throws otherwise.
        int id = int.Parse(list[i]._goodsId);
        string url = list[i]._img;

        if (url != null)
        {
            // Steps the texture enumerator by hand, once per frame, and takes its final Current as
            // the texture.
            IEnumerator iEnumerator = MatData.GetTextur(url);
            while (iEnumerator.MoveNext())    //先检测本地缓存，没有才下载
            {
                yield return Message_Deal.IEwaitForEndOfFrame;
            }
            Texture2D tex = iEnumerator.Current as Texture2D;
            if (btn)
            {
                if (m_flag)
                {
                    // Scales the frame to a 124-pixel width while keeping the aspect ratio, minus
                    // 2 pixels. Example: a 248×496 texture gives 124/248 × 496 = 248, so the size
                    // becomes (122, 246).
                    float height = (124 / (float)tex.width) * (float)tex.height;
                    btn.transform.Find("frame").GetComponent<RectTransform>().sizeDelta = new Vector2(122, height-2);
                }
                string btnName = list[i]._goodsId;
                btn.transform.Find("frame").GetComponent<RawImage>().texture = tex;
                btn.transform.Find("Text").gameObject.SetActive(false);
                btn.name = btnName;
                btn.GetComponent<Button>().interactable = true;

                // The DownAssetManager gets the raw JSON entry i, its "layer" value as type, and
                // the commerce type. A missing layer is only logged.
                if (m_assIson)
                {
                    if (!btn.GetComponent<DownAssetManager>())
                    {
                        btn.AddComponent<DownAssetManager>();
                    }
                    btn.GetComponent<DownAssetManager>().jsonData = jsonShare[i];
                    if (ReadJSON.ContainsKey(jsonShare[i], "layer"))
                    {
                        btn.GetComponent<DownAssetManager>().type = jsonShare[i]["layer"].ToString();
                    }
                    else
                    {
                        CommonUtils.SetLog(jsonShare[i] + "中不存在 “layer”关键字");
                    }
                    btn.GetComponent<DownAssetManager>().commingType = m_type;
                }
            }
        }
    }

    /// <summary>
    /// Variant that starts the image load separately and sets up the button at once, so the button
    /// becomes clickable before its image arrives. A four-argument call with a bool binds to this
    /// overload, since C# prefers the candidate that needs no default arguments. The flag version
    /// is reached only with three or five arguments.
    /// </summary>
    public static IEnumerator SetGoodsBtn(int i, CommIngType m_type, GameObject btn, bool m_assIson )
    {
        string url = list[i]._img;
        if (url != null)
        {
            if (btn)
            {
                SystemEvt.StartCoroutineAction(LoadTexture(url, btn.transform.Find("frame").GetComponent<RawImage>()));

                string btnName = list[i]._goodsId;
                btn.transform.Find("Text").gameObject.SetActive(false);
                btn.name = btnName;
                btn.GetComponent<Button>().interactable = true;

                if (m_assIson)
                {
                    if (!btn.GetComponent<DownAssetManager>())
                    {
                        btn.AddComponent<DownAssetManager>();
                    }
                    btn.GetComponent<DownAssetManager>().jsonData = jsonShare[i];
                    if (ReadJSON.ContainsKey(jsonShare[i], "layer"))
                    {
                        btn.GetComponent<DownAssetManager>().type = jsonShare[i]["layer"].ToString();
                    }
                    else
                    {
                        CommonUtils.SetLog(jsonShare[i] + "中不存在 “layer”关键字");
                    }
                    btn.GetComponent<DownAssetManager>().commingType = m_type;
                }
            }
        }
        yield return null;
    }

    /// <summary>
    /// 广告位
    /// </summary>
    /// <param name="url"></param>
    /// <param name="id"></param>
    /// <param name="m_sp"></param>
    /// <param name="m_sp2"></param>
    public static IEnumerator GetAdSpList(string url,int id, RawImage m_sp, RawImage m_sp2=null)
    {
        WWW www = new WWW(url);
        yield return www;
        if (www.isDone && www.error == null)
        {
            JsonData json = JsonMapper.ToObject(www.text);
            www.Dispose();
            JsonData getData = json["data"];
            if (json["code"].ToString() == "200")
            {
                for (int i = 0; i < getData.Count; i++)
                {
                    if (int.Parse(getData[i]["position_id"].ToString()) == id)
                    {
                        SystemEvt.StartCoroutineAction(AdSpaceTexture(getData[i]["content"].ToString(), m_sp, m_sp2));
                    }
                }
            }
        }
        SystemEvt.StopCorouttineAction(GetAdSpList(url,id, m_sp, m_sp2));
    }
    /// <summary>
    /// 农房测绘广告图片绑定
    /// </summary>
    ///<param name="url"></param>
    ///<param name="m_sp"></param>
    ///<param name="m_sp2"></param>
    ///<returns></returns>
    public static IEnumerator AdSpaceTexture(string url, RawImage m_sp, RawImage m_sp2)
    {
        using (WWW www = new WWW(url))
        {
            yield return www;
            if (www.error == null && www.isDone)
            {
                Texture2D tex = www.texture;
                if (m_sp)
                {
                    m_sp.texture = tex;
                }
                if (m_sp2)
                {
                    m_sp2.texture = tex;
                }
                www.Dispose();
            }
        }
    }
    /// <summary>
    /// 模型刷新列表
    /// </summary>
    /// <param name="m_type"></param>
    /// <param name="url"></param>
    /// <param name="m_down"></param>
    /// <param name="m_currName"></param>
    /// <returns></returns>
    public static IEnumerator RefreshDropList(EnumList.OnGoodsClass m_type,string url,Dropdown m_down,string m_currName)
    {
        WWW www = new WWW(url);
        yield return www;
        if (www.isDone && www.error == null)
        {
            JsonData json = JsonMapper.ToObject(www.text);
            www.Dispose();
            // Options are cleared as soon as the download succeeds, so a code other than "200"
            // leaves the dropdown empty with only the caption set.
            m_down.ClearOptions();
            if (json["code"].ToString() == "200")
            {
                JsonData getdata = json["data"];
                int count = getdata.Count;
                // For estates the option count is data count + 1, with text from "village". For
                // other types it equals the data count, with text from "name". Example: 5 room
                // types give 5 options covering entries 0–3 and m_RoomType = ["", id0, …, id3]; 5
                // estates give 6 options covering all entries.
                int indexAdd = count;
                if (m_type== EnumList.OnGoodsClass.getChoiceEstate)
	            {
                    indexAdd++;
		         }
                if (m_type == EnumList.OnGoodsClass.getRoomType)
                {
                    m_RoomType = new string[indexAdd];
                }
                else if (m_type == EnumList.OnGoodsClass.getRoomStyle)
                {
                    m_styleRoom = new string[indexAdd];
                }
                else if (m_type == EnumList.OnGoodsClass.getChoiceEstate)
                {
                    m_GetChoiceEstate = new string[indexAdd];
                }
                for (int i = 0; i < indexAdd; i++)
                {
                    int selectIndex = i - 1;
                    Dropdown.OptionData _optionData = new Dropdown.OptionData();
                    string str_m = "0";
                    if (i == 0)
                    {
                        _optionData.text = "请选择";
                        str_m = string.Empty;
                    }
                    else
                    {
                        if (m_type == EnumList.OnGoodsClass.getChoiceEstate)
                        {
                            _optionData.text = getdata[selectIndex]["village"].ToString();
                        }
                        else
                        {
                            _optionData.text = getdata[selectIndex]["name"].ToString();
                        }
                        str_m = getdata[selectIndex]["id"].ToString();
                    }
                    // For types other than the three listed, options are still added but no id
                    // array is written.
                    if (m_type == EnumList.OnGoodsClass.getRoomType)
                    {
                        m_RoomType[i] = str_m;
                    }
                    else if(m_type== EnumList.OnGoodsClass.getRoomStyle)
                    {
                        m_styleRoom[i] = str_m;
                    }
                    else if (m_type == EnumList.OnGoodsClass.getChoiceEstate)
                    {
                        m_GetChoiceEstate[i] = str_m;
                    }
                    m_down.options.Add(_optionData);
                }
            }
            // The caption is set to m_currName whether or not the response code was "200".
            m_down.captionText.text = m_currName;
        }
        SystemEvt.StopCorouttineAction(RefreshDropList(m_type, url, m_down, m_currName));
        yield return null;
    }

    /// <summary>
    /// 模型刷新列表
    /// </summary>
    /// <param name="m_type"></param>
    /// <param name="url"></param>
    /// <param name="m_obj"></param>
    /// <returns></returns>
    public static IEnumerator RefreshList(EnumList.OnGoodsClass m_type,string url, GameObject m_obj, EnumList.GetRegion m_regin =EnumList.GetRegion.none)
    {
        if (m_type != EnumList.OnGoodsClass.getColor)
        {
            WWW www = new WWW(url);
            yield return www;
            if (www.isDone && www.error == null)
            {
                JsonData json = JsonMapper.ToObject(www.text);
                www.Dispose();
                if (json["code"].ToString() == "100")
                {
                    Debug.LogError(json["data"].ToString()+"_=+\n"+url);
                }
                else
                {
                    JsonData getdata = json["data"];
                    GameMessage<MessageDef.IsData>.Dispatch(new MessageDef.IsData
                    {
                        arg_type = m_type,
                        arg_Data = getdata
                    });
                    if (m_type!= EnumList.OnGoodsClass.getPipai)
                    {
                        for (int i = 0; i < getdata.Count - 1; i++)
                        {//获取物品
                            // City entries use area_name and area_id; all other types use name and
                            // goods_id.
                            if (m_type == EnumList.OnGoodsClass.getCity) //城市
                            {
                                SystemEvt.StartCoroutineAction(LoadGood(m_type, getdata[i]["area_name"].ToString(), getdata[i]["area_id"].ToString(), m_obj,m_regin));
                            }
                            else
                            {
                                SystemEvt.StartCoroutineAction(LoadGood(m_type, getdata[i]["name"].ToString(), getdata[i]["goods_id"].ToString(), m_obj,m_regin));
                            }
                        }
                    }
                }
            }
        }
        else
        {//颜色类别
            string[] colors = new string[] { "银色", "白色", "米色", "黄色", "橘色", "红色", "粉色", "绿色", "蓝色", "紫色", "黑色", "咖啡色", "灰色" };
            GameMessage<MessageDef.IsData>.Dispatch(new MessageDef.IsData
            {
                arg_type = m_type,
                arg_str = colors
            });
        }
        SystemEvt.StopCorouttineAction(RefreshList(m_type,url, m_obj,m_regin));
        yield return null;
    }
    /// <summary>
    /// Creates one "fenLeiChild" entry under m_obj, named by m_id and showing m_name. Color entries
    /// load goods of that color on click, city entries announce a city change, and other types get
    /// no click handler.
    /// </summary>
    private static IEnumerator LoadGood(EnumList.OnGoodsClass m_type, string m_name,string m_id, GameObject m_obj, EnumList.GetRegion m_regin = EnumList.GetRegion.none)
    {
        SystemEvt.StopCorouttineAction(LoadGood(m_type, m_name, m_id, m_obj, EnumList.GetRegion.none));
        GameObject go = UIManager.Instance.AddPrefabs(m_obj.transform, "fenLeiChild", Vector3.one);
        go.name =m_id;
        go.transform.Find("Text").GetComponent<Text>().text = m_name;
        if (m_type== EnumList.OnGoodsClass.getColor)
        {
            UIEventTriggerListener.Get(go.gameObject).onClick = (GameObject _go) => {
                OnGoodColor(m_name);
            };
        }
        else if (m_type== EnumList.OnGoodsClass.getCity)
        {
            // The handler reads go's name and text at click time; the name must be numeric for
            // int.Parse.
            UIEventTriggerListener.Get(go.gameObject).onClick = (GameObject _go) =>
            {
                GameMessage<MessageDef.OnChangeCity>.Dispatch(new MessageDef.OnChangeCity
                {
                    arg_index = int.Parse(go.name),
                    arg_name = go.transform.Find("Text").GetComponent<Text>().text,
                    arg_regin=m_regin
                });
            };
        }
        yield return null;
    }

    /// <summary>
    /// Passes the formatted color URL as species with class getColor; that class leaves the stored
    /// category unchanged in RefreshSpeciesList.
    /// </summary>
    private static void OnGoodColor(string m_nameColor)
    {
        SystemEvt.StartCoroutineAction(RefreshSpeciesList(string.Format(IUrl.GoodsColor, m_nameColor), null, EnumList.OnGoodsClass.getColor));
    }
    private static void OnGoodPiPai(GameObject go)
    {
        // The page index is reset to 1 so the brand results start from the first page.
        UICommSliderPanel.pageIndex = 1;
        SystemEvt.StartCoroutineAction(RefreshSpeciesList("0", null, EnumList.OnGoodsClass.getPipai));
    }







    /// <summary>
    /// 查看地图-小区热点图绑定方法
    /// </summary>
    /// <param name="m_rawImg"></param>
    /// <param name="m_id"></param>
    public static void LoadMapImg(RawImage m_rawImg,int m_id)
    {
        // Formats the map URL with the estate id and starts the two-step load: a JSON lookup, then
        // the image.
        string url = string.Format(IUrl.MapPicUrl, m_id);
        SystemEvt.StartCoroutineAction(LoadImgInit(m_rawImg, url));
    }
    /// <summary>
    /// 查看地图-小区热点图
    /// </summary>
    /// <param name="m_rawImg"></param>
    /// <param name="m_url"></param>
    /// <returns></returns>
    private static IEnumerator LoadImgInit(RawImage m_rawImg,string m_url)
    {
        if (m_url == null || m_url == string.Empty)
        {
            Debug.LogError("图片地址为空");
            yield return null;
        }
        else
        {
            WWW www = new WWW(m_url);
            yield return www;
            if (www.isDone && www.error == null)
            {
                JsonData json = JsonMapper.ToObject(www.text);
                www.Dispose();
                if (json["code"].ToString()== "200")
                {
                    string str = json["data"][0]["image"].ToString();
                    SystemEvt.StartCoroutineAction(LoadTexture(str, m_rawImg));
                }
                else
                {
                    Debug.LogError("Error：" + json["data"].ToString()+"\n"+m_url);
                }
            }
        }
        yield return null;
    }
    /// <summary>
    /// 加载图片
    /// </summary>
    /// <param name="m_url"></param>
    /// <param name="m_texture"></param>
    /// <returns></returns>
    public static IEnumerator LoadTexture(string m_url, RawImage m_texture)
    {
        using (WWW www = new WWW(m_url))
        {
            yield return www;
            if (www.error == null && www.isDone)
            {
                if (m_texture)
                {
                    m_texture.texture = www.texture;
                }
                www.Dispose();
            }
        }
    }
}
