/*
 * Shows the welcome screen: entry buttons and a paged, horizontally scrolling list of saved floor
 * plans fetched from the server. Start builds a pager and a hidden item template, then downloads
 * page 1. Picking another page resets the scroll and downloads that page into the shared info
 * field. The wrap content calls OnInitItem for each visible item. That fills the item from info,
 * binds a restore action and loads its preview, keeping downloaded textures in a set so replaced
 * ones can be destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using script.common;
using UnityEngine.Networking;
using script.loginRegister;

public class UIWelcomePanel : UIBase
{
    public Button[] btn;
    public UIWrapContent warpContent;

    GameObject houseMapGo;
    private JsonData info;
    public Button closeBtn;
    public GameObject m_pageObj;
    private PageItem itemPage;
    private HashSet<Texture> m_loadedTextures = new HashSet<Texture>();


    public Text m_tipsText;

    public override bool Init(UIData data)
    {
        return true;
    }

    protected override void Start()
    {
        base.Start();

        var go = UIManager.Instance.AddPrefabs(m_pageObj.transform, "pageItem", Vector3.zero);
        itemPage = go.GetComponent<PageItem>();

        for (int i = 0; i < btn.Length; i++)
        {
            // Copies the loop index so each listener keeps its own value; the button's position in
            // btn is cast to WelcomeType in OnBtnClicked.
            int x = i;
            btn[i].onClick.AddListener(() =>
            {
                OnBtnClicked(x);
            });
        }

        // The template stays inactive; the wrap content clones it and OnInitItem activates each
        // clone.
        houseMapGo = UIManager.Instance.AddPrefabs(gameObject.transform, "houseMapItem", Vector3.zero);
        houseMapGo.SetActive(false);
        warpContent.goItemPrefab = houseMapGo;
        warpContent.onInitializeItem = OnInitItem;
        StartCoroutine(DownLoadData(1));

        closeBtn.onClick.AddListener(OnClose);
        itemPage.Init(new PageItemData(1, 1, (int id) =>
         {
            warpContent.scrollRect.horizontalNormalizedPosition = 0;
             StartCoroutine(DownLoadData(id));
         }));
    }

    IEnumerator DownLoadData(int m_id)
    {
        // The page number goes into the curpage parameter after the login token. On a failed
        // request, or a code other than "200", nothing is updated and the previous list stays.
        string url = IUrl.saveHuxingJson + LoginSucces.tokens + "&curpage=" + m_id;

        WWW www = new WWW(url);
        yield return www;

        if (www.isDone && www.error == null)
        {
            if (JsonMapper.ToObject(www.text)["code"].ToString() == "200")
            {
                JsonData item = JsonMapper.ToObject(www.text);
                JsonData sub_item = item["data"];

                info = sub_item;
                int pageCount = int.Parse(sub_item["extend_data"]["page_total"].ToString());
                if(pageCount == 0){
                    m_tipsText.text = "暂无户型图";
                }else{
                    m_tipsText.text = string.Empty;
                }
                CommonUtils.SetPageCount(itemPage.gameObject, pageCount);
                // The data object holds the plan entries plus extend_data, so one is subtracted to
                // count only plans, which LoadTexture reads by index 0 to count-1.
                int count = sub_item.Count - 1;
                warpContent.viewCount = count;
                warpContent.setDataCount(count);
                warpContent.Init(count);
            }
        }
    }
    void OnInitItem(GameObject go, int dataIndex)
    {
        StartCoroutine(LoadTexture(go, dataIndex));
        go.SetActive(true);
    }

    IEnumerator LoadTexture(GameObject go, int i)
    {
        var mapItem = go.GetComponent<HouseMapItem>();
        if (info[i]["name"] != null)
        {
            mapItem.lab.text = info[i]["name"].ToString();
        }
        // The item's name is set to the plan id and checked after the download, because the wrap
        // content recycles items and the object may show another plan by then.
        string id = go.name = info[i]["id"].ToString();
        
        // Clearing first keeps a recycled item from piling up restore handlers from earlier rows.
        mapItem.btn.onClick.RemoveAllListeners();
        mapItem.btn.onClick.AddListener(() =>
        {
            CommonUtils.SetErrorLog("执行还原户型+该订单名称" + mapItem.lab.text);
            RegainCommFun.RegainHouseData(int.Parse(info[i]["id"].ToString()), mapItem.lab.text);
            OnClose();
        });
        if (info[i]["order_img"] != null)
        {
            WWW www = new WWW(info[i]["order_img"].ToString());
            yield return www;
            if (www.bytes != null && www.bytes.Length > 0 && www.error == null)
            {
                if (mapItem.img && go.name == id)
                {
                    // Only textures this panel downloaded are destroyed, since Remove returns true
                    // only for those, so a prefab's own texture is replaced but kept. On a second
                    // load into the same item, the first download is removed from the set and
                    // destroyed.
                    Texture oldTex = mapItem.img.texture;
                    Texture newTex = www.texture;
                    mapItem.img.texture = newTex;
                    m_loadedTextures.Add(newTex);
                    if (oldTex != null && oldTex != newTex && m_loadedTextures.Remove(oldTex))
                        Destroy(oldTex);
                }
            }      
        }
    }


    void OnBtnClicked(int index)
    {
        WelcomeType welcomeType = (WelcomeType)index;
        
        if (welcomeType == WelcomeType.example)
        {
            Application.OpenURL(IUrl.HelpList);
        }
        else if (welcomeType == WelcomeType.video)
        {
            Application.OpenURL(IUrl.videoCourse);
        }
        else if (welcomeType == WelcomeType.DrawHuxing)
        {
            Message_Deal.OnDrawHouseHold();
            OnClose();
        }
        else if (welcomeType == WelcomeType.searchHuxing)
        {
            CommInter.OnOpenWindow(PanelName.UISearchBuild, null);
        }
        else if (welcomeType == WelcomeType.importCAD)
        {
            CommonUtils.SetErrorLog("导入CAD,未开通");
        }
        else if (welcomeType == WelcomeType.lingmutu)
        {
            // The panel type is set before drawing starts, then a local image is opened.
            EnumList.mPanelType = EnumList.PanelType.linmoTu;
            Message_Deal.OnDrawHouseHold();
            LocalLoadImage.OpenImage();
            OnClose();
        }
        // Dispatched after every branch, including indices that match none.
        GameMessage<MessageDef.OnPanelchange>.Dispatch(new MessageDef.OnPanelchange());
    }

    void OnClose()
    {
        CommInter.OnCloseWindow(PanelName.UIWelcomePanel, true);
    }
}
