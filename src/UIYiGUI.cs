/*
 * Runs the wardrobe and cabinet customization panel. Start publishes scene parts found by path
 * into static fields of DingZhi_UIControl, forwards both dropdowns to OnDropDown with levels 1 and
 * 2, and reads the goods file for Define.defType. OnInitialize fills each wrap content item from
 * DingZhi_UIControl.jsonData, where goods_id, name, img and goods_no are comma-separated lists in
 * step with each other. The first values label the item, and the full lists become entries in its
 * drop list. OnOpen enters the mode and OnClose undoes it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using script.Data;
using script.common;

public class UIYiGUI : UIBase
{
    public Button closeBtn;
    public UIWrapContent m_wrapCotent;
    public InputField m_input;
    public Button searchBtn;
    GameObject go;
    private JsonData data;

    public override bool Init(UIData data)
    {
        return true;
    }

    protected override void Start()
    {
        base.Start();

        searchBtn.onClick.AddListener(OnSearch);
        go = UIManager.Instance.AddPrefabs(transform, "yigui_goodbtn", Vector3.zero);
        go.SetActive(false);
        m_wrapCotent.goItemPrefab = go;

        m_wrapCotent.onInitializeItem = OnInitialize;

        closeBtn.onClick.AddListener(OnClose);
        // These Find paths must exist under the panel, or the lookups here throw.
        DingZhi_UIControl.yigui_PageItem = UIManager.Instance.AddPrefabs(gameObject.transform.Find("DingZhi_UI/YiGui_GoodsPanel/pageItem"), "pageItem", Vector3.zero);
        DingZhi_UIControl.yigui_menu_content = gameObject.transform.Find("DingZhi_UI/YiGui_Menu/Viewport/Content").gameObject;

        DingZhi_UIControl.WrapCotent = m_wrapCotent;
        DingZhi_UIControl.sanji_t1 = gameObject.transform.Find("DingZhi_UI/YiGui_GoodsPanel/sanjiBg/setText1").GetComponent<Dropdown>();
        DingZhi_UIControl.sanji_t2 = gameObject.transform.Find("DingZhi_UI/YiGui_GoodsPanel/sanjiBg/setText2").GetComponent<Dropdown>();
        // Both dropdowns start with their prefab options removed.
        DingZhi_UIControl.sanji_t1.options.Clear();
        DingZhi_UIControl.sanji_t2.options.Clear();
        DingZhi_UIControl.sanji_t1.onValueChanged.AddListener((int value) =>
        {
            DingZhi_UIControl.OnDropDown(value, 1);
        });
        DingZhi_UIControl.sanji_t2.onValueChanged.AddListener((int value) =>
        {
            DingZhi_UIControl.OnDropDown(value, 2);
        });
        DownYiGuiGoods.ReadJosnFile(Define.defType);
        // Added here and removed in OnDestroy, so the static handler list does not keep calling a
        // destroyed panel.
        GameMessage<MessageDef.IsCleanYGSearch>.msgHandler += OnIsCleanYGSearch;
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        GameMessage<MessageDef.IsCleanYGSearch>.msgHandler -= OnIsCleanYGSearch;
    }

    void OnSearch()
    {
        String text = m_input.text;
        // Empty text starts no search.
        if (text != string.Empty)
        {
            SystemEvt.StartCoroutineAction(DingZhi_UIControl.LoadTexture(string.Empty, text, 0, string.Empty));
        }
    }

    void OnIsCleanYGSearch(MessageDef.IsCleanYGSearch arg)
    {
        m_input.text = string.Empty;
    }

    /// <summary> 进入衣柜/橱柜定制: the mirror of OnClose </summary>
    public static void OnOpen(Define.DefaultType m_type)
    {
        Mess.OnViewState(EnumList.ViewType.ThreeD);
        CameraCtr.ChangeProjection = false; // YiGuiViewCtr.On3D sets the projection itself
        // Any type other than YiGui maps to PayProjec.ChuGui.
        EnumList.payProject = m_type == Define.DefaultType.YiGui ? EnumList.PayProjec.YiGui : EnumList.PayProjec.ChuGui;
        // Set before the window opens because Start passes Define.defType to ReadJosnFile.
        Define.defType = m_type;
        // Paired with IsTagType(false, ...) at the end of OnClose.
        Message_Deal.IsTagType(true, EnumList.m_mainState);
        CommInter.OnOpenWindow(PanelName.UIYiGUI);
        GameMessage<MessageDef.OnEditeDefine>.Dispatch(new MessageDef.OnEditeDefine { arg_type = m_type });
    }

    void OnClose()
    {

        // Sends none as the edit type, mirroring the type sent by OnOpen, before the customization
        // objects are removed.
        GameMessage<MessageDef.OnEditeDefine>.Dispatch(new MessageDef.OnEditeDefine { arg_type = Define.DefaultType.none });
        // Camera3D stays disabled while the mode is quit and its objects destroyed, and is
        // re-enabled afterwards.
        Camera.main.GetComponent<Camera3D>().enabled = false;

        EnumList.payProject = EnumList.PayProjec.NONE;

        YiGuiViewCtr.QuitDingZhi();
        DingZhi_UIControl.OnDestroyDingzhiObj();
        DingZhi_UIControl.OpenUI();

        Camera.main.GetComponent<Camera3D>().enabled = true;

        Alchemy.ClosetTools.ClearNeedDestoryCabinet();
        CommInter.OnCloseWindow(PanelName.UIYiGUI, true);
        UIManager.Instance.CloseWindow("UIYiGUI", true);
        Message_Deal.IsTagType(false, EnumList.m_mainState);
    }


    void OnInitialize(GameObject go, int dataIndex)
    {
        go.SetActive(true);
        int i = dataIndex;
        data = DingZhi_UIControl.jsonData;
        string id = data[i]["goods_id"].ToString();
        string name = data[i]["name"].ToString();
        string imgsurl;
        // Items are recycled, so drop entries added for the previous row are destroyed first.
        foreach (Transform old in go.transform.Find("goodDrop/Viewport/Content"))
            Destroy(old.gameObject);
        // Without an image, the item shows only the first id and name, a cleared sprite and an
        // empty drop list.
        if (data[i]["img"] == null)
        {
            Debug.LogError(string.Format("缺少图片.ID {0},name{1}", id, name));
            go.name = id.Split(',')[0];
            go.transform.Find("Text").GetComponent<Text>().text = name.Split(',')[0];
            go.transform.Find("image").GetComponent<Image>().sprite = null;
            return;
        }
        imgsurl = data[i]["img"].ToString();
        string goodsno = data[i]["goods_no"].ToString();

        // Example: goods_id "12,15", name "A,B" and img "u1,u2" give go.name "12", label "A" and
        // two drop entries. The id, name and goods_no lists must have at least as many values as
        // img, since CreateGoodsList indexes them all by the url index.
        string[] texIDS = id.Split(',');
        string[] imgNames = name.Split(',');
        string[] imageUrls = imgsurl.Split(',');
        string[] imageGoodsNos = goodsno.Split(',');
        go.name = texIDS[0];
        if (!go.GetComponent<YiGui_BanJianDownLoad>())
        {
            go.AddComponent<YiGui_BanJianDownLoad>();
        }
        go.transform.Find("Text").GetComponent<Text>().text = imgNames[0];
        SystemEvt.StartCoroutineAction(Fun(imageUrls, i, texIDS,  imgNames, imageGoodsNos, go));
        Transform t_hehe = go.transform.Find("goodDrop");
        SystemEvt.StartCoroutineAction(CreateGoodsList(go, t_hehe, texIDS, imgNames, imageUrls, imageGoodsNos));
    }

    static IEnumerator Fun(string[] imageUrls, int k, string[] imgIDS, string[] imgNames, string[] imageGoodsNos, GameObject m_go)
    {
        // Only the first image becomes the item's picture.
        WWW imgWWW = new WWW(imageUrls[0]);
        yield return imgWWW;

        if (imgWWW.isDone && imgWWW.error == null)
        {
            Texture2D texture = imgWWW.texture;
            Sprite sprites = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
            // The name check skips the sprite when the item was recycled for another row during
            // the download.
            if (m_go && m_go.name == imgIDS[0])
                m_go.transform.Find("image").GetComponent<Image>().sprite = sprites;
        }
    }

    static IEnumerator CreateGoodsList(GameObject child, Transform parent, string m_id ,string m_name, string m_url, string m_imageGoodsNos)
    {
        Transform content = parent.Find("Viewport/Content");
        for (int i = 0; i < m_url.Length; i++)
        {
            string m_url2 = m_url;
            string m_id2 = m_id;
            string m_name2 = m_name;
            string m_goodno = m_imageGoodsNos;
            SystemEvt.StartCoroutineAction(LoadGoodList(child, content, i, m_url2, m_id2, m_name2, m_goodno));
        }
        yield return true;
    }
    static IEnumerator CreateGoodsList(GameObject child, Transform parent, string[] id, string[] name, string[] url, string[] imageGoodsNos)
    {
        Transform content = parent.Find("Viewport/Content");
        // Starts one coroutine per url, in index order, and finishes without waiting for them.
        for (int i = 0; i < url.Length; i++)
        {
            string url0 = url[i];
            string id0 = id[i];
            string name0 = name[i];
            string m_goodno = imageGoodsNos[i];
            SystemEvt.StartCoroutineAction(LoadGoodList(child, content, i, url0, id0, name0, m_goodno));
        }
        yield return true;
    }

    static IEnumerator LoadGoodList(GameObject childs, Transform parent, int i, string src, string id, string name, string _goodno)
    {
        // The entry is created before its download, so entries keep index order even if images
        // arrive out of order.
        GameObject m_obj = UIManager.Instance.AddPrefabs(parent, "yiguiRight", Vector3.zero);
        m_obj.transform.localPosition = Vector3.zero;
        m_obj.transform.localScale = Vector3.one;
        m_obj.GetComponent<Button>().transition = Selectable.Transition.ColorTint;

        // Content height is set for i + 1 entries: i = 2 gives 5 + 55 × 3 = 170.
        parent.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 5 + 55 * (i + 1));

        WWW www = new WWW(src);

        yield return www;
        // Stops if the entry was destroyed during the download, as happens when OnInitialize
        // refills a recycled item.
        if (!m_obj) yield break;

        // On a failed download, the entry stays with no sprite and none of the fields below set.
        if (www.isDone && www.error == null)
        {
            Texture2D texture = www.texture;
            Sprite sprites = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
            YiGui_GoodDrop goodDrop = m_obj.GetComponent<YiGui_GoodDrop>();
            if (!goodDrop)
            {
                m_obj.AddComponent<YiGui_GoodDrop>();
            }
            goodDrop = m_obj.GetComponent<YiGui_GoodDrop>();
            m_obj.GetComponent<Image>().sprite = sprites;
            m_obj.name = id;
            goodDrop.id = id;
            goodDrop.sp = sprites;
            // The drop entry keeps links to its item's picture and label.
            goodDrop.img = childs.transform.Find("image").GetComponent<Image>();
            goodDrop.obj = childs;
            goodDrop.name = name;
            goodDrop.goodno = _goodno;
            goodDrop.txt = childs.transform.Find("Text").GetComponent<Text>();
        }
    }
}
