/*
 * Drives the brand panel. Start sets up the scrolling list, the search button and a pager created
 * on first use, then requests page 1 of the brand list. Results arrive as an IsArgData message,
 * whose entries become GoodsListData in the shared FunctionInterFace.list and size the wrap
 * content. OnInitItem then fills each visible item from that list. EnumList._branBtnLoadMode
 * decides whether pages and items are brands or brand goods, and a search switches it to Brand.
 */
using LitJson;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using script.common;

public class UIBrand : MonoBehaviour {
    /// <summary>
    /// Static and set in Start, so OnInit only starts a request once some UIBrand has run Start;
    /// before that, calls to OnInit do nothing.
    /// </summary>
    private static bool m_flag = false;
    /// <summary> 搜索输入框 </summary>
    public InputField searchInput;
    /// <summary> 搜索按钮 </summary>
    public Button searchBtn;
    /// <summary> 循环列表 </summary>
    public UIWrapContent content;
    [HideInInspector]
    public GridLayoutGroup grid;
    public GameObject bottomObj;
    [HideInInspector]
    public PageItem itemPage;

    private void Start() {
        content.goItemPrefab = CommonUtils.InitObj(gameObject, new Vector2(120f, 80f));
        content.onInitializeItem = OnInitItem;
        searchBtn.onClick.AddListener(OnSearch);
        if (itemPage == null) {
            var itemPageObj = UIManager.Instance.AddPrefabs(bottomObj.transform, "pageItem");
            itemPage = itemPageObj.GetComponent<PageItem>();
            // The pager starts at page 1 of 1. Each page change redraws the pager and reloads that
            // page for CommData.curSpecies, as brands or as brand goods depending on the load
            // mode.
            itemPage.Init(new PageItemData(1, 1, (int id) => {
                itemPage.PageData(id);
                if (EnumList._branBtnLoadMode == EnumList.BranBtnLoadMode.Brand) {
                    SystemEvt.StartCoroutineAction(FunctionInterFace.RefreshBrandList(id, CommData.curSpecies));
                } else {
                    SystemEvt.StartCoroutineAction(FunctionInterFace.GetBrandGoodsList(id, CommData.curSpecies));
                }
            }));
        }
        m_flag = true;
        OnInit();
        GameMessage<MessageDef.IsArgData>.msgHandler += IsArgDataArg;
    }

    public static void OnInit() {
        if (m_flag) {
            SystemEvt.StartCoroutineAction(FunctionInterFace.RefreshBrandList(1));
        }
    }

    private void OnDestroy() {
        GameMessage<MessageDef.IsArgData>.msgHandler -= IsArgDataArg;
    }
    private void IsArgDataArg(MessageDef.IsArgData arg) {
        // The item count is one fewer than the entries, so 11 entries fill list indices 0 to 9 and
        // set the wrap content to 10.
        int m_count = arg.arg_jsonData.Count - 1;
        var m_list = new System.Collections.Generic.List<GoodsListData>();
        for (int i = 0; i < m_count; i++)
            m_list.Add(new GoodsListData { _goodsId = arg.arg_jsonData[i]["id"].ToString(), _img = arg.arg_jsonData[i]["logo"].ToString() });
        FunctionInterFace.list = m_list;
        content.viewCount = m_count;
        content.setDataCount(m_count);
        content.Init(m_count);
    }

    /// <summary> 搜索 </summary>
    private void OnSearch() {
        string keyWord = searchInput.text;
        switch (keyWord) {
            // An empty keyword does nothing and leaves the load mode unchanged.
            case "":
                break;
            default:
                EnumList._branBtnLoadMode = EnumList.BranBtnLoadMode.Brand;
                SearchList.Brand_Serach(IUrl.Brand_Serach + "&keywords=" + keyWord);
                break;
        }
    }

    private void OnInitItem(GameObject go, int dataIndex) {
        go.SetActive(true);
        // In search mode, or while the shared list is null, the item is only activated and left
        // unfilled.
        if (FunctionInterFace.list != null) {
            if (EnumList._branBtnLoadMode == EnumList.BranBtnLoadMode.Brand) {
                StartCoroutine(FunctionInterFace.SetBrandsBtn(dataIndex, go));
            }else if(EnumList._branBtnLoadMode != EnumList.BranBtnLoadMode.search) {
                StartCoroutine(FunctionInterFace.SetGoodsBtn(dataIndex, CommIngType.brandHall, go));
            }
        }
    }

}
