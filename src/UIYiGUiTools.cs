/*
 * Runs the customization toolbar: clearing, generate buttons, closet or board selection, opening
 * all doors, undo and redo, layer visibility, and the 3D, top and front views. View changes go
 * through the static Alchemy.UFrame.IsPatternEvt. A toggle turning on calls SetViewMode, which
 * raises the event, and OnIsPattern records the view, sets all three toggles and moves the camera.
 * Visibility toggles raise YiGuiCabinetsShowEvt, which OnShowLayers handles by editing the main
 * camera's culling mask. Both handlers are added in Start and removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using script.Data;
using script.common;
using Alchemy;

public class UIYIGUiTools:MonoBehaviour
{
    public Button mClearBtn;                        // 清空按钮
    public Button mYimenBtn;
    public Transform m_shengchengTrans;
    public Button m_btnCloset; // 衣柜模式
    public Button m_btnBoard; // 板件模式
    public Button m_btnOpenDoor; // 一键开关门开关抽屉
    public Button m_btnRevoke; // 撤销
    public Button m_btnRecover; // 恢复
    public Transform m_showStateTrans; // 隔板墙板显示状态控制

    public Toggle m_3dBtn;
    public Toggle m_FrontBtn;
    public Toggle m_topBtn;

    void Start()
    {
        mClearBtn.onClick.AddListener(OnClear);

        for (int i = 0; i < m_shengchengTrans.childCount; i++)
        {
            var go = m_shengchengTrans.GetChild(i).gameObject;
            // Every child shares OnBtn, which tells them apart by GameObject name.
            UIEventTriggerListener.Get(go).onClick = OnBtn;
        }

        // UIctr is added only while the delegate is empty, so it is not registered twice.
        if (YiMenMgr.UImgr == null)
            YiMenMgr.UImgr += UIctr;

        // 进入衣柜模式
        EnterClosetModeEvtHdl();

        for (int i = 0; i < m_showStateTrans.childCount; i++)
        {
            int index = i;
            // The child's position is cast to CabinetsShow, so the children must stay in the
            // enum's order.
            m_showStateTrans.GetChild(i).GetComponent<Toggle>().onValueChanged.AddListener((bool m_ison) =>
            {
                OnCabinetsShow(m_ison, index);
            });
        }

        SetTogg(m_3dBtn);
        SetTogg(m_FrontBtn);
        SetTogg(m_topBtn);
        Alchemy.UFrame.IsPatternEvt += OnIsPattern;
        Alchemy.UFrame.YiGuiCabinetsShowEvt += OnShowLayers;
        // Raised after subscribing, so OnIsPattern runs and the panel starts in the 3D view.
        Alchemy.UFrame.IsPatternEvt(EnumList.YiGuiView.SanD);
    }

    void OnIsPattern(EnumList.YiGuiView m_view)
    {
        EnumList.yiGuiView = m_view;
        if (m_view == EnumList.YiGuiView.SanD)
        {
            InitToggle(m_3dBtn, m_topBtn, m_FrontBtn);
            YiGuiViewCtr.On3D();
        }
        else if (m_view == EnumList.YiGuiView.Top)
        {
            InitToggle(m_topBtn, m_3dBtn, m_FrontBtn);
            YiGuiViewCtr.OnTop();
        }
        else if (m_view == EnumList.YiGuiView.Front)
        {
            // Front only updates the toggles; its window is opened in SetViewMode.
            InitToggle(m_FrontBtn, m_topBtn, m_3dBtn);
        }
    }

    public void InitToggle(Toggle selected, Toggle otherA, Toggle otherB)
    {
        // isOn raises onValueChanged only when the value changes. A toggle switched on here
        // re-enters SetViewMode and raises the same view again, which stops once all toggles
        // already match.
        selected.isOn = true;
        otherA.isOn = false;
        otherB.isOn = false;
    }

    //设置togg的相应
    void SetTogg(Toggle _togg)
    {
        _togg.onValueChanged.AddListener((bool a) =>
        {

            // The label color follows both on and off, while the view changes only on turning on.
            SetUI(_togg);
            if (_togg.isOn)
            {
                SetViewMode(_togg);
            }
        });
    }
    void SetUI(Toggle tog)
    {
        tog.transform.Find("Text").GetComponent<Text>().color = CommonUtils.GetColor(tog.isOn, CommonUtils.SetColorType.SetBlue_Black);
    }
    void SetViewMode(Toggle togg)
    {
        // Matches GameObject names, so renaming a toggle in the scene leaves its view unset.
        switch (togg.name)
        {

            case "m_3dBtn":
                Alchemy.UFrame.IsPatternEvt(EnumList.YiGuiView.SanD);
                break;
            case "m_topBtn":
                Alchemy.UFrame.IsPatternEvt(EnumList.YiGuiView.Top);
                break;
            case "m_FrontBtn":
                Alchemy.UFrame.IsPatternEvt(EnumList.YiGuiView.Front);
                CommInter.OnOpenWindow(PanelName.UIFrontPlane, null);
                break;
        }
    }

    /// <summary>
    /// 衣柜模式隔板墙板显示按钮
    /// </summary>
    /// <param name="m_ison"></param>
    /// <param name="m_index"></param>
    void OnCabinetsShow(bool m_ison, int m_index)
    {
        Alchemy.UFrame.YiGuiCabinetsShowEvt((EnumList.CabinetsShow)m_index, m_ison);
    }

    // 显隐: the layers of that kind in the main camera's culling mask
    void OnShowLayers(EnumList.CabinetsShow m_show, bool m_ison)
    {
        // Example: ceiling switched off clears the bits for L_RoofLayer and L_Jiaju_roof, and
        // switched on it sets them. Any value not named here controls L_Jiaju_floor.
        int[] layers = m_show == EnumList.CabinetsShow.Cabinets ? new[] { LyMgr.L_Closet, LyMgr.L_Frame, LyMgr.L_Board }
            : m_show == EnumList.CabinetsShow.wall ? new[] { LyMgr.L_WallLayer }
            : m_show == EnumList.CabinetsShow.doorsAndWindows ? new[] { LyMgr.L_Jiaju_wall }
            : m_show == EnumList.CabinetsShow.ceiling ? new[] { LyMgr.L_RoofLayer, LyMgr.L_Jiaju_roof }
            : new[] { LyMgr.L_Jiaju_floor };
        foreach (int layer in layers)
            Camera.main.cullingMask = m_ison ? Camera.main.cullingMask | 1 << layer : Camera.main.cullingMask & ~(1 << layer);
    }

    // 进入衣柜模式
    void EnterClosetModeEvtHdl()
    {
        m_btnCloset.onClick.AddListener(() =>
        {
            SelectModeChanged(m_btnCloset.gameObject);
        });

        m_btnBoard.onClick.AddListener(() =>
            {
                SelectModeChanged(m_btnBoard.gameObject);
            });

        m_btnOpenDoor.onClick.AddListener(() =>
            {
                OpenAllDoor();
            });

        m_btnRecover.onClick.AddListener(() =>
            {
                BtnRecoverOnClick();
            });

        m_btnRevoke.onClick.AddListener(() =>
            {
                BtnRevokeOnClick();
            });

        // Closet mode is the starting selection.
        SelectModeChanged(m_btnCloset.gameObject);
    }

    void SelectModeChanged(GameObject btn)
    {

        // Any button other than the closet one selects Board.
        Define.selectModel = (btn == m_btnCloset.gameObject ? Define.SelectStatus.Closet : Define.SelectStatus.Board);
    }

    // 全部打开
    void OpenAllDoor()
    {
        UI_OpenDoor.ClickAllEvt();
        UI_OpenDrawer.ClickAllEvt();
    }
    //  首页生成
    private static void OnBtn(GameObject m_obj)
    {
        switch (m_obj.name)
        {
            case "taimianBtn":
                EnumList.OnIsXian = EnumList.IsXian.TaiMian;
                break;
            case "dingxianBtn":
                EnumList.OnIsXian = EnumList.IsXian.dingxian;
                break;
            case "jiaoxianBtn":
                EnumList.OnIsXian = EnumList.IsXian.jiaoxian;
                break;
            case "yimenBtn":
                EnumList.OnIsXian = EnumList.IsXian.YiMen;
                break;
            case "IsWaterTank":
                EnumList.OnIsXian = EnumList.IsXian.waterTank;
                break;
            case "IsCookingBench":
                EnumList.OnIsXian = EnumList.IsXian.cookingBench;
                break;
        }
        // An unmatched name keeps the previous OnIsXian but still runs the steps below.
        ClosetTools.isCouldDrag = false;
        CommonUtils.ClosePnl(m_obj);
        CommInter.OnOpenWindow(PanelName.UISureAndCancle, null);
    }

    // 清空按钮回调
    void OnClear()
    {
        CommInter.OnOpenWindow(PanelName.UICommonTips, new UICommonTipData("温馨提示", "是否清空当前界面所有衣柜？", string.Empty, TipsType.sureAndCancel, null, () =>
         {
             // Clears only after the user confirms.
             SelectionMgr.Instance.Clear();
         }));

    }

    private void OnDestroy()
    {
        Alchemy.UFrame.IsPatternEvt -= OnIsPattern;
        Alchemy.UFrame.YiGuiCabinetsShowEvt -= OnShowLayers;
        if (YiMenMgr.UImgr != null)
            YiMenMgr.UImgr -= UIctr;
    }

    public void UIctr(bool m_ison)
    {
        // The flag is ignored, and any call closes the UIYiMen window.
        CommInter.OnCloseWindow(PanelName.UIYiMen, true);

    }


    // btn按钮点击后的响应、把上一个result的值赋值
    void BtnRevokeOnClick()
    {
        // A null result means nothing is left to undo, so nothing changes; undo hides the object
        // and redo shows it again.
        GameObject closetObject = ClosetTools.RemoveRevokeStack();
        if (closetObject != null)
        {
            closetObject.SetActive(false);
        }
    }

    // btn按钮点击后的响应、把下一个result的值赋值
    void BtnRecoverOnClick()
    {
        GameObject closetObject = ClosetTools.RemoveRecoverStack();
        if (closetObject != null)
        {
            closetObject.SetActive(true);
        }
    }
}
