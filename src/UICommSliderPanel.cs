/*
 * The goods grid of the model and combination libraries. FunctionInterFace finds it through
 * CommonUtils.commonSlidePanel, fills content with the goods of a category (one cell per good,
 * filled by FunctionInterFace.SetGoodsBtn) and sets the pager. pageIndex is the page listed; a page
 * pick sets it and lists that page of the same category (a combination library lists the packages
 * of the brand last picked, which IsBrand tells), or of the last keyword search (searchInput, searchBtn).
 */
using UnityEngine;
using UnityEngine.UI;
using script.common;

public class UICommSliderPanel : UIBase
{
    public UIWrapContent content;
    public GameObject pageObj;
    public PageItem itemPage;
    public InputField searchInput;
    public Button searchBtn;

    /// <summary>
    /// The page is static, so other code shares it. Each Init resets it to the data's current page.
    /// </summary>
    public static int pageIndex = 1;

    private UICommSliderPanelData m_data;
    private CommIngType m_type;
    private string m_brand = string.Empty;
    private string m_search = string.Empty;
    private GameObject m_itemGo;

    public override bool Init(UIData data)
    {
        m_data = data as UICommSliderPanelData;
        // With no data, or with a kind of none, the panel uses the global catalogue kind.
        m_type = (m_data == null || m_data.type == CommIngType.none) ? EnumList.m_commType : m_data.type;
        CommonUtils.commonSlidePanel = gameObject;

        // Scroll parts are looked up once, and a reference set in the Inspector is kept.
        if (content == null)
        {
            ScrollRect scroll = transform.Find("scrollRect").GetComponent<ScrollRect>();
            content = scroll.transform.Find("Viewport/Content").GetComponent<UIWrapContent>();
            content.scrollRect = scroll;
        }
        // The cell template is made once and hidden, and the wrap content clones it for each cell.
        if (m_itemGo == null)
        {
            m_itemGo = UIManager.Instance.AddPrefabs(gameObject.transform, "leftWrapContentBtn", Vector3.one);
            m_itemGo.SetActive(false);
            content.goItemPrefab = m_itemGo;
        }
        // This is reassigned on every Init, so cells are filled using the m_type of this opening.
        content.onInitializeItem = OnInitItem;

        if (itemPage == null)
        {
            if (pageObj == null)
                pageObj = transform.Find("pageObj").gameObject;
            itemPage = UIManager.Instance.AddPrefabs(pageObj.transform, "pageItem", Vector3.zero).GetComponent<PageItem>();
        }
        // Without data the pager shows page 1 of 1.
        int currPage = m_data != null ? m_data.currPage : 1;
        int countPage = m_data != null ? m_data.countPage : 1;
        pageIndex = currPage;
        itemPage.Init(new PageItemData(currPage, countPage, OnJump));
        return true;
    }

    protected override void Start()
    {
        base.Start();
        // Start runs once per object, so these handlers are added only once, however often Init
        // runs.
        GameMessage<MessageDef.IsBrand>.msgHandler += OnBrand;
        searchBtn.onClick.AddListener(OnSearch);
    }

    private void OnSearch()
    {
        // An empty box shows a tip and keeps the previous search text and page.
        if (searchInput.text == string.Empty)
        {
            CommonUtils.SetTips(true, "请输入搜索内容");
            return;
        }
        // A new search starts from page 1.
        pageIndex = 1;
        m_search = searchInput.text;
        Message_Deal.OnSearch(m_search, gameObject);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GameMessage<MessageDef.IsBrand>.msgHandler -= OnBrand;
        // The shared reference is cleared only if it still points to this panel, so a newer
        // panel's registration survives.
        if (CommonUtils.commonSlidePanel == gameObject)
            CommonUtils.commonSlidePanel = null;
    }

    private void OnBrand(MessageDef.IsBrand arg)
    {
        m_brand = arg.arg_id;
    }

    private void OnJump(int id)
    {
        pageIndex = id;
        // A callback given by the opener takes priority. Otherwise the list reloads from the last
        // keyword search, then from the brand's packages in a combination library, and finally
        // from the current category.
        if (m_data != null && m_data.mFunc != null)
        {
            m_data.mFunc(id);
        }
        else if (EnumList.onGoodsClss == EnumList.OnGoodsClass.getSearch)
        {
            Message_Deal.OnSearch(m_search, gameObject);
        }
        else if (EnumList.m_commType == CommIngType.CombinatorialLibrary)
        {
            // The package list URL uses the brand from the last IsBrand message. m_brand stays
            // empty until such a message arrives.
            SystemEvt.StartCoroutineAction(FunctionInterFace.RefreshSpeciesList(string.Format(IUrl.ModelPackageList, m_brand, string.Empty), 0));
        }
        else
        {
            SystemEvt.StartCoroutineAction(FunctionInterFace.RefreshSpeciesList(CommData.curSpecies, gameObject));
        }
    }

    private void OnInitItem(GameObject go, int dataIndex)
    {
        go.SetActive(true);
        // Each cell is activated and then filled by a coroutine, using its data index and the
        // panel's catalogue kind.
        SystemEvt.StartCoroutineAction(FunctionInterFace.SetGoodsBtn(dataIndex, m_type, go));
    }
}
