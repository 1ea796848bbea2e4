/*
 * Downloads a goods category tree and builds the menus for it, then loads paged goods lists for
 * whichever category is picked. ReadJosnFile starts the chain: DownYiGui_JsonData fetches the
 * tree, YiJiData walks the first level, ErJiData creates one menu toggle and panel per
 * second-level entry, and SanJiData adds a label, a sub-panel and a dropdown option for each
 * third-level entry. All state is static and shared. The UI references must be assigned before the
 * download starts, and dataList must be filled before OnDropDown reads it. Every click or dropdown
 * change ends in LoadTexture, which requests one page of goods and refreshes the wrap content and
 * pager.
 */
using DG.Tweening;
using LitJson;
using script.Data;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using script.common;
using System.Collections;
using System.Collections.Generic;
public class DingZhi_UIControl
{
    public static GameObject yigui_menu_content;
    public static GameObject yigui_menu;
    public static Dropdown sanji_t1;
    public static Dropdown sanji_t2;
    public static GameObject yigui_PageItem;
    public static UIWrapContent WrapCotent;
    /// <summary>
    /// Holds the second-level id for each option of sanji_t1, in the same order, so a dropdown
    /// index can be used directly as a list index.
    /// </summary>
    private static List<string> SetDropDowm1 = new List<string>();
    /// <summary>
    /// Holds the third-level id for each option of sanji_t2, kept in step the same way; it is
    /// cleared whenever sanji_t2's options are cleared.
    /// </summary>
    private static List<string> SetDropDowm2 = new List<string>();
    /// <summary>
    /// Stores the "data" node of the last successful goods response.
    /// </summary>
    public static JsonData jsonData;
    /// <summary>
    /// Set to false just before LoadTexture switches a menu toggle on, so any handler that fires
    /// from that change reads false.
    /// </summary>
    public static bool m_ToggISOn = true;
    /// <summary>
    /// Remembers the last category id loaded, so a search (empty ID) stays within that category.
    /// </summary>
    public static string currentType = null;
    public static void OpenUI()
    {
        ToolController.ID = 1;
    }

    public static void OnDestroyDingzhiObj()
    {
        if (yigui_menu_content != null)
        {
            // The count is read once, because it shrinks as children are destroyed.
            var ChildCount = yigui_menu_content.transform.childCount;
            for (int i = 0; i < ChildCount; i++)
            {
                // DestroyImmediate detaches the child at once, so index 0 is always the next child
                // left. With a deferred Destroy, this would return the same object every pass.
                GameObject.DestroyImmediate(yigui_menu_content.transform.GetChild(0).gameObject);
            }
        }
    }

    /// <summary>
    /// 当下拉框变动时调用
    /// </summary>
    /// <param name="value">下拉框的索引</param>
    public static void OnDropDown(int value, int index)
    {
        // Index 1 is the second-level dropdown and index 2 the third-level one.
        if (index == 1)
        {
            List<Datas> info;
            string str = SetDropDowm1[value];
            if (DownYiGuiGoods.dataList.TryGetValue(str, out info))
            {
                // Clears the third-level dropdown and sets the caption, using the first entry's
                // second_name, or the current caption when the list is empty. The loop then
                // refills the options and ids together.
                MenuChildType(2, str, info.Count > 0 ? info[0].second_name : sanji_t1.captionText.text, false);
                for (int i = 0; i < info.Count; i++)
                {
                    MenuChildType(3, info[i].third_id, info[i].third_name, false);
                }
            }
            // Loads page 1 for the chosen id even if dataList has no entry for it.
            SystemEvt.StartCoroutineAction(LoadTexture(str, string.Empty, 0, string.Empty));
        }
        else if (index == 2)
        {
            SystemEvt.StartCoroutineAction(LoadTexture(SetDropDowm2[value], string.Empty, 0, string.Empty));
        }
    }


    /// <summary>
    /// 创建菜单按钮
    /// </summary>
    public static void CreatYiGuiGoodbtn(string second_id, string second_name, ref GameObject objMenu, int count,int m_id)
    {
        // The object passed in is always destroyed. A new menu button is assigned to objMenu only
        // when the guard below passes.
        UnityEngine.Object.Destroy(objMenu);
        // Stops adding buttons once the content already holds count children. For example, with
        // count 3 and three children present, a repeat download adds nothing.
        if (yigui_menu_content && yigui_menu_content.transform.childCount != count)
        {
            objMenu = Singleton<UIManager>.Instance.AddPrefabs(yigui_menu_content.transform, "tagTogg", Vector3.one);
            objMenu.name = second_id;
            var Label = objMenu.transform.Find("Label").GetComponent<Text>();
            Label.text = second_name;
            var item = objMenu.AddComponent<YiGui_CloseToggle>();
            // Only the first second-level entry (m_id 0) starts switched on.
            item.m_ison = m_id == 0 ? true : false;
            MenuChildType(2, second_id, second_name);
        }
    }

    public static void MenuChildType(int id, string second_id, string second_name, bool mflag = true)
    {
        // With mflag false and id 2, this resets instead of adding: it empties the third-level
        // options and ids and returns without touching SetDropDowm1.
        if (mflag == false && id == 2)
        {
            sanji_t2.options.Clear();
            SetDropDowm2.Clear();
            sanji_t1.captionText.text = second_name;
            return;
        }
        switch (id)
        {
            case 2:
                if (sanji_t1)
                {
                    InstanteSanjiBtn(sanji_t1, second_id, second_name, id);
                }
                break;
            case 3:
                if (sanji_t2)
                {
                    InstanteSanjiBtn(sanji_t2, second_id, second_name, id);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Both branches append the option text and its id in the same call, which keeps each dropdown
    /// and its id list index-aligned.
    /// </summary>
    private static void InstanteSanjiBtn(Dropdown dropdownItem, string second_id, string second_name, int id)
    {
        if (id == 2)
        {
            Dropdown.OptionData tempData = new Dropdown.OptionData();
            UpdateDropdownView(tempData, second_name, dropdownItem);
            dropdownItem.captionText.text = "全部";
            SetDropDowm1.Add(second_id);
        }
        else if (id == 3)
        {
            Dropdown.OptionData tempData = new Dropdown.OptionData();
            UpdateDropdownView(tempData, second_name, dropdownItem);
            dropdownItem.captionText.text = "全部";
            SetDropDowm2.Add(second_id);
        }
    }

    private static void UpdateDropdownView(Dropdown.OptionData tempData, string second_name, Dropdown dropdownItem)
    {
        tempData.text = second_name;
        dropdownItem.options.Add(tempData);
    }

    /// <summary>
    /// Builds the request URL in one of two ways. An empty ID means a search for m_str in
    /// currentType; any other ID loads that category and becomes currentType. For example, ID "12"
    /// with m_page 2 formats GetRalationGoodsByCate with 12 and 2.
    /// </summary>
    public static IEnumerator LoadTexture(string ID = "", string m_str = "", int m_layer = 0, string m_parentID = "", int m_page = 1)
    {
        string url = string.Empty;
        if (ID == string.Empty)
            url = string.Format(IUrl.serach, m_str, currentType) + "&curpage=" + m_page;
        else
        {
            currentType = ID;
            url = string.Format(IUrl.GetRalationGoodsByCate, ID, m_page);
        }
        WWW www = new WWW(url);
        yield return www;
        if (www.isDone && www.error == null)
        {
            var jsonReader = JsonMapper.ToObject(www.text);
            var code = jsonReader["code"].ToString();
            if (code == "200")
            {
                JsonData jsonMsg = jsonReader["data"];
                jsonData = jsonMsg;
                int m_total = 0;
                // The page total comes from data.page_count when that key exists, otherwise from
                // data.extend_data.page_total.
                if (ReadJSON.ContainsKey(jsonReader["data"], "page_count"))
                    m_total = int.Parse(jsonMsg["page_count"].ToString());
                else
                    m_total = int.Parse(jsonMsg["extend_data"]["page_total"].ToString());
                // Each page button reruns this load with the same ID and search text at layer 0,
                // so paging never switches a menu toggle.
                CommonUtils.SetPageData(yigui_PageItem, m_page, m_total, (int m_id) => SystemEvt.StartCoroutineAction(LoadTexture(ID, m_str, 0, string.Empty, m_id)));
                // The item count is one less than the number of entries in data.
                int m_count = jsonMsg.Count - 1;
                WrapCotent.viewCount = m_count;
                WrapCotent.setDataCount(m_count);
                WrapCotent.Init(m_count);
                if (m_count == 0)
                { CommonUtils.SetTips(true, "暂无商品"); }
                // Layers 3 and 4 come from the label and sub-panel buttons. They switch on the
                // menu toggle named m_parentID, if it exists under the menu content.
                if (m_layer != 0)
                {
                    Transform parent = yigui_menu_content.transform.Find(m_parentID);
                    if (parent)
                    {
                        m_ToggISOn = false;
                        parent.GetComponent<Toggle>().isOn = true;
                    }
                }
            }
            else
            {
                CommonUtils.SetTips(true, code);
            }
        }
        else
        {
            CommonUtils.SetTips(true, www.error);
        }
        // Runs on the success, error-code and network-error paths alike.
        www.Dispose();
    }

    /// <summary>
    /// Fills the info panel under child's btn/infoPanel. The size vector is read as width (x),
    /// height (y) and thickness (z), all in millimetres.
    /// </summary>
    public static void PopWindInfo(GameObject child, string name, string xinghao, Vector3 size)
    {
        Transform popWind = child.transform.Find("btn/infoPanel");
        popWind.Find("name").GetComponent<Text>().text = name;
        popWind.Find("xinghao").GetComponent<Text>().text = xinghao;
        popWind.Find("width").GetComponent<Text>().text = "宽：" + size.x + "(mm)";
        popWind.Find("height").GetComponent<Text>().text = "高：" + size.y + "(mm)";
        popWind.Find("degree").GetComponent<Text>().text = "厚：" + size.z + "(mm)";
    }
}
namespace script.Data
{
    /// <summary>
    /// One third-level entry, tagged with its second-level parent's name.
    /// </summary>
    public class Datas
    {
        public string second_name;
        public string third_id;
        public string third_name;
    }
    public class DownYiGuiGoods
    {
        /// <summary>
        /// Maps a second-level id to its third-level entries. It is filled by SanJiData and read by
        /// OnDropDown.
        /// </summary>
        public static Dictionary<string, List<Datas>> dataList = new Dictionary<string, List<Datas>>();
        public DownYiGuiGoods()
        {
        }
        public static void ReadJosnFile(Define.DefaultType m_type)
        {
            SystemEvt.StartCoroutineAction(DownYiGui_JsonData(m_type));
        }


        private static IEnumerator DownYiGui_JsonData(Define.DefaultType m_type)
        {
            string url = string.Empty;
            // Each known type uses its own fixed category number. Any other type leaves the URL
            // empty.
            switch (m_type)
            {
                case Define.DefaultType.ChuGui:
                    url = string.Format(IUrl.goodscategory, 169);
                    break;
                case Define.DefaultType.YiGui:
                    url = string.Format(IUrl.goodscategory, 138);
                    break;
                default:
                    break;
            }

            WWW www = new WWW(url);
            yield return www;
            // A failed request ends the coroutine with nothing built and no tip shown.
            if (www.isDone && www.error == null)
            {
                JsonData jsonDic = JsonMapper.ToObject(www.text);
                JsonData data = jsonDic["data"];
                SystemEvt.StartCoroutineAction(YiJiData(data));
            }
        }

        /// <summary>
        /// 读取data数据
        /// </summary>
        private static IEnumerator YiJiData(JsonData data)
        {
            for (int i = 0; i < data.Count; i++)
            {
                // Each first-level entry's "second" array is re-serialized and parsed, then walked
                // before the next first-level entry starts.
                JsonData second = JsonMapper.ToObject(data[i]["second"].ToJson());
                yield return ErJiData(second);
                yield return true;
            }
        }

        /// <summary>
        /// 读取second里面数据
        /// </summary>
        /// <param name="second"></param>
        /// <returns></returns>
        private static IEnumerator ErJiData(JsonData second)
        {
            for (int i = 0; i < second.Count; i++)
            {
                string second_id = second[i]["id"].ToString();
                string second_name = second[i]["name"].ToString();
                // A placeholder passed by ref; CreatYiGuiGoodbtn destroys it and may replace it
                // with the real menu button.
                GameObject objMenu = new GameObject();
                DingZhi_UIControl.CreatYiGuiGoodbtn(second_id, second_name, ref objMenu, second.Count, i);
                //读取third数据
                JsonData third = JsonMapper.ToObject(second[i]["third"].ToJson());
                // The panel is named second_id, which is the name CreateLabel later finds it by
                // through each third-level parent_id.
                CreateErJiObj(objMenu, second_id);

                yield return SanJiData(third, second_id, second_name, objMenu, i);
            }
        }
        /// <summary>
        /// 创建下拉数据
        /// </summary>
        /// <param name="_parent"></param>
        /// <param name="ID"></param>
        /// <param name="jsonData"></param>
        /// <param name="parent_id"></param>
        public static IEnumerator CreateSanJiPlane(GameObject _parent, string ID, JsonData jsonData, string parent_id)
        {
            // Adds a scroll panel named "erjiPlane" + ID under _parent, with one button per
            // fourth-level entry in jsonData.
            GameObject obj = GameObject.Instantiate(Resources.Load<GameObject>("m_Main/Main_Buzhi/erjiPlane"));
            obj.transform.SetParent(_parent.transform);
            obj.transform.localPosition = new Vector3(0, 0, 0);
            obj.transform.localScale = new Vector3(1, 1, 1);
            obj.name = "erjiPlane" + ID;
            Resources.UnloadUnusedAssets();
            var m_parentTrans = _parent.transform.Find("erjiPlane" + ID + "/Viewport/Content");
            for (int i = 0; i < jsonData.Count; i++)
            {
                GameObject btnObj = GameObject.Instantiate(Resources.Load<GameObject>("m_Main/Main_Buzhi/erjiBtn"));
                btnObj.transform.SetParent(m_parentTrans);
                btnObj.transform.localPosition = new Vector3(0, 0, 0);
                btnObj.transform.localScale = new Vector3(1, 1, 1);
                string m_ID = jsonData[i]["id"].ToString();
                btnObj.name = m_ID;
                btnObj.transform.Find("Text").GetComponent<Text>().text = jsonData[i]["name"].ToString();
                // m_ID is declared inside the loop, so each listener captures its own id.
                btnObj.GetComponent<Button>().onClick.AddListener(() =>
                {
                    // Layer 4 with parent_id switches on the owning second-level toggle once the
                    // load succeeds.
                    SystemEvt.StartCoroutineAction(DingZhi_UIControl.LoadTexture(m_ID, string.Empty, 4, parent_id));
                });
                Resources.UnloadUnusedAssets();
            }
            // Resizes the content after all buttons are added, so the scroll area fits them.
            CommonUtils.SetHeight(m_parentTrans.gameObject);
            yield return true;
        }

        /// <summary>
        /// 读取third数据
        /// </summary>
        /// <param name="third"></param>
        /// <returns></returns>
        private static IEnumerator SanJiData(JsonData third, string ID, string second_name, GameObject objMenu, int m_id)
        {
            // Only the first second-level entry loads its goods straight away.
            if (m_id == 0)
            {
                SystemEvt.StartCoroutineAction(DingZhi_UIControl.LoadTexture(ID));
            }
            List<Datas> info = new List<Datas>();
            for (int i = 0; i < third.Count; i++)
            {
                string third_id = third[i]["id"].ToString();
                string third_name = third[i]["name"].ToString();
                // The third-level parent_id must match a second-level id, because CreateLabel uses
                // it to find the panel under objMenu.
                string third_parent_id = third[i]["parent_id"].ToString();

                Datas data = new Datas();
                data.second_name = second_name;
                data.third_id = third_id;
                data.third_name = third_name;
                info.Add(data);
                CreateLabel(objMenu, third_name, third_id, third_parent_id, third[i]["four"]);
                // Appends to the third-level dropdown alongside the label. Repeated downloads keep
                // appending to the same options.
                DingZhi_UIControl.MenuChildType(3, third_id, third_name);
                yield return true;
            }
            // The first list stored for an id is kept. Later lists for the same id are dropped.
            if (!dataList.ContainsKey(ID))
            {
                dataList.Add(ID, info);
            }
        }

        public static void CreateLabel(GameObject parent, string name, string ID, string parent_id, JsonData jsonData)
        {
            // Returns when the menu button was never created or has been destroyed.
            if (!parent)
                return;
            // The label goes into the content of the second-level panel named parent_id, and the
            // sub-panel below is placed in that same content.
            GameObject Parent = parent.transform.Find(parent_id + "/Viewport/Content").gameObject;
            GameObject obj = GameObject.Instantiate(Resources.Load<GameObject>("m_Main/Main_Buzhi/biaoqian"));
            obj.transform.SetParent(Parent.transform);
            obj.transform.localPosition = new Vector3(0, 0, 0);
            obj.transform.localScale = new Vector3(1, 1, 1);
            obj.transform.Find("Text").GetComponent<Text>().text = name;
            obj.name = ID;
            obj.GetComponent<Button>().onClick.AddListener(() =>
            {
                // Layer 3 makes the load also switch on the second-level toggle named parent_id.
                SystemEvt.StartCoroutineAction(DingZhi_UIControl.LoadTexture(ID, string.Empty, 3, parent_id));
            });
            SystemEvt.StartCoroutineAction(CreateSanJiPlane(Parent, ID, jsonData, parent_id));
            Resources.UnloadUnusedAssets();
        }

        public static void CreateErJiObj(GameObject parent, string ID)
        {
            GameObject obj = GameObject.Instantiate(Resources.Load<GameObject>("m_Main/Main_Buzhi/yijiPlane"));
            obj.transform.SetParent(parent.transform);
            obj.transform.localScale = new Vector3(1, 1, 1);
            // Offsets the panel 55 units to the right of its menu button.
            obj.transform.localPosition = new Vector3(55, 0, 0);
            obj.name = ID;
            Resources.UnloadUnusedAssets();
        }
    }
}
