/*
 * Implements a line-profile panel. Init takes the line type from UILineSectionData, and Start maps
 * it to a goods category id and a preview image id. Clicking the preview opens the common material
 * window with the goods URL for that category. The style content button opens the style material
 * window.
 */
using Alchemy;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UILineSection : UIBase {
    public Button m_closeBtn;
    public RawImage m_Img;
    public Button m_ImgBtn;
    public InputField m_lengthInput;
    public InputField m_widthInput;
    public GameObject m_angleObj;
    public GameObject m_transverseObj;//平行
    public GameObject m_longitudinalObj;//垂直
    public GameObject m_angleMatObj;
    public GameObject m_transverseMatObj;//平行
    public GameObject m_longitudinalMatObj;//垂直
    public InputField m_widthMatInput;
    public InputField m_heightMatInput;

    public UIStyleCotent m_content;//外檐线
    public Button m_LARMirrorsbtn;//左右镜像
    public Button m_UADFMirrorsBtn;//上下镜像
    public Button m_defaultBtn;//恢复默认角度
    public Button m_defaultMatBtn;//恢复默认角度
    public Toggle m_TwoStagelightTogg;//二阶灯

    private UILineSectionData mMyData;
    private CommIngType m_type;
    private int m_id;

    public UILineSection() {

    }
    public override bool Init(UIData data) {
        mMyData = data as UILineSectionData;
        // Init requires a UILineSectionData; null or another data type throws here.
        m_type = mMyData.m_type;
        return true;
    }
    protected override void Start() {
        base.Start();
        // Replaces whatever button was assigned with the one on the preview image.
        m_ImgBtn = m_Img.GetComponent<Button>();
        m_ImgBtn.onClick.AddListener(OnImgClicked);

        m_content.GetComponent<UIStyleCotent>();
        m_content.btn.onClick.AddListener(() => {
            CommInter.OnOpenWindow(PanelName.UIStyleMaterial, new UIStyleTypeData(0, PartType.none, AttrType.material, m_content.img), true);
        });

        // Both decorating-line types map to 272, dingjiaoxian to 273, kicking line to 271; any
        // other type leaves m_id at 0 and loads no image.
        if (m_type == CommIngType.cell_DecoratingLine || m_type == CommIngType.yz_DecoratingLine) {
            m_id = 272;
            CommInter.OnLoadImg(m_Img, 54249);
        } else if (m_type == CommIngType.cell_dingjiaoxian) {
            m_id = 273;
            CommInter.OnLoadImg(m_Img, 54249);
        } else if (m_type == CommIngType.yz_KickingLine) {
            m_id = 271;
            CommInter.OnLoadImg(m_Img, 54250);
        }
        m_closeBtn.onClick.AddListener(OnClose);
        
    }

    private void OnClose() {
        CommInter.OnCloseWindow(PanelName.UILineSection, true);
    }
    private void OnImgClicked() {
        // GoodsByCate is a format string; the category fills the first slot and the second is left
        // empty.
        string url = string.Format(script.common.IUrl.GoodsByCate, m_id, string.Empty);
        CommInter.OnOpenWindow(PanelName.UICommMaterial, new UICommMaterialData(url, m_Img, AttrType.none), true);
    }
}

public class UILineSectionData : UIData {
    public CommIngType m_type;
    public UILineSectionData(CommIngType _type) {
        m_type = _type;
    }
}
