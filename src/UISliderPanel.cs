/*
 * Shows a paged list of goods fetched from a web service. Init takes the url from
 * UISliderPanelData and loads page 1. LoadList appends the page number, parses the JSON, stores
 * its data array, updates the pager and sizes wrapContent. For each cell it shows, wrapContent
 * calls OnInitItem, which names the cell after goods_id, starts a thumbnail download, and for most
 * types attaches the item's JSON to a DownAssetManager. Clicking a loaded thumbnail dispatches
 * IsCommTexture for the listed types. OnEnable creates the cell template and the pager once and
 * reuses them afterwards.
 */
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using script.common;

public class UISliderPanel : UIBase
{
    public UIWrapContent wrapContent;
    public InputField searchInput;
    public Button searchBtn;
    public GameObject pageObj;
    public PageItem itemPage;

    private UISliderPanelData _mMyData = null;

    public static int pageIndex = 1;

    public RectTransform rectTrans;

    public GameObject[] tempObj;

    public Button[] btns;

    GameObject go;

    string m_url;
    JsonData jsonData;

    CommIngType m_type;

    public override bool Init(UIData data)
    {
        _mMyData = data as UISliderPanelData;
        // m_type is captured here and used by the click handler. OnInitItem and SetTempletBtn
        // instead read the live EnumList.m_commType.
        m_type = EnumList.m_commType;

        m_url = _mMyData.url;

        SystemEvt.StartCoroutineAction(LoadList(1));
        return true;
    }

    GameObject m_CotentGo;

    protected override void Start()
    {
        base.Start();
        searchBtn.onClick.AddListener(OnSearch);


    }

    IEnumerator LoadList(int m_currPage = 1)
    {
        // The page number is appended to the stored url as text, so page 3 requests m_url + "3".
        string url = m_url + m_currPage;
        WWW www = new WWW(url);
        yield return www;

        if (www.error == null && www.isDone)
        {
            JsonData jd = JsonMapper.ToObject(www.text);

            // The status is compared as a string, so only a code that prints exactly as "200"
            // counts as success.
            if (jd["code"].ToString() == "200")
            {
                JsonData data = jd["data"];
                jsonData = data;

                int pageCount = 0;

                // The page count comes from data.page_count when that key exists, and otherwise
                // from data.extend_data.page_total.
                if (ReadJSON.ContainsKey(jd["data"], "page_count"))
                {
                    pageCount = int.Parse(data["page_count"].ToString());
                }
                else
                {
                    pageCount = int.Parse(data["extend_data"]["page_total"].ToString());

                }

                CommonUtils.SetPageItemCount(itemPage, pageCount);

                int length = data.Count;

                // Init receives one less than the entry count, so a data array of 10 entries gives
                // Init(9).
                wrapContent.Init(length - 1);
            }
            else
            {
                // On a non-200 code, the data field is shown as the tip text, and both the list
                // and the pager are emptied.
                CommonUtils.SetTips(true, jd["data"].ToString());
                wrapContent.Init(0);
                CommonUtils.SetPageItemCount(itemPage, 0);
            }
        }
        else
        {
            CommonUtils.SetTips(true, www.error);
            wrapContent.Init(0);
            CommonUtils.SetPageItemCount(itemPage, 0);
        }
        // Disposed after both the success and the failure paths.
        www.Dispose();
    }

    protected override void OnEnable()
    {
        base.OnEnable();


        // The cell prefab is created once and kept hidden as a template that wrapContent copies.
        // Later enables reuse it.
        if (m_CotentGo == null)
        {
            m_CotentGo = UIManager.Instance.AddPrefabs(gameObject.transform, "leftWrapContentBtn", Vector3.one);
            m_CotentGo.SetActive(false);
            wrapContent.goItemPrefab = m_CotentGo;
        }

        // The callback is reassigned on every enable, so only one handler is set at a time.
        wrapContent.onInitializeItem = OnInitItem;

        if (itemPage == null)
        {
            GameObject obj = UIManager.Instance.AddPrefabs(pageObj.transform, "pageItem", Vector3.zero);
            itemPage = obj.GetComponent<PageItem>();
            // The pager is created once. Its callback loads whichever page id the user picks.
            itemPage.Init(new PageItemData(1, 1, (int id) =>
            {
                SystemEvt.StartCoroutineAction(LoadList(id));

            }));
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    private void OnInitItem(GameObject go, int dataIndex)
    {
        go.SetActive(true);

        int index = dataIndex;

        // The index is read straight from jsonData, which always holds the most recently loaded
        // page.
        string id = jsonData[index]["goods_id"].ToString();

        // The cell is named after goods_id so that SetTempletBtn can tell whether the cell was
        // reused for other goods before its image arrived.
        go.name = id;

        SystemEvt.StartCoroutineAction(SetTempletBtn(jsonData[index]["img"].ToString(), go, id));

        // Ceiling-line and decorating-line cells get no DownAssetManager.
        if (EnumList.m_commType == CommIngType.cell_dingjiaoxian|| EnumList.m_commType == CommIngType.cell_DecoratingLine)
        {
        }
        else
        {
            JsonData jd = jsonData[index];

            DownAssetManager dowm = go.GetComponent<DownAssetManager>();
            // A reused cell keeps its existing component rather than gaining a second one.
            if (!dowm)
            {
                dowm = go.AddComponent<DownAssetManager>();
            }
            dowm.jsonData = jd;
            // Without a "layer" key, type keeps whatever value the component already had, which on
            // a reused cell belongs to a previous item.
            if (ReadJSON.ContainsKey(jd, "layer"))
            {
                dowm.type = jd["layer"].ToString();
            }
            else
            {
                Debug.Log(jd + "中不存在 “layer”关键字");
            }
        }
    }

    public IEnumerator SetTempletBtn(string m_imgUrl,GameObject m_go,string m_id)
    {
        WWW www = new WWW(m_imgUrl);
        yield return www;

        if (www.isDone && www.error ==null)
        {
            Texture2D img = www.texture;
            www.Dispose();

            // The image is applied only if the cell still shows the same goods_id.
            if (m_go && m_go.name == m_id)
            {
                if (EnumList.m_commType == CommIngType.cell_DecoratingLine || EnumList.m_commType == CommIngType.yz_DecoratingLine|| EnumList.m_commType ==CommIngType.yz_KickingLine)
                {
                    // Line images are scaled to a width of 124. For example, a 248x62 image gives
                    // sizeY = 124/248*62 = 31, so the frame becomes 122 by 29.
                    float sizeY = (124f / img.width) * img.height;
                    m_go.transform.Find("frame").GetComponent<RectTransform>().sizeDelta = new Vector2(122f, sizeY- 2f);
                }

                m_go.transform.Find("frame").GetComponent<RawImage>().texture = img;
                m_go.transform.Find("Text").GetComponent<Text>().text = string.Empty;                
                // Old listeners are cleared first so that a reused cell does not fire handlers
                // from earlier items.
                m_go.GetComponent<Button>().onClick.RemoveAllListeners();
                m_go.GetComponent<Button>().onClick.AddListener(() =>
                {
                    if (m_type == CommIngType.cell_dingjiaoxian || m_type == CommIngType.cell_DecoratingLine || m_type == CommIngType.cell_tuliao ||
                    m_type == CommIngType.cell_youqi ||
                    m_type == CommIngType.yz_ceramicTile ||
                    m_type == CommIngType.yz_grindingKnife ||
                    m_type == CommIngType.yz_Bodaxian ||
                    m_type == CommIngType.yz_DecoratingLine ||
                    m_type == CommIngType.yz_KickingLine ||
                    m_type == CommIngType.yz_programme ||
                    m_type == CommIngType.yz_wallpaper ||

                    m_type == CommIngType.yz_Carpet ||
                    m_type ==CommIngType.yz_Floor || 
                    m_type == CommIngType.yz_WallCloth)
                    {
                        // The message carries the live EnumList.m_commType, even though the check
                        // above tested m_type.
                        GameMessage< MessageDef.IsCommTexture >.Dispatch(new MessageDef.IsCommTexture { arg_id = m_id, arg_texture = img,arg_Type=EnumList.m_commType });
                    }
                });
            }
            else
            {
                Destroy(img);//格子已换作别的商品，这张图不再显示
            }
        }
    }

    private void OnSearch()
    {
        string searchData = searchInput.text;

        // Empty text only shows a tip and returns.
        if (searchData == string.Empty)
        {
            CommonUtils.SetTips(true, "请输入搜索内容");
            return;
        }
    }
}
/// <summary>
/// Carries a type, a url, page counts and an optional jump callback. UISliderPanel.Init reads only
/// url from it.
/// </summary>
public class UISliderPanelData : UIData
{
    public CommIngType type;
    public int countPage;
    public int currPage;
    public string url;
    public UISliderPanelData(CommIngType _type,string _url, int _countPage, int _currPage, OnJumpBtn _mFunc = null)
    {
        type = _type;
        countPage = _countPage;
        currPage = _currPage;
        mFunc = _mFunc;

        url = _url;
    }

    /// <summary>
    /// Set only by the constructor.
    /// </summary>
    public OnJumpBtn mFunc
    {
        get;
        private set;
    }

    public delegate void OnJumpBtn(int id);
}
