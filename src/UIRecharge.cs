/*
 * Shows a message dialog. Init stores the UIRechargeData, and Start puts its text in the label and
 * wires the buttons. Confirm only replaces the label with a fixed notice, and cancel closes the
 * window. Start reads the data directly, so Init must receive a UIRechargeData first.
 */
using UnityEngine;
using UnityEngine.UI;
public class UIRecharge : UIBase
{
    public Text m_strLab;
    public Button m_sureBtn;
    public Button m_cancleBtn;

    private UIRechargeData mMyData;
    public override bool Init(UIData data)
    {
        mMyData = data as UIRechargeData;
        return true;
    }

    protected override void Start()
    {
        base.Start();
        m_strLab.text = mMyData.m_str;
        m_sureBtn.onClick.AddListener(OnSure);
        m_cancleBtn.onClick.AddListener(OnCancle);
    }

    void OnCancle()
    {
        CommInter.OnCloseWindow(PanelName.UIRecharge);
    }
    void OnSure()
    {
        m_strLab.text = "暂不支持，请登录网页进行续费操作";
    }
}
