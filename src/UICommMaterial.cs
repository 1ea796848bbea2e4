/*
 * Material picker panel. It downloads a page of goods JSON from the URL in UICommMaterialData and
 * shows the items in a wrap list, with thumbnails downloaded as items appear. When an item is
 * clicked, its texture and id go back to the caller and the panel closes. The pager reloads the
 * chosen page through the same DownAssets, which replaces jsonData, resets the page count and
 * resizes the list.
 */
using LitJson;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using script.common;

public class UICommMaterial : UIBase {
    private GameObject pageItemObj;
    /// <summary> 装载原料的obj </summary>
    public GameObject m_pageObj;
    /// <summary> 循环列表 </summary>
    public UIWrapContent m_wrapContent;//循环列表

    private JsonData jsonData;//存储接受的数据

    private string url; //地址

    /// <summary>
    /// Set in Init, which must receive a UICommMaterialData; its url, rawImg and attrType are used
    /// throughout the panel.
    /// </summary>
    private UICommMaterialData mMyData;
    public override bool Init(UIData data) {
        mMyData = data as UICommMaterialData;
        url = mMyData.url;
        return true;
    }

    protected override void Start() {
        base.Start();
        pageItemObj = UIManager.Instance.AddPrefabs(m_pageObj.transform, "pageItem");
        CommonUtils.SetPageData(pageItemObj, 1, 1, (int m_id) => {
            SystemEvt.StartCoroutineAction(DownAssets(url, m_id));
        });
        m_wrapContent.onInitializeItem = OnInitItem;
        // A click on the panel's own object closes it.
        UIEventTriggerListener.Get(this.gameObject).onClick = OnClose;//注册关闭按钮
        SystemEvt.StartCoroutineAction(DownAssets(url));
    }
    /// <summary> 关闭 </summary>
    private void OnClose(UnityEngine.GameObject go = null) {
        CommInter.OnCloseWindow(PanelName.UICommMaterial);
    }

    /// <summary> 刷新回调 </summary>
    private void OnInitItem(GameObject go, int dataIndex) {
        go.SetActive(true);
        // The item's name carries the goods id, which OnSelectImg parses and DownTex compares
        // against.
        go.name = jsonData[dataIndex]["goods_id"].ToString();
        SystemEvt.StartCoroutineAction(ShowImage(jsonData[dataIndex], go));
        UIEventTriggerListener.Get(go.gameObject).onClick = OnSelectImg;
    }
    /// <summary> 当点击的时候，是否实例化您的模型并关闭当面面板 </summary>
    private void OnSelectImg(GameObject go) {
        RawImage rawimage = go.transform.Find("Image").GetComponent<RawImage>();
        // Clicks on items whose thumbnail has not arrived yet are ignored.
        if (rawimage.texture) {
            mMyData.rawImg.texture = rawimage.texture;
            YiMenMgr.currentSelect = int.Parse(go.name);
            GameMessage<MessageDef.PartAttrStruct>.Dispatch(new MessageDef.PartAttrStruct { arg_partType = PartType.none, arg_attrType = mMyData.attrType, arg_attr = new AttrData { id = go.name, texture2D = rawimage.texture as Texture2D } });
            // Clears the item's reference after the texture is handed to the caller's RawImage.
            // Otherwise DownTex would destroy that texture when the item is recycled and given a
            // new image.
            rawimage.texture = null;
            ClosetHandleMgr.LoadHanldeModelAll(IUrl.goods_info + YiMenMgr.currentSelect, UICommonAttribute.handleParentList, mMyData.attrType);
            OnClose();
        }            
    }

    /// <summary> 访问服务器资源 </summary>
    private IEnumerator DownAssets(string m_url, int m_index = 1) {
        // The page index is appended to the URL, so page 3 requests url + "3"; page 1 is the
        // default.
        WWW www = new WWW(m_url + m_index);
        yield return www;
        if (www.isDone && www.error == null) {
            JsonData MJson = JsonMapper.ToObject(www.text);
            if (MJson["code"].ToString() == "200") {
                JsonData json_1 = MJson["data"];
                jsonData = json_1;
                int m_pageCount = int.Parse(json_1["page_count"].ToString());
                CommonUtils.SetPageCount(pageItemObj, m_pageCount);
                // The data object also holds page_count, so the item count is one less than its
                // entries. The list is resized only when page_count is above zero.
                int count = json_1.Count - 1;
                if (m_pageCount > 0) {
                    m_wrapContent.viewCount = count;
                    m_wrapContent.setDataCount(count);
                    m_wrapContent.Init(count);
                }                              
            }
        }
    }

    /// <summary> 加载样图 </summary>
    private IEnumerator ShowImage(JsonData jsonData,GameObject go) {
        string ID = jsonData["goods_id"].ToString();
        string imgName = jsonData["name"].ToString();              
        string imageUrl = jsonData["img"].ToString();
        string imageGoodsNo = jsonData["goods_no"].ToString();//获取商品编号
        RawImage rwImg = go.transform.Find("Image").GetComponent<RawImage>();
        SystemEvt.StartCoroutineAction(DownTex(imageUrl, ID, imgName, imageGoodsNo, rwImg));
        yield return true;
    }
    /// <summary> 下载资源 </summary>
    private static IEnumerator DownTex(string imageUrls, string imgIDS, string imgNames, string imageGoodsNos, RawImage rwImg) {
        WWW imgWWW = new WWW(imageUrls);
        yield return imgWWW;
        if (imgWWW.isDone && imgWWW.error == null) {
            Texture2D tex = imgWWW.texture;
            // If the item was recycled for another goods id during the download, its parent's name
            // no longer matches and the new texture is destroyed. Otherwise the previous texture
            // is destroyed before the new one is assigned.
            if (rwImg.transform.parent.name != imgIDS) {
                UnityEngine.Object.Destroy(tex);
            } else {
                if (rwImg.texture != null) UnityEngine.Object.Destroy(rwImg.texture);
                rwImg.texture = tex;
            }
        }
    }
}
public class UICommMaterialData : UIData {
    /// <summary> 地址信息 </summary>
    public string url;
    /// <summary> 传入原来需要改变的 </summary>
    public RawImage rawImg;

    public AttrType attrType;

    public UICommMaterialData(string m_url,RawImage m_RawImg,AttrType m_attrType = AttrType.none) {
        url = m_url;
        rawImg = m_RawImg;
        attrType = m_attrType;
    }
}
