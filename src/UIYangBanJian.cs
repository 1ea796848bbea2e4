/*
 * Shows a filterable list of sample rooms. Start builds the item template and four filter groups
 * from static option lists, then loads the unfiltered list. Picking an option or searching stores
 * a key and value in m_filter, and Reload turns every stored pair into a query for a new load.
 * Filters persist until replaced, so choices in different groups combine.
 */
using Alchemy;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using script.common;
using script.Data;

public class UIYangBanJian : MonoBehaviour
{
    public InputField searchInput;
    public Button searchBtn;
    public GameObject leftObj;
    public UIWrapContent content;
   
    GameObject go;

    public static List<FunctionInterFace.TempletIfo> sort; 
    public static List<FunctionInterFace.TempletIfo> type; 
    public static List<FunctionInterFace.TempletIfo> roomType; 
    public static List<FunctionInterFace.TempletIfo> roomStyle; 

    private Transform m_sortObj;
    private Transform m_typeObj;
    private Transform m_roomTypeObj;
    private Transform m_roomStyleObj; 
    private Dictionary<string, string> m_filter = new Dictionary<string, string>();

    void Start()
    {
        go = UIManager.Instance.AddPrefabs(gameObject.transform, "yangBanJianItems", Vector3.one);
        go.SetActive(false);
        content.goItemPrefab = go;
        content.onInitializeItem = OnInititem;
        content.Init(0);

        searchBtn.onClick.AddListener(OnSearch);

        SystemEvt.StartCoroutineAction(FunctionInterFace.LoadTempletList(content));
        // The four static lists must be filled before Start runs, as AddSortItem reads Count on
        // each.
        m_sortObj = AddSortItem("排序", sort, "sort");
        m_typeObj = AddSortItem("类型", type, "type");
        m_roomTypeObj = AddSortItem("房间", roomType, "room_type_id");
        m_roomStyleObj = AddSortItem("风格", roomStyle, "room_style_id");

        CommonUtils.SortUI(leftObj.transform, 0);
    }

    void OnEnable()
    {
        // OnEnable also runs before Start on first enabling, while these fields are still null,
        // hence the checks.
        if (m_sortObj)
            CommonUtils.SetTextColor(m_sortObj);
        if (m_typeObj)
            CommonUtils.SetTextColor(m_typeObj);
        if (m_roomTypeObj)
            CommonUtils.SetTextColor(m_roomTypeObj);
        if (m_roomStyleObj)
            CommonUtils.SetTextColor(m_roomStyleObj);
    }

    Transform AddSortItem(string name, List<FunctionInterFace.TempletIfo> ifo, string key)
    {
        GameObject go = UIManager.Instance.AddPrefabs(leftObj.transform, "sortItem", Vector3.one);
        SortItem item = go.GetComponent<SortItem>();
        Transform m_parent = item.Obj.transform;
        item.tagText.text = name;
        // Height grows with the option count: 4 options give 25 × 4 + 50 = 150.
        item.objRectTrans.sizeDelta = new Vector2(70, 25 * ifo.Count + 50);
        for (int i = 0; i < ifo.Count; i++)
        {
            GameObject child = UIManager.Instance.AddPrefabs(m_parent, "newItems", Vector3.one);
            // The option's name holds its id, which becomes the filter value when clicked.
            child.name = ifo[i].id;
            child.GetComponent<Text>().text = ifo[i].name;
            child.GetComponent<Button>().onClick.AddListener(() =>
            {
                CommonUtils.SetTextColor(m_parent, child);
                // The same key is overwritten, so each group keeps only its latest choice.
                m_filter[key] = child.name;
                Reload();
            });
        }
        // Returns the options container, not the group root; OnEnable passes it to SetTextColor.
        return m_parent;
    }

    void OnSearch()
    {
        string text = searchInput.text;
        switch (text)
        {
            // Empty input only logs, and any earlier keyword filter stays in place.
            case null:
            case "":
                CommonUtils.SetErrorLog("搜索框 没内容");
                break;
            default:
                m_filter["keywords"] = text;
                Reload();
                break;
        }
    }

    /// <summary> 按所选条件和关键字重新加载样板间列表 </summary>
    void Reload()
    {
        // For filters type=3 and keywords=bed the query becomes "&type=3&keywords=bed".
        string query = string.Empty;
        foreach (var f in m_filter)
            query += "&" + f.Key + "=" + f.Value;
        SystemEvt.StartCoroutineAction(FunctionInterFace.LoadTempletList(content, query));
    }

    void OnInititem(GameObject go, int dataIndex)
    {
        SystemEvt.StartCoroutineAction(FunctionInterFace.SetTempletBtn(dataIndex, go));
        go.SetActive(true);
    }
}
