/*
 * Configures a water tank or cooking bench from the IsXian type in UIWaterTankData. The style and
 * tap buttons record which image to fill and open UICommMaterial with a category URL.
 * PartAttrStruct messages then put the chosen texture into that image, and a style choice also
 * updates m_modeID. Confirm passes m_modeID to WaterTankMgr.DownloadWaterTank when a handler is
 * set, then takes the cancel path.
 */
using UnityEngine;
using UnityEngine.UI;
using script;
using script.common;   

public class UIWaterTank : UIBase
{
    public Button closeBtn;
    public Button sureBtn;
    public Button cancelBtn;

    public Text m_text;
    public Text m_topText;
    public UIWaterTankData mMyData;
    private EnumList.IsXian m_xianType;

    public Button styleBtn; // 2
    public Button waterTapBtn; // 1

    private RawImage styleImg;
    private RawImage waterTapImg;

    public GameObject cookIngPanel;

    /// <summary>
    /// This is the image the next PartAttrStruct message fills; it is set by whichever picker
    /// button was clicked last.
    /// </summary>
    private RawImage m_rawImg;
    private int m_modeID; // 选中款式的 modelId

    public override bool Init(UIData data)
    {
        mMyData = data as UIWaterTankData;
        m_xianType = mMyData.m_isXian;
        return true;
    }

    protected override void Start()
    {
        base.Start();
        styleImg = styleBtn.transform.Find("Image").GetComponent<RawImage>();
        styleBtn.onClick.AddListener(OnStyle);
        waterTapImg = waterTapBtn.transform.Find("Image").GetComponent<RawImage>();
        waterTapBtn.onClick.AddListener(OnWaterTap);
        OnData();
        sureBtn.onClick.AddListener(OnSure);
        cancelBtn.onClick.AddListener(OnCancel);
        closeBtn.onClick.AddListener(OnCancel);

        GameMessage<MessageDef.PartAttrStruct>.msgHandler += ChangeDoorAttrMsg;
    }

    protected override void OnDestroy()
    {
        GameMessage<MessageDef.PartAttrStruct>.msgHandler -= ChangeDoorAttrMsg;
    }

    /// <summary>
    /// Every pick replaces the picture, but only a style pick changes the model id; a tap pick
    /// changes only the image.
    /// </summary>
    void ChangeDoorAttrMsg(MessageDef.PartAttrStruct arg)
    {
        m_rawImg.texture = arg.arg_attr.texture2D;
        if (m_rawImg == styleImg)
        {
            this.m_modeID = int.Parse(arg.arg_attr.id);
        }
    }

    /// <summary>
    /// This ends through OnCancel, so the caller's callback runs and the window closes on both
    /// paths.
    /// </summary>
    void OnSure()
    {
        if (WaterTankMgr.DownloadWaterTank != null)
        {
            WaterTankMgr.DownloadWaterTank(m_modeID);
        }
        OnCancel();
    }

    void OnCancel()
    {
        if (mMyData.OnCancel != null)
        {
            mMyData.OnCancel();
        }
        CommInter.OnCloseWindow(PanelName.UIWaterTank);
    }

    void OnWaterTap()
    {
        m_rawImg = waterTapImg;
        string m_url = string.Format(IUrl.GoodsByCate, 251, "");
        CommInter.OnOpenWindow(PanelName.UICommMaterial,
                               new UICommMaterialData(m_url, m_rawImg, AttrType.none));
    }

    /// <summary>
    /// The category id depends on the fixture type and stays 0 for any other IsXian value.
    /// </summary>
    void OnStyle()
    {
        m_rawImg = styleImg;
        int m_type = 0;
        if (m_xianType == EnumList.IsXian.waterTank)
        {
            m_type = 250;
        }
        else if (m_xianType == EnumList.IsXian.cookingBench)
        {
            m_type = 252;
        }
        string m_url = string.Format(IUrl.GoodsByCate, m_type, "");

        CommInter.OnOpenWindow(PanelName.UICommMaterial,
                               new UICommMaterialData(m_url, m_rawImg, AttrType.none));
    }

    /// <summary>
    /// Loads default pictures and the default model id for the type. The cooking panel is shown
    /// only for the water tank.
    /// </summary>
    void OnData()
    {
        CommInter.OnLoadImg(waterTapImg, CommData.WaterTapID);
        if (m_xianType == EnumList.IsXian.waterTank)
        {
            m_modeID = CommData.WaterTankID;
            CommInter.OnLoadImg(styleImg, CommData.WaterTankID);
            m_text.text = "水槽";
            m_topText.text = "生成水槽";
            cookIngPanel.SetActive(true);
        }
        else if (m_xianType == EnumList.IsXian.cookingBench)
        {
            m_modeID = CommData.KitchenHeadID;
            CommInter.OnLoadImg(styleImg, CommData.KitchenHeadID);
            m_text.text = "灶台";
            m_topText.text = "生成灶台";
            cookIngPanel.SetActive(false);
        }
    }
}
