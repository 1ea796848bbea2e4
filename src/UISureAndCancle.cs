/*
 * Confirm and cancel bar with a toggle that switches model multi-select through SelectModelEvt.
 * Opening it hides the other windows, the drag rect, the drag bar and the top camera. Confirm
 * opens the editor that matches the global EnumList.OnIsXian mode. Both buttons then show the
 * hidden elements again, turn multi-select off, re-enable dragging and close the bar.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using UnityEngine.EventSystems;
using DG.Tweening;
using Alchemy;
using UnityEngine.Events;

public class UISureAndCancle : UIBase
{
    private Button sureBtn;
    private Button cancelBtn;
    private Toggle multiSeleTogg;

    public override bool Init(UIData data)
    {
        OpenState(false);
        return true;
    }
    protected override void Start()
    {
        base.Start();

        // Children are looked up by name, so the prefab needs children named sure, cancel and
        // multiSeleTogg.
        sureBtn = transform.Find("sure").GetComponent<Button>();
        cancelBtn = transform.Find("cancel").GetComponent<Button>();
        multiSeleTogg = transform.Find("multiSeleTogg").GetComponent<Toggle>();

        sureBtn.onClick.AddListener(OnSure);
        cancelBtn.onClick.AddListener(OnCancel);
        multiSeleTogg.onValueChanged.AddListener((bool ison) =>
        {
            OnMultiSelet(ison);
        });
    }
    /// <summary>
    /// 布局连线
    /// </summary>
    /// <param name="ison"></param>
    private void OnMultiSelet(bool ison)
    {
        Alchemy.UFrame.SelectModelEvt.Invoke(ison);
    }
    private void OnSure()
    {
        // A mode without a branch opens nothing, but the bar still restores the hidden elements
        // and closes below.
        EnumList.IsXian getType = EnumList.OnIsXian;

        if (getType == EnumList.IsXian.TaiMian)
        {
            CommInter.OnOpenWindow(PanelName.UITaiMian, new UITaiMianData(() => { }));
        }
        else if (getType == EnumList.IsXian.dingxian)
        {
            CommInter.OnOpenWindow(PanelName.UIDingXian, new UIXianData(EnumList.IsXian.dingxian, () => { }));
        }
        else if (getType == EnumList.IsXian.jiaoxian)
        {
            CommInter.OnOpenWindow(PanelName.UIDingXian, new UIXianData(EnumList.IsXian.jiaoxian, () => { }));
        }
        else if (getType == EnumList.IsXian.YiMen)
        {
            // The YiMen window gets a callback that shows the hidden elements again.
            CommInter.OnOpenWindow(PanelName.UIYiMen, new YiMenData(() => { OpenState(true); }));
        }
        else if (getType == EnumList.IsXian.waterTank)
        {
            CommInter.OnOpenWindow(PanelName.UIWaterTank, new UIWaterTankData(EnumList.IsXian.waterTank, () => { }));
        }
        else if (getType == EnumList.IsXian.cookingBench)
        {
            CommInter.OnOpenWindow(PanelName.UIWaterTank, new UIWaterTankData(EnumList.IsXian.cookingBench, () => { }));
        }
        OpenState(true);
        Alchemy.UFrame.SelectModelEvt.Invoke(false);

        ClosetTools.isCouldDrag = true;
        CommInter.OnCloseWindow(PanelName.UISureAndCancle);
    }
    private void OnCancel()
    {
        ///连线状态还原
        OpenState(true);
        Alchemy.UFrame.SelectModelEvt.Invoke(false);

        ClosetTools.isCouldDrag = true;
        CommInter.OnCloseWindow(PanelName.UISureAndCancle);
    }

    /// <summary>
    /// 打开关闭界面元素
    /// </summary>
    /// <param name="m_flag"></param>
    private void OpenState(bool m_flag)
    {
        // Switches the other windows together with the static drag rect, drag bar and top camera,
        // so all of them show or hide at once.
        UIManager.Instance.WindowState(m_flag);
        YiGuiViewCtr.dragRect.SetActive(m_flag);
        YiGuiViewCtr.dragBar.SetActive(m_flag);
        YiGuiViewCtr.topCamera.SetActive(m_flag);
    }
}
