/*
 * Implements a hard-decoration tab panel built on UITagBase's toggles, grid and cutting object.
 * The cutting flag comes from Message_Deal.IsCutting at start and from OnCutting messages later.
 * It shows or hides the cutting entries and selects toggle 0 or 1. A switched-on toggle's name
 * suffix plus 50 becomes a CommIngType. That type either opens its own window or builds a
 * goods-by-category URL and opens the slider panel. Closing resets shared edit state and closes
 * every related window.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIHardFitting : UITagBase {
    private GameObject m_shuomodaObj;
    public CommIngType commType;

    protected override void Start() {
        base.Start();
        // Toggle 8 is the entry shown or hidden together with cutting.
        m_shuomodaObj = m_togg[8].gameObject;
        InitState(Message_Deal.IsCutting);

        // Handlers sit on static message channels, so OnDestroy removes them.
        GameMessage<MessageDef.OnCutting>.msgHandler += OnCutting_Mess;
        GameMessage<MessageDef.OnTagTogg>.msgHandler += OnTagTogg_Mess;
    }

    protected override void OnDestroy() {
        base.OnDestroy();

        //去除监听
        GameMessage<MessageDef.OnCutting>.msgHandler -= OnCutting_Mess;
        GameMessage<MessageDef.OnTagTogg>.msgHandler -= OnTagTogg_Mess;
    }

    private void OnCutting_Mess(MessageDef.OnCutting arg) {
        InitState(arg.arg_ison);
    }

    private void InitState(bool m_falg) {
        m_shuomodaObj.SetActive(m_falg);
        m_qigeObj.SetActive(m_falg);
        // Forces the grid to reflow at once after entries are shown or hidden.
        LayoutRebuilder.ForceRebuildLayoutImmediate(m_grid.GetComponent<RectTransform>());
        // Exactly one of the first two toggles ends up on, and OnTogg is called directly for it.
        m_togg[0].isOn = m_falg;
        m_togg[1].isOn = !m_falg;
        if (m_falg) {
            OnTogg(m_togg[0]);
        } else {
            OnTogg(m_togg[1]);
        }
    }

    private void OnTagTogg_Mess(MessageDef.OnTagTogg arg) {
        OnTogg(arg.arg_togg);
    }

    private void OnTogg(Toggle toggle) {
        CommonUtils.SetTagTogg(toggle);
        if (toggle.isOn) {
            string temp = toggle.name;
            int length = temp.Length;
            // length - (length - 6) is always 6, so this drops the first six characters; "Toggle3"
            // gives "3", then 53. The remainder must be an integer or int.Parse throws.
            string tempTogg = temp.Substring(length - (length - 6));
            tempTogg = (int.Parse(tempTogg) + 50).ToString();

            EnumList.m_commType = (CommIngType)int.Parse(tempTogg);
            commType = EnumList.m_commType;
            string url = string.Empty;
            // Cutting and programme open their own windows and leave url empty; each material type
            // sets a category number.
            switch (EnumList.m_commType) {
                case CommIngType.yz_qiege:
                    CommInter.OnOpenWindow(PanelName.UIFreeDrawing, null, true);
                    break;
                case CommIngType.yz_programme://方案
                    CommInter.OnOpenWindow(PanelName.UIProgramme, null, true);
                    break;
                case CommIngType.yz_ceramicTile://瓷砖
                    // Each URL is the goods_by_cate base, a category number and an empty curpage=
                    // field at the end.
                    url = script.common.IUrl.goods_by_cate + 15 + "&curpage=";
                    break;
                case CommIngType.yz_Carpet://地板
                    url = script.common.IUrl.goods_by_cate + 14 + "&curpage=";
                    break;
                case CommIngType.yz_Floor://石膏板
                    url = script.common.IUrl.goods_by_cate + 27 + "&curpage=";
                    break;
                case CommIngType.yz_wallpaper://壁纸
                    url = script.common.IUrl.goods_by_cate + 13 + "&curpage=";
                    break;
                case CommIngType.yz_WallCloth://墙布
                    url = script.common.IUrl.goods_by_cate + 20 + "&curpage=";
                    break;
                case CommIngType.yz_KickingLine://踢脚线
                    url = script.common.IUrl.goods_by_cate + 23 + "&curpage=";
                    break;
                case CommIngType.yz_grindingKnife:
                    url = script.common.IUrl.goods_by_cate + 225 + "&curpage=";
                    break;
                case CommIngType.yz_DecoratingLine://装饰线
                    url = script.common.IUrl.goods_by_cate + 249 + "&curpage=";
                    break;
                case CommIngType.yz_Bodaxian://波导线
                    url = script.common.IUrl.goods_by_cate + 161 + "&curpage=";
                    break;
            }
            // A material type closes the cutting and programme windows and opens the slider panel
            // with the URL; otherwise the slider panel is closed.
            if (url != string.Empty) {
                CommInter.OnCloseWindow(PanelName.UIFreeDrawing, true);
                CommInter.OnCloseWindow(PanelName.UIProgramme, true);
                CommInter.OnOpenWindow(PanelName.UISliderPanel, new UISliderPanelData(EnumList.m_commType, url, 1, 1), true);
            } else {
                CommInter.OnCloseWindow(PanelName.UISliderPanel, false);
            }
        }
    }

    public override void OnClose() {
        // Runs the mNull callback, resets pay project and tool id, leaves region editing and tile
        // mode, and exits the YingZhuang tag state before closing windows.
        if (script.common.SystemEvt.mNull != null) {
            script.common.SystemEvt.mNull.Invoke();
        }
        EnumList.payProject = EnumList.PayProjec.NONE;
        ToolController.ID = 1;
        if (EditRegion.curEditRg != null) {
            EditRegion.curEditRg.OnDownEditeBtn();
        }
        Tile.EndTileMode();
        Message_Deal.IsTagType(false, MainState.YingZhuang);
        CommInter.OnCloseWindow(PanelName.UIHardFitting, true);
        CommInter.OnCloseWindow(PanelName.UISliderPanel, true);
        CommInter.OnCloseWindow(PanelName.UIFreeDrawing, true);
        CommInter.OnCloseWindow(PanelName.UIProgramme, true);
        CommInter.OnCloseWindow(PanelName.UIRegionalSetting, true);
        EnumList.payProject = EnumList.PayProjec.NONE;
    }
}
