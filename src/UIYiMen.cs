/*
 * A panel whose two dropdowns write their indices straight into static EnumList selections. Three
 * buttons open the shared UICommMaterial window with a catalogue query and a target image. Confirm
 * hands YiMenMgr.currentSelect and the count selection to YiMenMgr.DownYiMen, then closes through
 * OnClose, which runs the callback carried in YiMenData. Cancel and the close button reset both
 * selections and close without that callback.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Global;
using static Global.GEnum;
using UnityEngine.EventSystems;
using script.common;
/// <summary>
/// 异型门
/// </summary>
public class UIYiMen : UIBase
{
    
    //右上角关闭
    public Button closeBtn;
    //上梳数量
    public Dropdown shangShuDrop;
    //交错形式
    public Dropdown jiaocuoDrop;
    //确定按钮
    public Button sureBtn;
    //取消按钮
    public Button cancelBtn;
    //材质
    public Button materialBtn;
    //上横铁
    public Button topRailBtn;
    //下横铁
    public Button bottomRailBtn;
    //材质
    public RawImage m_materialImg;
    //上横铁
    public RawImage topRailImg;
    //下横铁
    public RawImage bottomRailImg;


    private YiMenData mMyData;

    public override bool Init(UIData data)
    {
        //先转换数据
        mMyData = data as YiMenData;
        // A wrong or null data type is only logged; Init still returns true and mMyData stays
        // null.
        if (mMyData == null)
        {
            Debug.LogError("界面未初始化++==" + "UIYiMen");
        }
        return true;

    }

    protected override void Start()
    {
        base.Start();
        //上梳数量
        shangShuDrop.onValueChanged.AddListener(OnShanShu);
        //交错形式
        jiaocuoDrop.onValueChanged.AddListener(OnJiaoCuo);
        //确定按钮
        sureBtn.onClick.AddListener(OnSure);
        //取消按钮
        cancelBtn.onClick.AddListener(OnCancel);
        //右上角关闭
        closeBtn.onClick.AddListener(OnCancel);
        //材质
        materialBtn.onClick.AddListener(OnMaterial);
        //上横铁
        topRailBtn.onClick.AddListener(OnTopRail);
        //下横铁
        bottomRailBtn.onClick.AddListener(OnBottomRail); 
    }
    //横铁
    void OnBottomRail()
    {
        // The top and bottom rail buttons send the same query and differ only in which RawImage
        // they pass.
        string url = IUrl.goods_by_cate + "269&curpage=";
        CommInter.OnOpenWindow(PanelName.UICommMaterial, new UICommMaterialData(url, bottomRailImg, AttrType.none), true);
    }
    //横铁
    void OnTopRail()
    {
        string url = IUrl.goods_by_cate + "269&curpage=";
        CommInter.OnOpenWindow(PanelName.UICommMaterial, new UICommMaterialData(url, topRailImg, AttrType.none), true);
    }

    //材质
    void OnMaterial()
    {
        string url = IUrl.goods_by_cate + "211&curpage=";
        CommInter.OnOpenWindow(PanelName.UICommMaterial, new UICommMaterialData(url, m_materialImg, AttrType.none), true);
    }

    //上梳数量
    void OnShanShu(int m_index)
    {
        // The cast assumes the dropdown's option order matches the enum's member order. The value
        // is static, so it persists after the panel closes.
        EnumList.m_Shannumber = (EnumList.Shannumber)m_index;
    }
    //交错形式
    void OnJiaoCuo(int m_index)
    {
        EnumList.m_JiaocuoType = (EnumList.JiaocuoType)m_index;
    }
    //取消按钮
    void OnCancel()
    {
        // Restores the static selections to two and InCross before closing; the YiMenData callback
        // is not run on this path.
        EnumList.m_Shannumber = EnumList.Shannumber.two;
        EnumList.m_JiaocuoType = EnumList.JiaocuoType.InCross;
        CommInter.OnCloseWindow(PanelName.UIYiMen, true);
    }
    //确定按钮
    void OnSure()
    {

        // With no DownYiMen handler, confirm does nothing and the panel stays open. The crossing
        // type is not passed, only currentSelect and the count.
        if (YiMenMgr.DownYiMen != null)
        {
            YiMenMgr.DownYiMen.Invoke(YiMenMgr.currentSelect, EnumList.m_Shannumber);
            OnClose();
        }
     
    }
    void OnClose()
    {
        // The callback is optional and runs before the panel closes.
        if (mMyData.OnCancel != null)
        {
            mMyData.OnCancel();
        }
        CommInter.OnCloseWindow(PanelName.UIYiMen, true);
    }
}
/// <summary>
/// UIYiMen数据类
/// </summary>
public class YiMenData : UIData
{
    /// <summary>
    /// The callback is fixed at construction and is invoked by UIYiMen.OnClose when confirm closes
    /// the panel.
    /// </summary>
    public delegate void OnCancelBtn();

    public YiMenData(OnCancelBtn _onCancel)
    {
        OnCancel = _onCancel;
    }
    public OnCancelBtn OnCancel { get; private set; }

}
