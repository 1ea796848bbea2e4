/*
 * Runs a paged picker that downloads goods or material lists over HTTP and applies the texture of
 * the item the user picks. Init copies the settings from UIStyleTypeData. OnInit then chooses
 * which request to start from m_isXian, m_type and mType. Each request coroutine stores the page
 * in jsonData, sets the page count and sizes wrapContent, whose OnInitialize callback fills each
 * recycled item and starts its image download. For plain materials, a breadcrumb row under
 * m_allItemObj tracks the drill-down, kept in step with m_currID and m_currCateId through
 * OnAddInit and OnDelInit. A click on a loaded item dispatches a message for its type and copies
 * the texture and name back to the opener.
 */
using DG.Tweening;
using LitJson;
using script.common;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIStyleMaterial : UIBase
{
    /// <summary>
    /// Settings passed in by the opener; its img, nameText, index, attriTYpe and m_obj receive the
    /// picked result.
    /// </summary>
    public UIStyleTypeData _mMyData;

    public Button closeBtn;
    public GameObject m_allItemObj;
    /// <summary>
    /// Item template created in Start and kept inactive; wrapContent copies it for each visible
    /// row.
    /// </summary>
    private GameObject go;
    /// <summary>
    /// Recycles item objects and calls OnInitialize with a data index for each; Init(n) is given
    /// the number of items in the current page.
    /// </summary>
    public UIWrapContent wrapContent;
    /// <summary>
    /// 传进来的数据
    /// </summary>
    private JsonData jsonData;
    /// <summary>
    /// 类型
    /// </summary>
    private AttrType mType;

    public GameObject materialListObj;      //类型Tran
    public GameObject pageItemParentObj;    //分页数据父物体

    /// <summary>
    /// Paging control created in Start; every list request updates its page count.
    /// </summary>
    private GameObject pageItemObj;
    /// <summary>
    /// Child index of the last breadcrumb; 0 means only the root crumb exists, so a clicked list
    /// item opens a category instead of being applied.
    /// </summary>
    private int m_currID;
    /// <summary>
    /// Category whose pages the paging control loads through Material_Class.
    /// </summary>
    private int m_currCateId;
    /// <summary>
    /// Last image URL requested for each RawImage, so a download that finishes after its item was
    /// rebound to another row is dropped.
    /// </summary>
    private Dictionary<RawImage, string> m_imgUrls = new Dictionary<RawImage, string>();

    public CommIngType m_type;
    public EnumList.IsXian m_isXian;
    public int m_Intindex;

    /// <summary>
    /// data must be a UIStyleTypeData; for any other type the cast gives null and reading styleType
    /// throws.
    /// </summary>
    public override bool Init(UIData data)
    {
        _mMyData = data as UIStyleTypeData;
        mType = _mMyData.styleType;

        m_type = _mMyData.m_type;
        m_isXian = _mMyData.m_xianType;
        m_Intindex = _mMyData.m_Intindex;
        return true;
    }

    protected override void Start()
    {
        base.Start();

        // Passes m_jumpIson as false, so in the plain-material case the first fill is the unpaged
        // type list rather than a category page.
        OnInit(1, false);
        go = UIManager.Instance.AddPrefabs(gameObject.transform, "UIMaterialItem", Vector3.one);
        go.SetActive(false);

        wrapContent.goItemPrefab = go;
        wrapContent.onInitializeItem = new UIWrapContent.OnInitializeItem(OnInitialize);

        //类型
        SystemEvt.StartCoroutineAction(MaterialList(IUrl.Material_Type, 0, false));

        pageItemObj = UIManager.Instance.AddPrefabs(pageItemParentObj.transform, "pageItem", Vector3.zero);
        // Page changes call OnInit with the new page number and m_jumpIson left true, so plain
        // materials reload page n of m_currCateId.
        CommonUtils.SetPageData(pageItemObj, 1, 1, (m_id) =>
        {
            OnInit(m_id);
        });

        UIEventTriggerListener.Get(closeBtn.gameObject).onClick = OnClose;
        // A click on the panel's own background also closes the window.
        UIEventTriggerListener.Get(gameObject).onClick = OnClose;

        // Root breadcrumb; as the first child it gets index 0, which sets m_currID to 0.
        OnAddInit(0, "全部");
    }
    /// <summary>
    /// With no IsXian mode, the opener's m_type is checked before mType, and each special type
    /// passes a fixed category number. Plain materials load page m_index of m_currCateId, or the
    /// unpaged type list when m_jumpIson is false. With an IsXian mode set, m_Intindex is the
    /// category.
    /// </summary>
    private void OnInit(int m_index, bool m_jumpIson = true)
    {
        if (m_isXian == EnumList.IsXian.none)
        {
            if (m_type == CommIngType.yz_KickingLine)
            {
                KickingLine(m_index, 23);
            }
            else if (m_type == CommIngType.yz_Bodaxian)
            {
                KickingLine(m_index, 161);
            }
            else if (mType == AttrType.handle)
            {
                LoadHandleList(m_index, 199);
            }
            else if (mType == AttrType.doorModel)
            {
                LoadHandleList(m_index, 208);
            }
            else if (mType == AttrType.floorTileMaterial || mType == AttrType.frontWater || mType == AttrType.backWater || mType == AttrType.dingxian || mType == AttrType.jiaoxian)
            {
                //台面添加 前背水 压线 角线 地砖
                LoadFloorTileMaterial(m_index);
            }
            else if (m_jumpIson)
            {
                SystemEvt.StartCoroutineAction(MaterialList(string.Format(IUrl.Material_Class, m_currCateId, m_index), 1, true));
            }
            else
            {
                SystemEvt.StartCoroutineAction(MaterialList(IUrl.Material_Type, 0, true));
            }
        }
        else
        {
            SystemEvt.StartCoroutineAction(CommList(m_Intindex, m_index));
        }
    }

    /// <summary>
    /// Loads page m_pageIndex of category m_index. On a non-200 code it shows the server's data as
    /// a tip and sets the page count to 0, leaving the previous list in place.
    /// </summary>
    IEnumerator CommList(int m_index, int m_pageIndex)
    {
        string url = IUrl.goods_by_cate + m_index + "&curpage=" + m_pageIndex;

        WWW www = new WWW(url);

        yield return www;

        if (www.error == null && www.isDone)
        {
            JsonData jsonDatas = JsonMapper.ToObject(www.text);
            JsonData _jsonData = jsonDatas["data"];

            if (jsonDatas["code"].ToString() == "200")
            {
                jsonData = _jsonData;
                //页
                CommonUtils.SetPageCount(pageItemObj, int.Parse(_jsonData["page_count"].ToString()));

                int item = _jsonData.Count;
                // The data object also holds page_count, so its Count is one more than the number
                // of items: three items plus page_count give Count 4, and Init gets 3.
                wrapContent.Init(item - 1);
            }
            else
            {
                CommonUtils.SetTips(true, _jsonData.ToString(), false);
                CommonUtils.SetPageCount(pageItemObj, 0); 
            }
        }
    }

    private void LoadCaiZhiList(int m_index)
    {
        SystemEvt.StartCoroutineAction(CaiZhiList(m_index));

    }
    /// <summary>
    /// 把手列表
    /// </summary>
    /// <param name="m_index">m_index:1,2,3</param>
    private void LoadHandleList(int m_index, int m_id)
    {
        SystemEvt.StartCoroutineAction(HandleList(m_index, m_id));
    }
    /// <summary>
    /// 地砖 前背水 压线 角线
    /// </summary>
    /// <param name="m_index"></param>
    private void LoadFloorTileMaterial(int m_index)
    {
        SystemEvt.StartCoroutineAction(FloorTileMaterialList(m_index));
    }
    /// <summary>
    /// Same request as LoadHandleList; only the category number passed by OnInit differs.
    /// </summary>
    private void KickingLine(int m_index, int m_id)
    {
        SystemEvt.StartCoroutineAction(HandleList(m_index, m_id));
    }

    /// <summary>
    /// Handles a category button, whose GameObject name holds the category id. The id becomes
    /// m_currCateId before the paged reload. The breadcrumb is then cut back to the root and a
    /// crumb for this category is added at index 1.
    /// </summary>
    private void OnMaterial(GameObject go)
    {
        int m_id = int.Parse(go.name);

        m_currCateId = m_id;
        OnInit(1, true);
        OnDelInit(0);
        SystemEvt.StartCoroutineAction(MaterialList(string.Format(IUrl.Material_Class, m_id, 1)));


        // The crumb label is the button's Text child prefixed with >>.
        string m_name = ">>" + go.transform.Find("Text").GetComponent<Text>().text;

        OnAddInit(m_id, m_name);
    }
    private void OnClose(GameObject go = null)
    {
        CommInter.OnCloseWindow(PanelName.UIStyleMaterial);
    }

    /// <summary>
    /// 每个Item初始化数据。
    /// </summary>
    private void OnInitialize(GameObject go, int dataIndex)
    {
        // Field names differ by list type. Kicking and bodaxian lines use goods_no, and the
        // handle, door and counter-top types use goods_id. Plain materials take id if present,
        // else goods_id, and image if present, else img. With neither image key, imgUrl stays null
        // and DownTexture shows the placeholder.
        string id = string.Empty;
        string imgUrl = string.Empty;
        string name = string.Empty;

        if (m_type == CommIngType.yz_KickingLine || m_type == CommIngType.yz_Bodaxian)
        {
            id = jsonData[dataIndex]["goods_no"].ToString();
            imgUrl = jsonData[dataIndex]["img"].ToString();
        }
        else if (mType == AttrType.handle || mType == AttrType.doorModel)
        {
            id = jsonData[dataIndex]["goods_id"].ToString();
            imgUrl = jsonData[dataIndex]["img"].ToString();

        }
        else if (mType == AttrType.floorTileMaterial || mType == AttrType.frontWater || mType == AttrType.backWater || mType == AttrType.dingxian || mType == AttrType.jiaoxian)
        {
            id = jsonData[dataIndex]["goods_id"].ToString();
            imgUrl = jsonData[dataIndex]["img"].ToString();
        }
        else
        {
            id = null;
            if (ReadJSON.ContainsKey(jsonData[dataIndex], "id"))
            {
                id = jsonData[dataIndex]["id"].ToString();
            }
            else
            {
                id = jsonData[dataIndex]["goods_id"].ToString();
            }
            imgUrl = null;
            if (ReadJSON.ContainsKey(jsonData[dataIndex], "image"))
            {
                imgUrl = jsonData[dataIndex]["image"].ToString();
            }
            else if (ReadJSON.ContainsKey(jsonData[dataIndex], "img"))
            {
                imgUrl = jsonData[dataIndex]["img"].ToString();
            }
        }

        name = jsonData[dataIndex]["name"].ToString();

        // Items are copies of the inactive template, so each one is shown here.
        go.SetActive(true);

        UIMaterialItem item = go.GetComponent<UIMaterialItem>();

        // The item's name carries its id; the counter-top branch below parses it back from the
        // name.
        go.name = id;
        item.nameLab.text = name;

        // Items are recycled, so old listeners are removed first; otherwise one click would run
        // the handlers of every row this object showed before.
        item.GetComponent<Button>().onClick.RemoveAllListeners();
        item.GetComponent<Button>().onClick.AddListener(() =>
        {
            // Clicks are ignored until a texture has been assigned, whether downloaded or the
            // placeholder.
            if (item.img.texture)
            {
                if (m_type == CommIngType.yz_KickingLine)
                {
                    GameMessage<MessageDef.OnFloorMaterial>.Dispatch(new MessageDef.OnFloorMaterial { arg_RawImg = item.img });
                    SetModelTexture(item.img, name);
                }
                else
                {
                    if (mType == AttrType.handle)
                    {
                        GameMessage<MessageDef.OnEditHandle>.Dispatch(new MessageDef.OnEditHandle { arg_id = int.Parse(id), arg_obj = null, arg_type = MessageDef.EditHandleType.add, arg_rawImg = (Texture2D)item.img.texture });
                        SetModelTexture(item.img, name);
                    }
                    else if (mType == AttrType.doorModel)
                    {
                        GameMessage<MessageDef.PartAttrStruct>.Dispatch(new MessageDef.PartAttrStruct { arg_partType = _mMyData.attriTYpe, arg_attrType = _mMyData.styleType, arg_attr = new AttrData { index = _mMyData.index, name = name, id = id, texture2D = (Texture2D)item.img.texture, obj = _mMyData.m_obj } });
                        SetModelTexture(item.img, name);
                    }
                    else if (mType == AttrType.floorTileMaterial)
                    {
                        GameMessage<MessageDef.OnFloorMaterial>.Dispatch(new MessageDef.OnFloorMaterial { arg_RawImg = item.img });

                        SetModelTexture(item.img, name);
                    }
                    else if (mType == AttrType.frontWater || mType == AttrType.backWater || mType == AttrType.dingxian || mType == AttrType.jiaoxian)
                    {
                        GameMessage<MessageDef.OnTaimainData>.Dispatch(new MessageDef.OnTaimainData { arg_id = int.Parse(item.gameObject.name), arg_type = mType });
                        SetModelTexture(item.img, name);
                    }
                    else
                    {
                        if (m_isXian == EnumList.IsXian.none)
                        {
                            // At the root crumb the list shows categories, so the click opens page
                            // 1 of this one and adds its crumb instead of applying it.
                            if (m_currID == 0)
                            {
                                SystemEvt.StartCoroutineAction(MaterialList(string.Format(IUrl.Material_Class, id, 1)));

                                OnAddInit(int.Parse(id), ">>" + name);
                            }
                            else
                            {
                                // A material row without a downloaded image keeps the placeholder
                                // texture and cannot be applied.
                                if (item.img.texture.name == "m_materialBg")
                                    return;
                                SetTexture(id, item);
                            }
                        }
                        else
                        {
                            SetTexture(id, item);
                        }
                    }
                }
            }
        });
        // Records the URL before starting, so DownTexture can tell whether this row still wants it
        // when the download finishes.
        m_imgUrls[item.img] = imgUrl;
        SystemEvt.StartCoroutineAction(DownTexture(imgUrl, item.img));
    }

    /// <summary>
    /// Sends the pick as a PartAttrStruct with the opener's part, attribute type, index and object,
    /// then copies the texture and name back.
    /// </summary>
    void SetTexture(string id, UIMaterialItem item)
    {
        string itemName = item.nameLab.text;
        GameMessage<MessageDef.PartAttrStruct>.Dispatch(new MessageDef.PartAttrStruct { arg_partType = _mMyData.attriTYpe, arg_attrType = _mMyData.styleType, arg_attr = new AttrData { index = _mMyData.index, name = itemName, id = id, texture2D = (Texture2D)item.img.texture, obj = _mMyData.m_obj } });
        SetModelTexture(item.img, itemName);
    }
    /// <summary>
    /// 把手列表
    /// </summary>
    /// <param name="m_index"></param>
    /// <returns></returns>
    private IEnumerator HandleList(int m_index, int m_id)
    {
        string url = IUrl.goods_by_cate + m_id + "&curpage=" + m_index;
        
        WWW www = new WWW(url);

        yield return www;

        if (www.error == null && www.isDone)
        {
            JsonData jsonDatas = JsonMapper.ToObject(www.text);
            JsonData _jsonData = jsonDatas["data"];
            // Replaces the page data that OnInitialize reads, before wrapContent is resized.
            jsonData = _jsonData;
            //页
            CommonUtils.SetPageCount(pageItemObj, int.Parse(_jsonData["page_count"].ToString()));

            int item = _jsonData.Count;
            wrapContent.Init(item - 1);
        }
    }
    /// <summary>
    /// 压条分类
    /// </summary>
    /// <param name="m_index"></param>
    /// <returns></returns>
    private IEnumerator KickingLineList(int m_index)
    {
        // Same as HandleList, with the category number fixed at 161.
        string url = IUrl.goods_by_cate + 161 + "&curpage=" + m_index;

        WWW www = new WWW(url);

        yield return www;

        if (www.error == null && www.isDone)
        {
            JsonData jsonDatas = JsonMapper.ToObject(www.text);
            JsonData _jsonData = jsonDatas["data"];
            jsonData = _jsonData;
            //页
            CommonUtils.SetPageCount(pageItemObj, int.Parse(_jsonData["page_count"].ToString()));

            int item = _jsonData.Count;
            wrapContent.Init(item - 1);
        }
    }
    /// <summary>
    /// 地砖
    /// </summary>
    /// <param name="m_index"></param>
    /// <returns></returns>
    private IEnumerator FloorTileMaterialList(int m_index)
    {
        // Each counter-top attribute maps to a fixed category number; the floor-tile request
        // passes an empty page, so m_index is not used for it.
        string url = string.Empty;
        if (mType == AttrType.frontWater)
        {
            url = string.Format(IUrl.GoodsByCate, 241, m_index);
        }
        else if (mType == AttrType.backWater)
        {
            url = string.Format(IUrl.GoodsByCate, 242, m_index);
        }
        else if (mType == AttrType.dingxian)
        {
            url = string.Format(IUrl.GoodsByCate, 243, m_index);
        }
        else if (mType == AttrType.jiaoxian)
        {
            url = string.Format(IUrl.GoodsByCate, 244, m_index);
        }
        else if (mType == AttrType.floorTileMaterial)
        {
            url = string.Format(IUrl.GoodsByCate, 15, "");
        }

        WWW www = new WWW(url);

        yield return www;

        if (www.error == null && www.isDone)
        {
            JsonData jsonDatas = JsonMapper.ToObject(www.text);

            if (jsonDatas["code"].ToString() == "200")
            {
                JsonData _jsonData = jsonDatas["data"];
                jsonData = _jsonData;
                //页
                CommonUtils.SetPageCount(pageItemObj, int.Parse(_jsonData["page_count"].ToString()));

                int item = _jsonData.Count;
                wrapContent.Init(item - 1);
            }
            else
            {
                // On a non-200 code the error is only logged, together with the request URL, and
                // the list is left unchanged.
                Debug.LogError("Error:" + jsonDatas["data"].ToString() + "\n" + url);
            }

        }
    }
    /// <summary>
    /// 材质列表
    /// </summary>
    /// <returns></returns>
    private IEnumerator MaterialList(string url, int m_index = 1, bool ison = true)
    {

        // With ison false, the response becomes category buttons. With ison true, it replaces the
        // list, paged by extend_data.page_total when m_index is above 0, or unpaged when m_index
        // is 0.
        WWW www = new WWW(url);

        yield return www;

        if (www.error == null && www.isDone)
        {
            JsonData jsonDatas = JsonMapper.ToObject(www.text);

            if (jsonDatas["code"].ToString() == "200")
            {
                JsonData _jsonData = jsonDatas["data"];

                int len = _jsonData.Count;
                if (!ison)
                {
                    for (int i = 0; i < len; i++)
                    {
                        // Buttons are appended to materialListObj on each call; the button name
                        // holds the category id that OnMaterial reads back.
                        GameObject go = UIManager.Instance.AddPrefabs(materialListObj.transform, "commonBtns", Vector3.one);
                        go.transform.Find("Text").GetComponent<Text>().text = _jsonData[i]["name"].ToString();
                        go.name = _jsonData[i]["id"].ToString();

                        UIEventTriggerListener.Get(go).onClick = OnMaterial;
                    }
                }
                else
                {
                    jsonData = _jsonData;

                    if (m_index > 0)
                    {
                        CommonUtils.SetPageCount(pageItemObj, int.Parse(_jsonData["extend_data"]["page_total"].ToString()));
                        // extend_data is one of the entries counted in len, so one less is shown;
                        // the unpaged type list is treated as having no such entry, and all len
                        // entries are shown.
                        wrapContent.Init(len - 1);
                    }
                    else
                    {
                        CommonUtils.SetPageCount(pageItemObj, 0);
                        wrapContent.Init(len);
                    }
                }

            }
            else
            {
                CommonUtils.SetTips(true, jsonDatas["data"].ToString(), false);
            }
        }
    }

    public IEnumerator CaiZhiList(int m_index)
    {
        // Loads page m_index of the yigui_material URL; like the paged MaterialList case, it reads
        // extend_data.page_total and leaves that entry out of the item count.
        string url = IUrl.yigui_material + m_index;

        WWW www = new WWW(url);

        yield return www;


        if (www.error == null && www.isDone)
        {
            JsonData jsonDatas = JsonMapper.ToObject(www.text);
            JsonData _jsonData = jsonDatas["data"];
            jsonData = _jsonData;
            //页
            CommonUtils.SetPageCount(pageItemObj, int.Parse(_jsonData["extend_data"]["page_total"].ToString()));

            int item = _jsonData.Count;
            wrapContent.Init(item - 1);
        }
    }
    /// <summary>
    /// 下载Texture2D
    /// </summary>
    IEnumerator DownTexture(string imgUrl, RawImage img)
    {
        // A null URL gets the placeholder texture straight away; its name, m_materialBg, is what
        // the click handler refuses to apply.
        if (imgUrl != null)
        {
            WWW www = new WWW(imgUrl);

            yield return www;

            // Drops the download if the RawImage has since been given another URL. For example, a
            // row shows A and is scrolled and rebound to B; when A finishes, m_imgUrls holds B, so
            // A is discarded.
            if (www.isDone && www.error == null && m_imgUrls[img] == imgUrl)
            {
                yield return SetParent(www, img);

            }
        }
        else
        {
            img.texture = CommonUtils.LoadTexture(CommonUtils.ImageType.DefaultIcon, "m_materialBg");
        }
    }

    IEnumerator SetParent(WWW www, RawImage img)
    {
        // A destroyed RawImage tests false, so the texture is only assigned while the item exists;
        // the request is disposed once its texture is taken.
        if (img)
        {
            img.texture = www.texture;
            www.Dispose();
        }

        yield return true;
    }


    /// <summary>
    /// 选择的Model修改贴图材质
    /// </summary>
    /// <param name="currImg"></param>
    private void SetModelTexture(RawImage currImg, string nameLab)
    {
        // Writes to the opener's preview image and label only when they were given, then closes
        // the UIStyleType window.
        if (currImg != null && _mMyData.img != null) _mMyData.img.texture = currImg.texture;
        if (_mMyData.nameText != null) _mMyData.nameText.text = nameLab;
        CommInter.OnCloseWindow(PanelName.UIStyleType);
    }



    /// <summary>
    /// 增加返回按钮
    /// </summary>
    /// <param name="m_text"></param>
    private void AddItem(int id, string m_text, int m_currID)
    {
        // The crumb's GameObject name is its child index. A click on crumb 0 reloads the unpaged
        // type list, and crumb 1 reloads page 1 of its category. Any click removes the crumbs
        // after it and makes its id the current category.
        GameObject go = UIManager.Instance.AddPrefabs(m_allItemObj.transform, "commonTexts", Vector3.one);
        go.GetComponent<Text>().text = m_text;
        go.name = m_currID + "";
        go.GetComponent<Button>().onClick.AddListener(() =>
        {
            int m_id = int.Parse(go.name);

            if (m_id == 0)
            {
                SystemEvt.StartCoroutineAction(MaterialList(IUrl.Material_Type, 0, true));
            }
            else if (m_id == 1)
            {
                SystemEvt.StartCoroutineAction(MaterialList(string.Format(IUrl.Material_Class, id, 1)));
            }
            OnDelInit(m_id);
            m_currCateId = id;
        });
    }

    private void OnAddInit(int id, string m_text)
    {
        // The new crumb's index is the current child count; after the root crumb, the first
        // category crumb gets 1.
        int m_currBtn = m_allItemObj.transform.childCount;
        m_currID = m_currBtn;
        m_currCateId = id;

        AddItem(id, m_text, m_currBtn);
    }

    private void OnDelInit(int m_id)
    {
        int start = m_id + 1;
        int end = m_allItemObj.transform.childCount;

        m_currID = m_id;
        // Deletes crumbs from the end down to index m_id + 1; for example, with crumbs 0, 1 and 2,
        // OnDelInit(0) destroys 2 and then 1. DestroyImmediate makes childCount drop at once,
        // which OnAddInit relies on right after in OnMaterial.
        for (int i = end - 1; i >= start; i--)
        {
            DestroyImmediate(m_allItemObj.transform.GetChild(i).gameObject);
        }
    }
}
/// <summary>
/// Carries the picker settings; each constructor fills one group of fields, and the rest keep their
/// default values.
/// </summary>
public class UIStyleTypeData : UIData
{
    public int m_Intindex;
    public CommIngType m_type;
    public EnumList.IsXian m_xianType;
    public AttrType styleType;
    public PartType attriTYpe;
    public RawImage img;
    public Text nameText;

    public int index;
    public GameObject m_obj;

    /// <summary>
    /// For part attributes: the picked texture and name go to _img and _nameLab, and PartAttrStruct
    /// messages carry the index, part type and _obj.
    /// </summary>
    public UIStyleTypeData(int _index, PartType _attriTYpe, AttrType _styleType, RawImage _img = null, Text _nameLab = null, GameObject _obj = null)
    {
        styleType = _styleType;
        img = _img;
        nameText = _nameLab;

        attriTYpe = _attriTYpe;
        index = _index;
        m_obj = _obj;
    }

    /// <summary>
    /// Sets only the opener type and index, which select the kicking-line and bodaxian lists.
    /// </summary>
    public UIStyleTypeData(CommIngType _type, int _index)
    {
        m_type = _type;
        index = _index;
    }

    /// <summary>
    /// Sets the IsXian mode and the category number that CommList loads.
    /// </summary>
    public UIStyleTypeData(EnumList.IsXian _xianType, int _Intindex)
    {
        m_xianType = _xianType;
        m_Intindex = _Intindex;
    }
}
