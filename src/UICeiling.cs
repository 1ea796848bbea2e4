/*
 * Ceiling tag panel whose toggles pick a ceiling item type and open the matching panel. InitState
 * selects the first or second toggle from the cutting flag, both at start and on every OnCutting
 * message. OnTagTogg messages pass a toggle straight to OnTogg. OnTogg turns the toggle's name
 * into a CommIngType, then opens either the free drawing window or the slider panel with a
 * category URL.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICeiling : UITagBase {
    protected override void Start() {
        base.Start();
        InitState(Message_Deal.IsCutting);

        GameMessage<MessageDef.OnCutting>.msgHandler += OnCutting_Mess;
        GameMessage<MessageDef.OnTagTogg>.msgHandler += OnTagTogg_Mess;
    }

    protected override void OnDestroy() {
        base.OnDestroy();
        GameMessage<MessageDef.OnCutting>.msgHandler -= OnCutting_Mess;
        GameMessage<MessageDef.OnTagTogg>.msgHandler -= OnTagTogg_Mess;
    }

    private void OnCutting_Mess(MessageDef.OnCutting arg) {
        InitState(arg.arg_ison);
    }

    private void InitState(bool m_falg) {
        m_qigeObj.SetActive(m_falg);
        // Rebuilds the grid layout at once, so showing or hiding m_qigeObj takes effect in the
        // same frame.
        LayoutRebuilder.ForceRebuildLayoutImmediate(m_grid.GetComponent<RectTransform>());

        m_togg[0].isOn = m_falg;
        m_togg[1].isOn = (!m_falg);

        if (m_falg) {
            OnTogg(m_togg[0]);
        } else {
            OnTogg(m_togg[1]);
        }
        
    }

    private void OnTagTogg_Mess(MessageDef.OnTagTogg arg) {
        OnTogg(arg.arg_togg);
    }


    /// <summary> 按钮被选中模式 </summary>
    private void OnTogg(Toggle togg1) {
        if (togg1.isOn) {
            string mName = togg1.name;
            int lastIndex = mName.Length;
            // This equals Substring(6): the first six characters are dropped, and the rest must be
            // an integer or int.Parse throws. A name such as Toggle3 gives comID 3 and type value
            // 103.
            string comName = mName.Substring(lastIndex - (lastIndex - 6));
            int comID = int.Parse(comName);
            string url = string.Empty;

            EnumList.m_commType = (CommIngType)(comID + 100);
            
            // This case leaves url empty, so after UIFreeDrawing opens, the slider panel is
            // closed. Any type not listed below also closes it, without opening anything.
            if (EnumList.m_commType == CommIngType.cell_qiegeCelling) {//切割吊顶时，会用到点击UI上的时候旋转模型
                CommInter.OnOpenWindow(PanelName.UIFreeDrawing);
            } else if(EnumList.m_commType == CommIngType.cell_celling) {
                url = script.common.IUrl.goods_by_cate + 30 + "&curpage=";
            } else if (EnumList.m_commType == CommIngType.cell_dingjiaoxian) {
                url = script.common.IUrl.goods_by_cate + 245 + "&curpage=";
            } else if (EnumList.m_commType == CommIngType.cell_tuliao) {
                url = script.common.IUrl.goods_by_cate + 22 + "&curpage=";
            } else if(EnumList.m_commType == CommIngType.cell_youqi) {
                url = script.common.IUrl.goods_by_cate + 22 + "&curpage=";
            } else if (EnumList.m_commType == CommIngType.cell_dingshi) {
                url = script.common.IUrl.goods_by_cate + 8 + "&curpage=";
            }else if (EnumList.m_commType == CommIngType.cell_koubian) {
                url = script.common.IUrl.goods_by_cate + 247 + "&curpage=";
            }else if (EnumList.m_commType == CommIngType.cell_dianqi) {
                url = script.common.IUrl.goods_by_cate + 248 + "&curpage=";
            }else if (EnumList.m_commType == CommIngType.cell_DecoratingLine) {
                url = script.common.IUrl.goods_by_cate + 249 + "&curpage=";
            }
            // When a URL was chosen, the free drawing window closes and the slider panel opens
            // with the type and URL, starting from 1 and 1.
            if (url != string.Empty) {
                CommInter.OnCloseWindow(PanelName.UIFreeDrawing, true);
                CommInter.OnOpenWindow(PanelName.UISliderPanel, new UISliderPanelData(EnumList.m_commType, url, 1, 1));
            } else {
                CommInter.OnCloseWindow(PanelName.UISliderPanel, false);
            }

        }
        // This styling also runs for toggles that were switched off. The bg child shows only while
        // the toggle is on, and the label is white when on and dark grey when off.
        togg1.transform.Find("bg").gameObject.SetActive(togg1.isOn);
        if (togg1.isOn) {
            togg1.transform.Find("Label").GetComponent<Text>().color = Color.white;
        }
        else
        {
            togg1.transform.Find("Label").GetComponent<Text>().color = new Color32(39, 39, 40, 255);
        }
    }

    public override void OnClose() {
        Ceiling.UnInitialize();
        CommInter.OnCloseWindow(PanelName.UISliderPanel, true);
    }
}
