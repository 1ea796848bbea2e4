/*
 * Runs the view-mode toolbar. Each child Button requests plan, ceiling, 3D or free view by sending
 * Mess.OnViewState. The request returns through the OnViewState message, subscribed in Start and
 * removed in OnDestroy. OnViewState_Mess then runs one _TurnTo routine, which sets EnumList.mType
 * and adjusts the camera, visible layers, house objects and panels. The 2D button holds a
 * sub-panel for plan or ceiling view, and its label decides which one the button reopens later.
 */
using Alchemy;
using DG.Tweening;
using script.common;
using System;
using UnityEngine;
using UnityEngine.UI;

public class ViewMode : MonoBehaviour
{
    public enum UIrayctr
    {
        open,
        close,
    }

    private string m_LastTogg;

    /// <summary>
    /// Optional callback run on entering either 2D view.
    /// </summary>
    public static Action DelDowning;
    static Text m_2dText;

    /// <summary>
    /// Set to close whenever a view is chosen from the toolbar.
    /// </summary>
    public static ViewMode.UIrayctr _UIrayctr;

    Button[] m_btn;

    public static UIBtnHover uIBtnHover;

    /// <summary>
    /// The 2D button. Start reads its name at the end, so a toolbar with no child button named 2D
    /// fails there with a null reference.
    /// </summary>
    private static Button pmTog = null;

    void Start()
    {
        m_2dText = transform.Find("2D/Text").GetComponent<Text>();

        Button[] buttonArr = GetComponentsInChildren<Button>();

        GameMessage<MessageDef.OnViewState>.msgHandler += new GameMessage<MessageDef.OnViewState>.GameMessageHandle(this.OnViewState_Mess);

        int len = buttonArr.Length;
        m_btn = new Button[len];

        for (int i = 0; i < len; ++i)
        {
            Button btn = buttonArr[i];
            m_btn[i] = btn;

            if (m_btn[i].name == "2D")
            {
                pmTog = btn;
                // Wires the plan and ceiling sub-buttons once, only for the 2D button.
                mUI2d(pmTog);
            }

            // btn is declared inside the loop, so each listener captures its own button; a click
            // switches view only when SetHouseTips returns true.
            btn.onClick.AddListener(() => 
            {
                bool isInitState = CommonUtils.SetHouseTips(true);
                if (isInitState)
                {
                    SetViewMode(btn);
                    m_LastTogg = btn.name;
                }
                
            });
        }

        m_LastTogg = pmTog.name;

    }

    void mUI2d(Button button)
    {
        Button pingMian = button.transform.Find("Pnl/pingmian").GetComponent<Button>();
        Button dingMian = button.transform.Find("Pnl/dingmian").GetComponent<Button>();

        pingMian.onClick.AddListener(() => 
        {
            // Relabelling the 2D button is what lets SetViewMode reopen this same view on a later
            // click.
            button.transform.Find("Text").GetComponent<Text>().text = "平面";
            Mess.OnViewState(EnumList.ViewType.TwoD);
            UI_PingMian();
        });

        dingMian.onClick.AddListener(() => 
        {
            button.transform.Find("Text").GetComponent<Text>().text = "顶面";
            Mess.OnViewState(EnumList.ViewType.Top);
            UI_TopMian();
        });
    }

    void UI_PingMian()
    {
        m_textColor("2D");
        _UIrayctr = UIrayctr.close;

    }

    void UI_TopMian()
    {
        m_textColor("2D");
        _UIrayctr = UIrayctr.close;
    }

    void OnDestroy()
    {
        GameMessage<MessageDef.OnViewState>.msgHandler -= new GameMessage<MessageDef.OnViewState>.GameMessageHandle(this.OnViewState_Mess);
    }

    void _TurnTo2D_PingMian()
    {
        // Ignored during a camera transition or when already in plan view, so repeated messages do
        // no work.
        if (CameraCtr._changing || EnumList.mType == EnumList.ViewType.TwoD) return;

        EnumList.mType = EnumList.ViewType.TwoD;

        SetUIstate("2D");

        CameraCtr.Top(DrawHouseUnit.unique.Center(10f));

        CameraCtr.ViewableLayer(LyMgr.Mask_2D);

        CameraCtr.moveCamera = CameraCtr.MoveCamera.open;
        // Grid and size-line drawers are installed only if absent; the 3D and free views clear
        // them again.
        if (UFrame.DrawGridEvt == null)
            UFrame.DrawGridEvt = DrawHouseUnit.unique.DrawGrid;
        if (UFrame.DrawSizeLineEvt == null)
            UFrame.DrawSizeLineEvt = DrawHouseUnit.unique.DrawSizeLine;
        if (SystemEvt.mNull != null)
            SystemEvt.mNull();

        if(m_2dText) m_2dText.text = "平面";

        if (DelDowning != null)
            DelDowning();

        HouseMng.RoofVisible(true);
        HouseMng.SetRoomUIActive(true);
        HouseMng.SetRoofActive(false);

        if (DrawHouseUnit.draft2D) DrawHouseUnit.draft2D.gameObject.SetActive(true);
        if (DrawHouseUnit.house3D) DrawHouseUnit.house3D.gameObject.SetActive(false);

        DWMng.UI_Visible(true);

        // Both main-camera controllers stay off in the 2D views; 3D enables Camera3D and free view
        // enables CameraMY.
        Camera.main.GetComponent<Camera3D>().enabled = false;
        Camera.main.GetComponent<CameraMY>().enabled = false;

        JieGouRayline.ViewModeChange("2D");

        //结构模式界面显示隐藏控制
        JieGouAddHole.VisiCtr();

        if (DelegateFunc.ActiveMgr != null)
            DelegateFunc.ActiveMgr();
        MBaseEvent.Instane.mVisibleCtr(MEventType.EngineType.NONE, false);
    }

    void _TurnTo2D_DingMian()
    {
        // Unlike plan view, ceiling view shows house3D, hides the draft and room UI, and uses
        // draft2D and house3D without null checks.
        if (CameraCtr._changing || EnumList.mType == EnumList.ViewType.Top) return;

        EnumList.mType = EnumList.ViewType.Top;

        SetUIstate("2D");

        CameraCtr.Top(DrawHouseUnit.unique.Center(10f));

        CameraCtr.ViewableLayer(LyMgr.Mask_Top);

        CameraCtr.moveCamera = CameraCtr.MoveCamera.open;

        if (SystemEvt.mNull != null)
            SystemEvt.mNull();

        if (m_2dText) m_2dText.text = "顶面";

        if (DelDowning != null)
            DelDowning();

        DrawHouseUnit.SetActive(false);

        HouseMng.RoofVisible(false);

        HouseMng.SetRoomUIActive(false);
        HouseMng.SetRoofActive(true);

        DrawHouseUnit.draft2D.gameObject.SetActive(false);
        DrawHouseUnit.house3D.gameObject.SetActive(true);

        DWMng.UI_Visible(false);

        Camera.main.GetComponent<Camera3D>().enabled = false;
        Camera.main.GetComponent<CameraMY>().enabled = false;

        if (DelegateFunc.ActiveMgr != null)
            DelegateFunc.ActiveMgr();
    }

    void _TurnTo3D()
    {
        if (CameraCtr._changing || EnumList.mType == EnumList.ViewType.ThreeD) return;

        EnumList.mType = EnumList.ViewType.ThreeD;

        SetUIstate("3D");

        CameraCtr.ViewableLayer(LyMgr.Mask_3D);

        if (DrawHouseUnit.house3D) DrawHouseUnit.house3D.gameObject.SetActive(true);
        if (DrawHouseUnit.draft2D) DrawHouseUnit.draft2D.gameObject.SetActive(false);

        // Only 3D resets the camera to perspective; free view relies on FPPerspective instead.
        CameraCtr.SetOrthographic(false);

        Camera.main.GetComponent<Camera3D>().enabled = true;
        Camera.main.GetComponent<CameraMY>().enabled = false;

        DrawHouseUnit.SetActive(false);

        HouseMng.RoofVisible(true);

        HouseMng.SetRoomUIActive(false);
        HouseMng.SetRoofActive(false);

        // Clearing these stops grid and size-line drawing outside plan view.
        UFrame.DrawGridEvt = null;
        UFrame.DrawSizeLineEvt = null;

        DWMng.UI_Visible(false);

        CommInter.OnCloseWindow(PanelName.UIMenu, true);
    }

    void _TurnToFreeView()
    {
        if (CameraCtr._changing || EnumList.mType == EnumList.ViewType.Free) return;

        EnumList.mType = EnumList.ViewType.Free;

        SetUIstate("MY");

        CameraCtr.FPPerspective(DrawHouseUnit.unique.Center(1.5f));

        CameraCtr.ViewableLayer(LyMgr.Mask_My);

        CommInter.OnCloseWindow(PanelName.UIMenu, true);

        DrawHouseUnit.SetActive(false);

        HouseMng.RoofVisible(true);

        HouseMng.SetRoomUIActive(false);
        HouseMng.SetRoofActive(true);

        UFrame.DrawGridEvt = null;
        UFrame.DrawSizeLineEvt = null;

        Camera.main.GetComponent<CameraMY>().enabled = true;
        Camera.main.GetComponent<Camera3D>().enabled = false;

        DrawHouseUnit.house3D.gameObject.SetActive(true);
        DrawHouseUnit.draft2D.gameObject.SetActive(false);

        DWMng.UI_Visible(false);
    }

    void SetUIstate(string name)
    {
        m_textColor(name);
    }

    /// <summary>
    /// Panels close and the button is highlighted before the message is sent, even if the mode
    /// change is then ignored during a camera transition.
    /// </summary>
    void SetViewMode(Button button)
    {
        if (SystemEvt.mNull != null)
            SystemEvt.mNull();
        _UIrayctr = UIrayctr.close;
        CommonUtils.SmallPanelState("UIEditorWall", false);
        CommonUtils.SmallPanelState("UIRoomPanel", false);

        m_textColor(button.name);

        switch (button.name)
        {
            case "3D":
                Mess.OnViewState(EnumList.ViewType.ThreeD);
                break;

            case "MY":
                Mess.OnViewState(EnumList.ViewType.Free);
                break;

            case "2D":
                Text text = button.transform.Find("Text").GetComponent<Text>();

                pmTog = button;

                // The 2D button's label picks the mode; any other label sends no message.
                if (text.text == "平面")
                {
                    Mess.OnViewState(EnumList.ViewType.TwoD);
                    UI_PingMian();
                }
                else if (text.text == "顶面")
                {
                    Mess.OnViewState(EnumList.ViewType.Top);
                    UI_TopMian();
                }
                break;
        }
    }

    /// <summary>
    /// Shows the isOn marker only on the button whose name matches; every toolbar button needs an
    /// isOn child, or Find returns null here.
    /// </summary>
    void m_textColor(string m_name)
    {
        for (int i = 0; i < m_btn.Length; i++)
        {
            GameObject img = m_btn[i].transform.Find("isOn").gameObject;

            if (m_name == m_btn[i].name)
            {
                img.SetActive(true);
                CommonUtils.GetColor(true, CommonUtils.SetColorType.SetBlue_Black);
            }
            else
            {
                img.SetActive(false);
                CommonUtils.GetColor(false, CommonUtils.SetColorType.SetBlue_Black);
            }
        }
    }

    /// <summary>
    /// Maps each view type to its transition; any other value is ignored.
    /// </summary>
    void OnViewState_Mess(MessageDef.OnViewState arg)
    {
        EnumList.ViewType VIEWTYPE = arg.arg_viewTypee;

        switch (VIEWTYPE)
        {
            case EnumList.ViewType.TwoD:
                _TurnTo2D_PingMian();
                break;

            case EnumList.ViewType.Top:
                _TurnTo2D_DingMian();
                break;

            case EnumList.ViewType.ThreeD:
                _TurnTo3D();
                break;

            case EnumList.ViewType.Free:
                _TurnToFreeView();
                break;
        }
    }
}
