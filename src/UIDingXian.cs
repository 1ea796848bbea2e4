/*
 * Makes the top line or base line of the selected cabinets, as UITaiMian makes the worktop.
 * "m_bg/title" names it; "m_bg/sectionBtn" opens the section list (UIStyleMaterial, AttrType
 * dingxian or jiaoxian, whose pick sends OnTaimainData with the section's goods id) and
 * "m_bg/materialBtn" the material list, each showing the pick in its child "Image". "m_bg/sure"
 * builds the line with that section and material through BoardBlockGen (a top line needs a picked
 * section); "m_bg/cancel" and
 * "m_bg/closeBtn" close the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using script.common;

public class UIDingXian : UIBase
{
    private UIXianData mMyData;
    private AttrType m_attrType;
    private int m_sectionID;
    private RawImage sectionImg;
    private RawImage materialImg;

    public override bool Init(UIData data)
    {
        mMyData = data as UIXianData;
        if (mMyData == null)
            return false;
        m_attrType = mMyData.m_isXian == EnumList.IsXian.jiaoxian ? AttrType.jiaoxian : AttrType.dingxian;
        m_sectionID = 0;
        transform.Find("m_bg/title").GetComponent<Text>().text = m_attrType == AttrType.dingxian ? "生成顶线" : "生成脚线";
        if (sectionImg != null)
            sectionImg.texture = null;
        return true;
    }

    protected override void Start()
    {
        base.Start();
        Button sectionBtn = transform.Find("m_bg/sectionBtn").GetComponent<Button>();
        Button materialBtn = transform.Find("m_bg/materialBtn").GetComponent<Button>();
        sectionImg = sectionBtn.transform.Find("Image").GetComponent<RawImage>();
        materialImg = materialBtn.transform.Find("Image").GetComponent<RawImage>();
        FunctionInterFace.LoadMapImg(materialImg, CommData.ordinaryMaterialID);

        sectionBtn.onClick.AddListener(OnSection);
        materialBtn.onClick.AddListener(OnMaterial);
        transform.Find("m_bg/sure").GetComponent<Button>().onClick.AddListener(OnSure);
        transform.Find("m_bg/cancel").GetComponent<Button>().onClick.AddListener(OnCancel);
        transform.Find("m_bg/closeBtn").GetComponent<Button>().onClick.AddListener(OnCancel);

        GameMessage<MessageDef.OnTaimainData>.msgHandler += OnTaimian;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GameMessage<MessageDef.OnTaimainData>.msgHandler -= OnTaimian;
    }

    private void OnTaimian(MessageDef.OnTaimainData arg)
    {
        if (arg.arg_type == m_attrType)
            m_sectionID = arg.arg_id;
    }

    private void OnSection()
    {
        CommInter.OnOpenWindow(PanelName.UIStyleMaterial, new UIStyleTypeData(0, PartType.none, m_attrType, sectionImg));
    }

    private void OnMaterial()
    {
        CommInter.OnOpenWindow(PanelName.UIStyleMaterial, new UIStyleTypeData(0, PartType.none, AttrType.material, materialImg));
    }

    private void OnSure()
    {
        // The top line waits for its section's download; the base line has a fixed one.
        if (m_attrType == AttrType.dingxian && m_sectionID == 0)
        {
            CommonUtils.SetTips(true, "请选择截面");
            return;
        }
        // GetSectionFront fills the profile that attrType names with the section of frontID.
        BoardBlockGen.frontID = m_sectionID;
        BoardBlockGen.attrType = m_attrType;
        Texture2D tex = materialImg.texture as Texture2D;
        if (m_attrType == AttrType.dingxian)
            SystemEvt.StartCoroutineAction(BoardBlockGen.GenDingXianCoroutine(tex));
        else
            SystemEvt.StartCoroutineAction(BoardBlockGen.GenJiaoXianCoroutine(tex));
        OnCancel();
    }

    private void OnCancel()
    {
        if (mMyData.OnClose != null)
            mMyData.OnClose();
        CommInter.OnCloseWindow(PanelName.UIDingXian);
    }
}
