/*
 * Drives the material-replacement panel. On start it asks the scene model's Combine parts to
 * announce themselves as OnMaterialPart messages, and BuildTurn adds one left-side button per
 * part. It then fetches the material categories and a paged list of textures from the server, and
 * fills the wrap list through OnInitialize. Clicking a part button dispatches OnTiHuanMaterialMat,
 * which stores that part's material in the static mat. Clicking a texture afterwards writes it
 * into mat and into the thumbnail of the matching left button. Message handlers are added in
 * OnEnable and Start and removed in OnDestroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using script;
using Alchemy;
using script.common;

public class UITihuanMaterial : UIBase
{
    /// <summary>
    /// The two toggles switch between commonPanel and myPanel through OnIsCommon.
    /// </summary>
    public Toggle commonTogg;
    public Toggle myTogg;
    public Text commonText;
    public Text myText;
    public GameObject commonPanel;
    public GameObject myPanel;

    //保存 关闭 重置
    public Button m_closeBtn;
    public Button m_sureBtn;
    public Button m_resetBtn;
    public Button m_isZiyouBtn;
    public Text m_isZiyouText;
    public GameObject pageItemObj;
    public UIWrapContent wrapContent;

    /// <summary>
    /// BuildTurn parents one button per model part here and grows the container's height to fit
    /// them.
    /// </summary>
    public GameObject m_leftContent; // 左侧的所有物体

    //当前选中的材质
    public static Material mat;

    //移入模型凸起距离
    private const float disntace = 5;

    /// <summary>
    /// Holds the category id of the last clicked category button, and OnPageItemClicked pages
    /// within it. It starts at 0, which matches the first TypeGoods(0, 0) request.
    /// </summary>
    private int TiHuanID;

    private GameObject m_pageItemObj;
    private GameObject go;
    /// <summary>
    /// Holds the "data" node of the most recent TypeGoods response, and OnInitialize indexes it by
    /// item position.
    /// </summary>
    JsonData jsonData;
    private PageItem itemPage;

    /// <summary>
    /// The panel takes nothing from the passed data.
    /// </summary>
    public override bool Init(UIData data)
    {
        return true;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // This is subscribed here rather than in Start so the messages dispatched by
        // OnRightInitItem during Start already reach BuildTurn.
        GameMessage<MessageDef.OnMaterialPart>.msgHandler += OnMaterialPart;
    }

    protected override void Start()
    {
        base.Start();
        // Switches the main camera colour to the replacement mode; OnDestroy switches it back to
        // normal.
        CommonUtils.GetMainCameraColor(EnumList.IsCameraColor.tihuan);
        OnRightInitItem();
        MaterialTiHuanController.styleModel = MaterialTiHuanController.EditorStyle.Plan;
        commonTogg.onValueChanged.AddListener((bool ison) => { OnCommonTogg(ison); });
        myTogg.onValueChanged.AddListener((bool ison) => { OnMyTogg(ison); });
        m_closeBtn.onClick.AddListener(OnClose);
        m_sureBtn.onClick.AddListener(OnSure);
        m_resetBtn.onClick.AddListener(OnReset);
        m_isZiyouBtn.onClick.AddListener(OnIsZiYou);
        // The category request runs as a coroutine, so the lines below run before any category
        // buttons exist.
        StartCoroutine(ReadJson());
        m_pageItemObj = Singleton<UIManager>.Instance.AddPrefabs(pageItemObj.transform, "pageItem", Vector3.zero);
        itemPage = m_pageItemObj.GetComponent<PageItem>();
        // Page clicks from the pager arrive at OnPageItemClicked with the chosen page index.
        itemPage.Init(new PageItemData(1, 1, (int m_id) => { OnPageItemClicked(m_id); }));
        GameMessage<MessageDef.OnTiHuanMaterialMat>.msgHandler += OnTiHuanMaterialMat;
        // The item prefab is kept inactive as a template for wrapContent, and OnInitialize
        // activates each item it fills.
        go = Singleton<UIManager>.Instance.AddPrefabs(this.gameObject.transform, "UIMaterialItem", Vector3.one);
        go.SetActive(false);
        wrapContent.goItemPrefab = go;
        wrapContent.onInitializeItem = OnInitialize;
    }

    /// <summary>
    /// Fills list item i from jsonData: its label, its object name (the entry id) and its click
    /// handler. It starts the texture load only when the entry has an "image" key.
    /// </summary>
    void OnInitialize(GameObject go, int i)
    {
        go.SetActive(true);
        RawImage m_rawImg = go.GetComponent<RawImage>();
        go.transform.Find("Text").GetComponent<Text>().text = jsonData[i]["name"].ToString();
        go.name = jsonData[i]["id"].ToString();
        // Old listeners are removed first so that an item filled more than once does not stack
        // click handlers.
        go.GetComponent<Button>().onClick.RemoveAllListeners();
        // The lambda captures the RawImage, so a click applies whatever texture that image shows
        // at click time.
        go.GetComponent<Button>().onClick.AddListener(() => { ChangeModelMaterial(m_rawImg); });
        if (ReadJSON.ContainsKey(jsonData[i], "image"))
        {
            SystemEvt.StartCoroutineAction(FunctionInterFace.LoadTexture(jsonData[i]["image"].ToString(), m_rawImg));
        }
    }

    /// <summary>
    /// 替换材质部位
    /// </summary>
    /// <param name="m_RawImg"></param>
    public void ChangeModelMaterial(RawImage m_RawImg)
    {
        Texture m_tex = m_RawImg.texture;
        if (mat)
        {
            EnumList.tihuan = EnumList.TiHuanMaterial.NO;
            mat.SetTexture("_MainTex", m_tex);
            // Left buttons are named by part key, so the lookup strips the " (Instance)" suffix
            // Unity adds to per-renderer materials. For example, "Wall (Instance)" becomes "Wall",
            // which must equal the button name.
            transform
            .Find(
                "Bg/leftBg/Scroll View/Viewport/Content/" + mat.name.Replace(" (Instance)", string.Empty) + "/Texture")
            .GetComponent<RawImage>().texture = m_tex;
        }
    }

    /// <summary>
    /// Unsubscribes both handlers and restores the normal camera colour and the tihuan flag.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        GameMessage<MessageDef.OnTiHuanMaterialMat>.msgHandler -= OnTiHuanMaterialMat;
        GameMessage<MessageDef.OnMaterialPart>.msgHandler -= OnMaterialPart;
        CommonUtils.GetMainCameraColor(EnumList.IsCameraColor.normal);
        EnumList.tihuan = EnumList.TiHuanMaterial.NO;
    }

    private void OnTiHuanMaterialMat(MessageDef.OnTiHuanMaterialMat arg)
    {
        mat = arg.arg_mat;
    }

    /// <summary>
    /// Besides building a button for the part, this also makes the announced material the current
    /// one.
    /// </summary>
    private void OnMaterialPart(MessageDef.OnMaterialPart arg)
    {
        mat = arg.arg_mat;
        BuildTurn(arg.arg_key, arg.arg_id, arg.arg_mat, arg.arg_obj);
    }

    /// <summary>
    /// Requests the given page of the currently selected category.
    /// </summary>
    public void OnPageItemClicked(int m_index)
    {
        SystemEvt.StartCoroutineAction(TypeGoods(TiHuanID, m_index));
    }

    /// <summary>
    /// 作用：读取墙体、窗户、地面、栏杆、门、外立面 Json
    /// </summary>
    /// <returns></returns>
    IEnumerator ReadJson()
    {
        string url = IUrl.Material_Type;
        WWW www = new WWW(url);
        yield return www;
        if (www.isDone && www.error == null)
        {
            JsonData itemData = JsonMapper.ToObject(www.text);
            if (itemData["code"].ToString() == "200")
            {
                Transform itemTrans = transform.Find("rightPanel/allmaterial/Panel/gridLayout");
                for (int i = 0; i < itemData["data"].Count; i++)
                {
                    InstateTypeBtn(itemTrans, itemData["data"][i]["name"].ToString(),
                                   itemData["data"][i]["id"].ToString());
                }
                StartCoroutine(TypeGoods(0, 0));
            }
            else
            {
                CommonUtils.SetTips(true, itemData["data"].ToString());
            }
        }
    }

    /// <summary>
    /// 实例化材质分类
    /// </summary>
    /// <param name="parent">父类</param>
    /// <param name="name">名称</param>
    /// <param name="id">ID</param>
    void InstateTypeBtn(Transform parent, string name, string id)
    {
        GameObject itemObj = Instantiate(Resources.Load<GameObject>("MaterialChange/Tihuan_Prefab/materialType"));
        itemObj.transform.SetParent(parent);
        itemObj.transform.localPosition = Vector3.zero;
        itemObj.transform.localScale = Vector3.one;
        itemObj.name = id;
        itemObj.transform.Find("Text").GetComponent<Text>().text = name;
        itemObj.GetComponent<Button>().onClick.AddListener(() =>
        {
            TiHuanID = int.Parse(id);
            StartCoroutine(TypeGoods(int.Parse(itemObj.name), 1));
        });
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    ///作用： 材质分类获取物品
    /// </summary>
    /// <returns>The goods.</returns>
    /// <param name="id">Identifier.</param>
    /// <param name="m_index">M index.</param>
    public IEnumerator TypeGoods(int id, int m_index)
    {
        string url = string.Format(IUrl.Material_Class, id, m_index);
        WWW www = new WWW(url);
        yield return www;
        if (www.isDone && www.error == null)
        {
            JsonData itemData = JsonMapper.ToObject(www.text);
            if (itemData["code"].ToString() == "200")
            {
                JsonData _data = itemData["data"];
                jsonData = _data;
                int m_pageTotal = int.Parse(itemData["data"]["extend_data"]["page_total"].ToString());
                CommonUtils.SetPageCount(m_pageItemObj, m_pageTotal);
                wrapContent.Init(_data.Count - 1);
            }
        }
    }

    /// <summary>
    /// Adds the left button for one model part. count is the 1-based position from OnRightInitItem,
    /// and the content height becomes (cellSize.y + 2) × count. For example, with a cell height of
    /// 60 the third part gives 186. The button is named by key, shows the texture of the Combine
    /// child with that name, and is labelled "部位" plus count.
    /// </summary>
    public void BuildTurn(string key, int count, Material mat, GameObject combineObj)
    {
        if (m_leftContent)
        {
            Vector2 m_size = m_leftContent.GetComponent<GridLayoutGroup>().cellSize;
            m_leftContent.GetComponent<RectTransform>().sizeDelta = new Vector2(m_size.x, (m_size.y + 2) * count);
            GameObject btn = Instantiate(Resources.Load<GameObject>("MaterialChange/Tihuan_Prefab/MaterialTiHuanBtn"));
            Resources.UnloadUnusedAssets();
            btn.transform.SetParent(m_leftContent.transform);
            btn.transform.localPosition = Vector3.zero;
            btn.transform.localScale = Vector3.one;
            btn.name = key;
            btn.transform.Find("Texture").GetComponent<RawImage>().texture =
            (combineObj.transform.Find(btn.name).GetComponent<MeshRenderer>() as Renderer).material.mainTexture;
            btn.transform.Find("Text").GetComponent<Text>().text = "部位" + count;
            btn.AddComponent<MouseEnter>().combineObj = combineObj;
            btn.GetComponent<MouseEnter>().name = btn.name;
            // The hover helper receives the material's original _Color as uicolor.
            btn.GetComponent<MouseEnter>().uicolor = mat.GetColor("_Color");
            // The material is looked up again at click time. Renderer.material hands out the
            // part's own instance, so later texture changes affect only that part.
            btn.GetComponent<Button>().onClick.AddListener(() =>
            {
                GameMessage<MessageDef.OnTiHuanMaterialMat>.Dispatch(new MessageDef.OnTiHuanMaterialMat()
                {
                    arg_mat =
                    (combineObj.transform.Find(btn.name).GetComponent<MeshRenderer>() as Renderer).material
                });
            });
        }
    }

    /// <summary>
    /// Flips the editor between Plan and Free styles and relabels the button to match.
    /// </summary>
    void OnIsZiYou()
    {
        if (MaterialTiHuanController.styleModel == MaterialTiHuanController.EditorStyle.Plan)
        {
            MaterialTiHuanController.styleModel = MaterialTiHuanController.EditorStyle.Free;
            m_isZiyouText.text = "关闭自由模式";
        }
        else
        {
            MaterialTiHuanController.styleModel = MaterialTiHuanController.EditorStyle.Plan;
            m_isZiyouText.text = "自由编辑模式";
        }
    }

    //重置
    void OnReset()
    {
        ReturnModelMaterial();
    }

    //确定
    void OnSure()
    {
        OnClose();
    }

    // 关闭
    void OnClose()
    {
        Singleton<UIManager>.Instance.WindowState(true);
        CloseMterialCamera();
        CommInter.OnCloseWindow(PanelName.UITihuanMaterial);
    }

    /// <summary>
    /// The panel shown depends only on which toggle raised the event, not on ison; ison only sets
    /// the label colour.
    /// </summary>
    void OnMyTogg(bool ison)
    {
        myText.color = CommonUtils.GetColor(ison, CommonUtils.SetColorType.SetBlue_Black);
        OnIsCommon(false);
    }

    void OnCommonTogg(bool ison)
    {
        commonText.color = CommonUtils.GetColor(ison, CommonUtils.SetColorType.SetBlue_Black);
        OnIsCommon(true);
    }

    void OnIsCommon(bool ison)
    {
        commonPanel.SetActive(ison);
        myPanel.SetActive(!ison);
    }

    /// <summary>
    /// 作用： 重置
    /// </summary>
    public void ReturnModelMaterial()
    {
        if (MBaseEvent.Instane.CubeObj)
        {
            GameObject itemObj = MBaseEvent.Instane.CubeObj.transform.Find("Combine").gameObject;
            Dictionary<string, Material> dic = MBaseEvent.Instane.CubeObj.GetComponent<ComebinMesheDemo>().returnMaterial;
            foreach (KeyValuePair<string, Material> item in dic)
            {
                Texture2D tex = itemObj.transform.Find(item.Key).GetComponent<MouseEnter>().mBackTex();
                transform.Find("Bg/leftBg/Scroll View/Viewport/Content/" + item.Key + "/Texture").GetComponent<RawImage>().texture = tex;
            }
            MaterialTiHuanController.styleModel = MaterialTiHuanController.EditorStyle.Plan;
        }
    }

    /// <summary>
    /// Announces each part in returnMaterial as an OnMaterialPart message, numbered from 1 in
    /// dictionary enumeration order. BuildTurn receives these only because OnEnable has already
    /// subscribed.
    /// </summary>
    public void OnRightInitItem()
    {
        if (MBaseEvent.Instane.CubeObj)
        {
            GameObject combineObj = MBaseEvent.Instane.CubeObj.transform.Find("Combine").gameObject;
            if (combineObj)
            {
                int m_index = 0;
                Dictionary<string, Material> dic = MBaseEvent.Instane.CubeObj.GetComponent<ComebinMesheDemo>().returnMaterial;
                foreach (KeyValuePair<string, Material> item in dic)
                {
                    m_index++;
                    GameMessage<MessageDef.OnMaterialPart>.Dispatch(new MessageDef.OnMaterialPart()
                    {
                        arg_key = item.Key,
                        arg_id = m_index,
                        arg_mat = item.Value,
                        arg_obj = combineObj
                    });
                }
            }
        }
    }

    /// <summary>
    /// Tints the current material with a fixed highlight colour; Exit puts back the colour the
    /// caller passes, and only when mat is set.
    /// </summary>
    public static void Enter()
    {
        mat.color = new Color32(184, 255, 190, 255);
    }

    public static void Exit(Color inic)
    {
        if (mat != null)
        {
            mat.color = inic;
        }
    }

    // 关闭item材质修改摄像机
    public void CloseMterialCamera()
    {
        MaterialTiHuanController.styleModel = MaterialTiHuanController.EditorStyle.Plan;
        OverrideModelToolPlaneController.sType = OverrideModelToolPlaneController.ToolSelect.None;
        MaterialTiHuanController.Delete_Plane();
        MaterialTiHuanController.BackSelectObjLayer();
        Camera.main.cullingMask = OverrideModelToolPlaneController.initLayer;
        this.gameObject.SetActive(false);
    }
}
