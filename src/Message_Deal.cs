/*
 * Wires the UI's mode, panel and selection messages to handlers and provides static helpers for
 * tips, product cards, searching and house drawing. Constructing an instance subscribes its
 * handlers to several GameMessage channels, SystemEvt.mNull and Alchemy.UFrame.SelectModelEvt;
 * each construction adds them again. A mode change runs from the static IsTagType, which
 * dispatches a message that OnIsTagType receives. That handler shows or hides panels, sets
 * EnumList.m_mainState and the window state, and runs the exit cleanup for the mode being left.
 * The public static flags are shared state that other code reads and that these handlers write.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using script.common;

/// <summary>
/// 消息处理
/// </summary>
public class Message_Deal
{
    //房屋布局

    public static WaitForSeconds IEwaitForSeconds = new WaitForSeconds(1f);
    /// <summary>
    /// One shared instance is yielded by LoadTexture here and by CommInter.LoadImg, so waiting a
    /// frame allocates nothing new.
    /// </summary>
    public static WaitForEndOfFrame IEwaitForEndOfFrame = new WaitForEndOfFrame();

    public static bool ShowRoomName = true;
    public static bool ShowArea = true;
    public static bool ShowTopFurniture = false;
    public static bool ShowBottomFurniture = true;
    /// <summary>
    /// Written only by OnCutting_Mess, from the OnCutting message.
    /// </summary>
    public static bool IsCutting = false;
    public static bool IsCloseDetails = false;
    public static bool m_Iswall = false;
    public static int floorMaxID = 1;
    public static int floorMinID = 0;

    /// <summary>
    /// Mirrors the last value raised by SelectModelEvt.
    /// </summary>
    public static bool m_selectModel = false;

    public Message_Deal()
    {
        // Subscriptions use +=, so a second Message_Deal would make every message run its handler
        // twice.
        GameMessage<MessageDef.OnTaimainData>.msgHandler += BoardBlockGen.OnDangShuiSelected;

        GameMessage<MessageDef.IsTagType>.msgHandler += OnIsTagType;
        SystemEvt.mNull += OnNull;
        GameMessage<MessageDef.OnCutting>.msgHandler += OnCutting_Mess;
        

        Alchemy.UFrame.SelectModelEvt += OnSelectModel;
    }

    private void OnSelectModel(bool m_ison)
    {
        m_selectModel = m_ison;
    }

    /// <summary>
    /// Entering a mode shows that mode's panels and calls WindowState(false). Leaving hides them,
    /// falls back to General, and applies General's panel layout. Example: leaving Ceiling shows
    /// FloorTile and UITitle again. The General pass then shows GongJu, xuanran_Btn and UnitNavBtn.
    /// Finally OnExitCelling closes the ceiling windows.
    /// </summary>
    private void OnIsTagType(MessageDef.IsTagType arg)
    {
        MainState m_type = arg.m_State;
        bool m_flag = arg.arg_flag;

        ViewModelPanelShow(m_type, m_flag);

        if (m_flag)
        {
            EnumList.m_mainState = m_type;
            Singleton<UIManager>.Instance.WindowState(false);
        }
        else
        {
            EnumList.m_mainState = MainState.General;
            Singleton<UIManager>.Instance.WindowState(true);

            ViewModelPanelShow(EnumList.m_mainState, false);

            if (m_type == MainState.Ceiling)
            {
                OnExitCelling();
            }
            else if (m_type == MainState.YingZhuang)
            {
                OnExitYingZhuang();
            }
        }
    }


    /// <summary>
    /// Wall's four panels follow the flag. For any other mode, GongJu, xuanran_Btn and UnitNavBtn
    /// take the opposite of the flag. Ceiling and YingZhuang also set FloorTile and UITitle to the
    /// opposite of the flag.
    /// </summary>
    private void ViewModelPanelShow(MainState m_type, bool m_flag)
    {
        if (m_type == MainState.Ceiling || m_type == MainState.YingZhuang)
        {
            CommonUtils.SmallPanelState("UIComm/FloorTile", !m_flag);
            CommonUtils.SmallPanelState("UITitle", !m_flag);
        }

        if (m_type == MainState.Wall)
        {
            CommonUtils.SmallPanelState("UITitle", m_flag);

            CommonUtils.SmallPanelState("UIComm/GongJu", m_flag);

            CommonUtils.SmallPanelState("UIComm/xuanran/xuanran_Btn", m_flag);

            CommonUtils.SmallPanelState("UIComm/UnitNav/UnitNavBtn", m_flag);
        }
        else
        {
            CommonUtils.SmallPanelState("UIComm/GongJu", !m_flag);

            CommonUtils.SmallPanelState("UIComm/xuanran/xuanran_Btn", !m_flag);

            CommonUtils.SmallPanelState("UIComm/UnitNav/UnitNavBtn", !m_flag);
        }
    }

    private void OnExitYingZhuang()
    {
        CommInter.OnCloseWindow(PanelName.Comm_Tips, false);
    }


    private void OnNull()
    {
        // The first two closes pass false as the second argument, while the rest use the default
        // true.
        CommInter.OnCloseWindow(PanelName.Comm_Tips, false);
        CommInter.OnCloseWindow(PanelName.UICommEditor, false);
        CommInter.OnCloseWindow(PanelName.UIDel);
        CommInter.OnCloseWindow(PanelName.UIAttrParts);
        CommInter.OnCloseWindow(PanelName.UIRoomPanel);
    }



    /// <summary>
    /// When no state is given, General is dispatched.
    /// </summary>
    public static void IsTagType(bool m_ison, MainState m_state = MainState.General)
    {
        GameMessage<MessageDef.IsTagType>.Dispatch(new MessageDef.IsTagType()
        {
            arg_flag = m_ison,
            m_State = m_state
        });
    }

    /// <summary>
    /// The tip is created inactive at y = -44, and nothing here activates it. Its width depends on
    /// the character count: 2 gives 60, 3 gives 70, and 10 gives 104. Any other length keeps the
    /// prefab's size.
    /// </summary>
    public static void UISmallTips(string m_str, Transform m_parent)
    {
        GameObject go = Singleton<UIManager>.Instance.AddPrefabs(m_parent, "TipsPnl", Vector3.zero);
        go.name = "Pnl";
        go.SetActive(false);
        TipsPnl m_btn = go.GetComponent<TipsPnl>();
        go.transform.localPosition = new Vector3(0, -44, 0);
        if (m_btn)
        {
            m_btn.m_text.text = m_str;

            int m_size = m_str.Length;
            if (m_size == 2)
            {
                m_btn.m_rectTrans.sizeDelta = new Vector2(60, 37);
            }
            else if (m_size == 3)
            {
                m_btn.m_rectTrans.sizeDelta = new Vector2(70, 37);
            }
            else if (m_size == 10)
            {
                m_btn.m_rectTrans.sizeDelta = new Vector2(104, 37);
            }
        }
    }

    /// <summary>
    /// Fills a product card from the TipsData fields, starts loading its picture without waiting,
    /// and makes the buy button only log an error.
    /// </summary>
    public static void UITips(EnumList.TipsData m_data, Transform m_parent)
    {
        GameObject go = Singleton<UIManager>.Instance.AddPrefabs(m_parent, "infoPanel", Vector3.zero);
        go.name = "Pnl";
        go.SetActive(false);
        InfoPanel m_btn = go.GetComponent<InfoPanel>();
        go.transform.localPosition = new Vector3(0, 20, 0);

        m_btn.m_nameText.text = m_data.m_name;
        m_btn.m_priceText.text = m_data.m_price;
        m_btn.m_sizeText.text = "尺寸: " + m_data.m_size;
        m_btn.m_businessText.text = "商家: " + m_data.m_business;

        SystemEvt.StartCoroutineAction(LoadTexture(m_btn.m_RawImg, m_data.m_img));
        m_btn.m_buyBtn.onClick.AddListener(() => {
            Debug.LogError("暂无此功能");
            return;
        });


    }

    /// <summary>
    /// Steps MatData.GetTextur's enumerator by hand, one step per frame. The enumerator's final
    /// Current becomes the image. If that value is not a Texture2D, the image is set to null.
    /// </summary>
    static IEnumerator LoadTexture(RawImage m_img, string m_ImgUrl)
    {
        var www = MatData.GetTextur(m_ImgUrl);
        while (www.MoveNext())
        {
            yield return IEwaitForEndOfFrame;
        }
        Texture2D tex = www.Current as Texture2D;
        m_img.texture = tex;

    }

    /// <summary>
    /// Any state other than ground or wall yields an empty string.
    /// </summary>
    public static string OnTipsText(EnumList.PointState m_state)
    {
        string m_text = string.Empty;

        if (m_state == EnumList.PointState.IsGround)
        {
            m_text = "点击地面工具";
        }
        else if (m_state == EnumList.PointState.IsWall)
        {
            m_text = "点击墙面工具";
        }
        return m_text;
    }


    /// <summary>
    /// Switches to the 2D view unless the house type is Unit. The grid and size-line events are
    /// assigned only when unset, so repeated calls keep an existing handler.
    /// </summary>
    public static void OnDrawHouseHold()
    {
        if (EnumList.mType != EnumList.ViewType.TwoD)
        {
            Mess.OnViewState(EnumList.ViewType.TwoD);
        }
        CommonUtils.SmallPanelState("m_import", true);
        DrawHouseUnit.SetActive(true);

        if (Alchemy.UFrame.DrawGridEvt == null)
        {
            Alchemy.UFrame.DrawGridEvt = DrawHouseUnit.unique.DrawGrid;
        }

        if (Alchemy.UFrame.DrawSizeLineEvt == null)
        {
            Alchemy.UFrame.DrawSizeLineEvt = DrawHouseUnit.unique.DrawSizeLine;
        }
    }

    public static void OnTips(GameObject go, Vector3 m_v3, string m_str)
    {
        // Plain assignment replaces any enter or exit handler already on this object.
        UIEventTriggerListener.Get(go).onEnter = (_go) =>
        {
            OnTipObj(_go, m_v3, true, m_str);
        };
        UIEventTriggerListener.Get(go).onExit = (_go) =>
        {
            OnTipObj(_go, m_v3, false);
        };
    }

    /// <summary>
    /// On the first enter the object has no child, so a TipsObj child is created holding the text.
    /// Later enters and exits toggle child 0. If the first event is an exit, the created tip has
    /// empty text. If the object already had a child, that child is toggled instead.
    /// </summary>
    public static void OnTipObj(GameObject go, Vector3 m_v3, bool m_ison, string m_str = "")
    {
        if (go.transform.childCount == 0)
        {
            GameObject obj = Singleton<UIManager>.Instance.AddPrefabs(go.transform, "TipsObj", Vector3.zero);
            obj.transform.localPosition = m_v3;
            Text m_text = obj.transform.Find("Text").GetComponent<Text>();
            m_text.text = m_str;
        }
        else
        {
            go.transform.GetChild(0).gameObject.SetActive(m_ison);
        }
    }




    /// <summary>
    /// 搜索
    /// </summary>
    public static void OnSearch(string m_str, GameObject m_obj)
    {

        // Only null is filtered out, so an empty string still starts a search.
        if (m_str != null)
        {

            SystemEvt.StartCoroutineAction(FunctionInterFace.RefreshSpeciesList(m_str, m_obj, EnumList.OnGoodsClass.getSearch, string.Empty));
        }
    }


    /// <summary>
    /// 退出顶面
    /// </summary>
    public void OnExitCelling()
    {
        // Runs when Ceiling mode is left through OnIsTagType.
        MouseController.MouseCtr();
        CommInter.OnCloseWindow(PanelName.UICeiling);
        CommInter.OnCloseWindow(PanelName.UISliderPanel);
        CommInter.OnCloseWindow(PanelName.UIFreeDrawing);
    }

    private void OnCutting_Mess(MessageDef.OnCutting arg)
    {
        IsCutting = arg.arg_ison;
    }
}
