/*
 * Shows a product details popup. Init takes the id and texture, Start wires hover and the details
 * button, and OnInit fills the name, size and seller labels from the same data. Entering the
 * background clears Message_Deal.IsCloseDetails, which stops UIProduct's delayed close, and
 * leaving it closes the popup. The button opens a product URL formatted with the id.
 */
using DG.Tweening;
using script.common;
using UnityEngine;
using UnityEngine.UI;
public class UIProperty : UIBase
{
    public RawImage m_RawImg;
    public Text m_productName;
    public Text m_size;
    public Text m_sellerid;

    private UIPropertyData mMyData;
    public GameObject m_bg;
    public Button m_btn;
    #region spriteType
    private Texture m_texture;
    private string m_id;
    #endregion
    public override bool Init(UIData data)
    {
        mMyData = data as UIPropertyData;
        // With null data, m_texture and m_id keep their earlier values.
        if (mMyData != null)
        {
            m_texture = mMyData.m_texture;
            m_id = mMyData.m_id;
        }
        return true;
    }


    void OnDetails()
    {
        Application.OpenURL(string.Format(IUrl.commodityDetails, m_id));
    }
    void OnExit(GameObject go)
    {
        CommInter.OnCloseWindow(PanelName.UIProperty);
    }
    void OnEnter(GameObject go)
    {
        Message_Deal.IsCloseDetails = false;
        CommInter.OnOpenWindow(PanelName.UIProperty, null);
    }

    protected override void Start()
    {
        base.Start();
        UIEventTriggerListener.Get(m_bg).onEnter = OnEnter;
        UIEventTriggerListener.Get(m_bg).onExit = OnExit;
        m_RawImg.texture = m_texture;
        m_btn.onClick.AddListener(OnDetails);
        OnInit();
    }


    void OnInit()
    {
        if (m_bg == null)
        {
            return;
        }
        Vector3 _p = m_bg.transform.localPosition;
        // Moves the background to a fixed y of -77, keeping x and z.
        m_bg.transform.localPosition = new Vector3(_p.x, -77, _p.z);


        m_productName.text = mMyData.m_name;
        m_size.text = string.Format("尺寸：{0}(mm)", mMyData.m_size);
        m_sellerid.text = string.Format("商家:{0}", mMyData.m_seller_id);

    }

}
