/*
 * Shows the user's own lists in a paged UIWrapContent, with a dropdown to pick the list. Start
 * builds two hidden item templates and a page control. OnMyDataClicked then picks the layout and
 * template for the chosen list, and RefreshSpeciesList requests a page using the login token.
 * GetGoodsList updates the page count, and ProductInfo keeps the returned entries in the static
 * data field, which OnInitItem and SetGoodsBtn read by index to download each item's image and
 * fill its labels. Collection entries also fetch goods info through GetTypeByRid and hand it to a
 * DownAssetManager on the item.
 */
using LitJson;
using script.common;
using script.loginRegister;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

    public class UIMy : MonoBehaviour
    {
    public UIWrapContent wrapContent;
    public GameObject m_pageObj;
    public Dropdown m_dropDown;
    private MyData mType;
    private GameObject go1;
    private GameObject go2;
    private PageItem itemPage;
    public static UIWrapContent m_wrapContent;
    /// <summary>
    /// Static and replaced on every page load, so item callbacks read the entries of the latest
    /// page.
    /// </summary>
    private static JsonData data;

    public enum MyData
        {
            myDapei,
            myCollection,
        userecords,
    }

    private void Start()
    {
        UIMy.m_wrapContent = this.wrapContent;
        this.m_dropDown.onValueChanged.AddListener(new UnityEngine.Events.UnityAction<int>(this.OnMyDataClicked));
        // Both prefabs serve as hidden templates: go1 for the first list and go2 for the others,
        // swapped in by OnMyDataClicked.
        go1 = Singleton<UIManager>.Instance.AddPrefabs(base.gameObject.transform, "yangBanJianItems", UnityEngine.Vector3.one);
        go2 = Singleton<UIManager>.Instance.AddPrefabs(base.gameObject.transform, "leftWrapContentBtn", UnityEngine.Vector3.one);
        this.go1.SetActive(false);
        this.go2.SetActive(false);
        go1.GetComponent<RectTransform>().sizeDelta = new UnityEngine.Vector2(260f, 220f);
        // Set before the first load so that the items created by Init are filled through
        // OnInitItem.
        m_wrapContent.onInitializeItem = this.OnInitItem;
        GameObject gameObject = Singleton<UIManager>.Instance.AddPrefabs(this.m_pageObj.transform, "pageItem", Vector3.zero);
        this.itemPage = gameObject.GetComponent<PageItem>();
        this.OnMyDataClicked(0);
        // The page control reloads the chosen page using the current list type.
        this.itemPage.Init(new PageItemData(1, 1, delegate (int id)
        {
            SystemEvt.StartCoroutineAction(this.RefreshSpeciesList(id, this.wrapContent));
        }));
    }

    private void OnMyDataClicked(int m_value)
    {
        // Values other than 0, 1 or 2 keep the previous mType but still reload page 1.
        if (m_value == 0)
        {
            this.mType = MyData.myDapei;
        }
        else if (m_value == 1)
        {
            this.mType = MyData.myCollection;
        }
        else if (m_value == 2)
        {
            this.mType = MyData.userecords;
        }
        if (this.mType == MyData.myDapei)
        {
            this.wrapContent.maxPerLine = 1;
            this.wrapContent.cellWidth = 260f;
            this.wrapContent.cellHeight = 220f;
            this.wrapContent.goItemPrefab = go1;
        }
        else
        {
            // Both other lists share the grid of two per line with 124 by 124 cells.
            this.wrapContent.maxPerLine = 2;
            this.wrapContent.cellWidth = 124f;
            this.wrapContent.cellHeight = 124f;
            this.wrapContent.goItemPrefab = go2;
        }
        CommonUtils.commonSlidePanel = this.wrapContent.gameObject;
        SystemEvt.StartCoroutineAction(this.RefreshSpeciesList(1, this.wrapContent));
    }

    public IEnumerator RefreshSpeciesList(int m_index, UIWrapContent go = null)
    {
        SystemEvt.StopCorouttineAction(RefreshSpeciesList(m_index, go));
        if (go != null)
        {
            string url = string.Empty;
            // Only the first list has its own endpoint; the collection and usage-record choices
            // both request IUrl.MyCollection.
            if (this.mType == MyData.myDapei)
            {
                url = IUrl.saveHuxingJson;
            }
            else
            {
                url = IUrl.MyCollection;
            }
            // The token follows the base URL directly, then the page: page 2 gives base + token +
            // "&curpage=2".
            var requestUrl = string.Concat(new object[]
            {
				url,
				LoginSucces.tokens,
				"&curpage=",
				m_index
            });
            SystemEvt.StartCoroutineAction(this.GetGoodsList(requestUrl));
        }
        yield return null;
    }

    private IEnumerator GetGoodsList(string url)
    {
        WWW request = new WWW(url);
        yield return request;
        if (request.isDone && request.error == null)
        {
            JsonData json = JsonMapper.ToObject(request.text);
            request.Dispose();
            JsonData getData = json["data"];
            if (json["code"].ToString() == "200")
            {
                // The page count comes from data.page_count when present, otherwise from
                // data.extend_data.page_total.
                int pageCount = 0;
                if (ReadJSON.ContainsKey(json["data"], "page_count"))
                    pageCount = int.Parse(getData["page_count"].ToString());
                else
                    pageCount = int.Parse(getData["extend_data"]["page_total"].ToString());

                CommonUtils.SetPageCount(this.itemPage.gameObject, pageCount);
                SystemEvt.StartCoroutineAction(this.JsonList(json));
            }
            else
            {
                // Any code other than "200" empties the list and shows a no-match tip; a transport
                // error only disposes the request.
                m_wrapContent.Init(0);
                CommonUtils.SetTips(true, "暂无能匹配的商品", false);
            }
        }
        else
        {
            request.Dispose();
        }
        SystemEvt.StopCorouttineAction(GetGoodsList(url));
    }

    private IEnumerator JsonList(JsonData json)
    {
        JsonData getData = json["data"];
        if (getData.Count > 0)
        {
            List<GoodsListData> _list = new List<GoodsListData>();
            yield return this.ProductInfo(getData, _list);
        }
        SystemEvt.StopCorouttineAction(JsonList(json));
    }

    private IEnumerator ProductInfo(JsonData getData, List<GoodsListData> _list)
    {
        UIMy.data = getData;
        yield return true;
        // The item count is one less than the number of entries: 11 entries give 10 items.
        int m_count = getData.Count - 1;
        m_wrapContent.viewCount = m_count;
        m_wrapContent.setDataCount(m_count);
        m_wrapContent.Init(m_count);
        yield return null;
    }

    private void OnInitItem(GameObject go, int dataIndex)
    {
        go.SetActive(true);
        Transform transform = go.transform.Find("BackImage");
        if (transform)
        {
            RectTransform component = transform.GetComponent<RectTransform>();
            // Keeps the width and fixes the image height at 170.
            component.sizeDelta = new UnityEngine.Vector2(component.sizeDelta.x, 170f);
        }

        for (int i = 0, count = data.Count - 1; i < count; i++)
        {
            SystemEvt.StartCoroutineAction(SetGoodsBtn(dataIndex, go));
        }
    }
    private void OnHome(GameObject go)
    {
        // Relies on SetGoodsBtn having renamed the item to its record id and filled UserName; a
        // name that is not an integer makes int.Parse throw.
        RegainCommFun.RegainHouseData(int.Parse(go.name), (go.transform.Find("UserName").GetComponent<Text>()).text);
    }

    public IEnumerator SetGoodsBtn(int i, GameObject btn)
    {
        int id = 0;
        string url = string.Empty;
        // The image comes from order_img for the first list and from img for the others.
        if (this.mType == MyData.myDapei)
        {
            url = ReadJSON.Check_JsonList(UIMy.data, i, "order_img");
        }
        else
        {
            url = ReadJSON.Check_JsonList(UIMy.data, i, "img");
        }
        // After a download error the coroutine waits 3 seconds and tries again with a new request.
        // The counter ends it after the fourth failure, so there are at most four attempts.
        retry:
        using (WWW www = new WWW(url))
        {
            yield return www;
            if (www.error == null && www.isDone)
            {
                id = 0;
                Texture texture = www.texture;
                www.Dispose();
                // The item may have been destroyed during the download, so it is filled only if it
                // still exists.
                if (btn)
                {
                    if (this.mType == MyData.myDapei)
                    {
                        btn.transform.Find("BackImage").GetComponent<RawImage>().texture = texture;
                        btn.transform.Find("TimeText").GetComponent<Text>().text = UIMy.data[i]["create_time"].ToString();
                        // The record id becomes the item's name, which OnHome parses on click.
                        btn.name = UIMy.data[i]["id"].ToString();
                        btn.transform.Find("UserName").GetComponent<Text>().text = UIMy.data[i]["name"].ToString();
                        var button = btn.GetComponent<Button>();
                        button.onClick.RemoveAllListeners();
                        btn.GetComponent<Button>().onClick.AddListener(delegate
                        {
                            OnHome(btn);
                        });
                    }
                    else
                    {
                        btn.transform.Find("frame").GetComponent<RawImage>().texture = texture;
                        btn.transform.Find("Text").gameObject.SetActive(false);
                        string rid = UIMy.data[i]["rid"].ToString();
                        // The rid serves both as the item name and as the suffix of the goods info
                        // request.
                        btn.name = rid;
                        btn.GetComponent<Button>().interactable = true;
                        SystemEvt.StartCoroutineAction(this.GetTypeByRid(IUrl.goods_info + rid, btn));
                    }
                }
                yield break;
            }
            if (www.error != null)
            {
                id++;
                if (id > 3)
                {
                    yield break;
                }
                yield return new WaitForSeconds(3f);
                goto retry;
            }
        }
        yield break;
    }

    private IEnumerator GetTypeByRid(string url, GameObject m_obj)
    {
        WWW www = new WWW(url);
        yield return www;
        if (www.error == null && www.isDone)
        {
            JsonData json = JsonMapper.ToObject(www.text);
            www.Dispose();
            JsonData data = json["data"];
            DownAssetManager LoadAsset = m_obj.GetComponent<DownAssetManager>();
            // A newly added DownAssetManager gets m_ison false; an existing one keeps its setting
            // and only receives the new data and layer.
            if (!LoadAsset)
            {
                LoadAsset = m_obj.AddComponent<DownAssetManager>();
                LoadAsset.m_ison = false;
            }
            LoadAsset.jsonData = data;
            // type is set only when the data has a layer key, so a reused component can keep an
            // earlier type.
            if (ReadJSON.ContainsKey(data, "layer"))
            {
                LoadAsset.type = data["layer"].ToString();
            }
        }
        else
        {
            www.Dispose();
        }
        SystemEvt.StopCorouttineAction(GetTypeByRid(url, m_obj));
    }
}
