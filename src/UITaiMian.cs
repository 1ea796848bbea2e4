/*
 * Counter-top settings panel that feeds BoardBlockGen. Start fills the front and back water ids
 * from CommData and loads their preview images and the material image. It also subscribes to
 * OnTaimainData, so picks of front or back water update those ids; OnDestroy removes the handler.
 * The material button opens UIStyleMaterial with materialImg, which receives the chosen texture.
 * Confirm copies the inputs and ids into BoardBlockGen's static fields, starts the generation
 * coroutine and closes through OnCancel.
 */
using DG.Tweening;
using LitJson;
using script.common;
using UnityEngine;
using UnityEngine.UI;

public class UITaiMian : UIBase
{
    public Button moreBtn;
    public Button packUpBtn;

    public Button closeBtn;
    public Button sureBtn;
    public Button cancelBtn;

    public GameObject mCanshuObj;
    public RectTransform m_bg;

    public InputField[] m_input;

    public Button frontBtn;
    public Button backBtn;
    public Button materialBtn;

    private RawImage frontImg;
    private RawImage backImg;
    private RawImage materialImg;
    private Texture2D materialTex;
    /// <summary>
    /// Background sizes for the expanded and collapsed parameter area; only the height changes, 620
    /// versus 475.
    /// </summary>
    Vector2 allV2 = new Vector2(522f, 620f);
    Vector2 halfV2 = new Vector2(522f, 475f);

    private int m_frontID;
    private int m_backID;
    private int m_thickness;
    private int m_frontHegiht;
    private int m_backHegiht;
    private int m_leftExc;
    private int m_rightExt;
    private int m_frontExt;
    private int m_backExt;
    private UITaiMianData mMyData;

    public override bool Init(UIData data)
    {
        mMyData = data as UITaiMianData;
        if (mMyData == null)
        {
            Debug.LogError("界面未初始化++==UITaiMian");
        }
        return true;
    }

    protected override void Start()
    {
        base.Start();

        m_frontID = CommData.FrontWaterID;
        m_backID = CommData.BackWaterID;
        m_thickness = 45;

        frontImg = frontBtn.transform.Find("Image").GetComponent<RawImage>();
        backImg = backBtn.transform.Find("Image").GetComponent<RawImage>();
        materialImg = materialBtn.transform.Find("Image").GetComponent<RawImage>();

        CommInter.OnLoadImg(frontImg, m_frontID);
        CommInter.OnLoadImg(backImg, m_backID);
        FunctionInterFace.LoadMapImg(materialImg, CommData.ordinaryMaterialID);

        packUpBtn.onClick.AddListener(OnPackUp);
        moreBtn.onClick.AddListener(OnMore);

        closeBtn.onClick.AddListener(OnCancel);
        sureBtn.onClick.AddListener(OnSure);
        cancelBtn.onClick.AddListener(OnCancel);

        // Every input starts at 0 except the first, the thickness, which starts at 45.
        for (int i = 0; i < m_input.Length; i++)
        {
            m_input[i].text = "0";
            if (i == 0)
            {
                m_input[i].text = m_thickness + "";
            }
            m_input[i].onEndEdit.AddListener((string str) =>
            {
            });
        }

        frontBtn.onClick.AddListener(OnFront);
        backBtn.onClick.AddListener(OnBack);
        materialBtn.onClick.AddListener(OnMaterial);


        //按钮回调前后水
        GameMessage<MessageDef.OnTaimainData>.msgHandler += OnTaimian;
    }

    /// <summary>
    /// Only front-water and back-water messages change the ids; other types are ignored.
    /// </summary>
    private void OnTaimian(MessageDef.OnTaimainData arg)
    {
        if (arg.arg_type == AttrType.frontWater)
        {
            m_frontID = arg.arg_id;
        }
        else if (arg.arg_type == AttrType.backWater)
        {
            m_backID = arg.arg_id;
        }
    }

    private void OnCancel()
    {
        // The opener's cancel callback runs on both cancel and confirm, since OnSure ends here.
        if (mMyData.OnCancel != null)
            mMyData.OnCancel();

        CommInter.OnCloseWindow(PanelName.UITaiMian);
    }

    private void OnSure()
    {
        float t;
        int v;
        // The thickness is divided by 1000, so 45 becomes 0.045. An unparsable field leaves that
        // BoardBlockGen value as it was. The other six fields must hold whole numbers, and m_input
        // needs at least seven entries.
        if (float.TryParse(m_input[0].text, out t)) BoardBlockGen.thicknes = t / 1000f;
        if (int.TryParse(m_input[1].text, out v)) BoardBlockGen.frontHegiht = v;
        if (int.TryParse(m_input[2].text, out v)) BoardBlockGen.backHegiht = v;
        if (int.TryParse(m_input[3].text, out v)) BoardBlockGen.leftExc = v;
        if (int.TryParse(m_input[4].text, out v)) BoardBlockGen.rightExt = v;
        if (int.TryParse(m_input[5].text, out v)) BoardBlockGen.frontExt = v;
        if (int.TryParse(m_input[6].text, out v)) BoardBlockGen.backExt = v;
        BoardBlockGen.frontID = m_frontID;
        BoardBlockGen.backID = m_backID;
        // The texture is read from materialImg before the panel closes, so generation uses the
        // last material picked.
        materialTex = materialImg.texture as Texture2D;
        SystemEvt.StartCoroutineAction(BoardBlockGen.GenCupoardCoroutine(materialTex));
        OnCancel();
    }
    /// <summary>
    /// 参数
    /// </summary>
    private void OnMore()
    {
        OnIsMore(true);
        m_bg.sizeDelta = allV2;
    }
    private void OnPackUp()
    {
        OnIsMore(false);
        m_bg.sizeDelta = halfV2;
    }

    private void OnIsMore(bool ison)
    {
        moreBtn.gameObject.SetActive(!ison);
        mCanshuObj.SetActive(ison);
        packUpBtn.gameObject.SetActive(ison);
    }

    /// <summary>
    /// 选择前水
    /// </summary>
    private void OnFront()
    {
        string url = string.Format(IUrl.GoodsByCate, 241, "");
        CommInter.OnOpenWindow(PanelName.UICommMaterial, new UICommMaterialData(url, frontImg, AttrType.none));
    }
    /// <summary>
    /// 选择后水
    /// </summary>
    private void OnBack()
    {
        string url = string.Format(IUrl.GoodsByCate, 242, "");
        CommInter.OnOpenWindow(PanelName.UICommMaterial, new UICommMaterialData(url, backImg, AttrType.none));
    }
    private void OnMaterial()
    {
        // The texture picked there is written into materialImg through SetModelTexture, and OnSure
        // passes it on.
        CommInter.OnOpenWindow(PanelName.UIStyleMaterial, new UIStyleTypeData(0, PartType.none, AttrType.material, materialImg));
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Unsubscribes the static handler so it no longer calls into this panel after it is
        // destroyed.
        GameMessage<MessageDef.OnTaimainData>.msgHandler -= OnTaimian;
    }
}
