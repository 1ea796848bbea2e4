/*
 * Main toolbar panel. Start wires its buttons and subscribes to ruler, navigation and view-state
 * messages, and OnDestroy unsubscribes from them. The messages move the cruise button, toggle the
 * linmotu panel and hide the product tool in 2D or top views. They also show the import entry only
 * in 2D and resize the tool bar to fit it.
 */
using UnityEngine.UI;
using UnityEngine;

public class UIComm : UIBase {
    public RectTransform m_toolRectTrans;//控制上方前视角外侧比例尺和图库的变化
    public GameObject m_importObj;//伸缩菜单里面的导入元素，方便隐藏
    public GameObject linmotuObj;//灵墨图自绘和收藏的UI
    public GameObject m_xunaRanBtn;//巡航按钮
    public GameObject m_productTool;//产品伸缩栏面板
    /// <summary>
    /// Recorded in Start so that OnUnitNavIson can move the cruise button up and down while keeping
    /// its original x.
    /// </summary>
    private float m_poX;//初始化真特X坐标
    private bool m_Flag;//这个标签是真假的标记，用来在切换面板的时候控制灵墨图之类面板显示的问题

    public override bool Init(UIData data) {
        return true;
    }
    protected override void Start() {
        base.Start();
        linmotuObj.gameObject.SetActive(false);
        transform.Find("FloorTile").GetComponent<Button>().onClick.AddListener(() => FloorTileMng.Initialize(true));
        GameMessage<MessageDef.OnRulerScale>.msgHandler += OnPanelchange;
        GameMessage<MessageDef.UnitNavIson>.msgHandler += OnUnitNavIson;
        GameMessage<MessageDef.OnViewState>.msgHandler += OnPatternchange;
        m_poX = m_xunaRanBtn.gameObject.transform.localPosition.x;
        transform.Find("yiguiBtn").GetComponent<Button>().onClick.AddListener(() => UIYiGUI.OnOpen(Define.DefaultType.YiGui));
        transform.Find("chuguiBtn").GetComponent<Button>().onClick.AddListener(() => UIYiGUI.OnOpen(Define.DefaultType.ChuGui));
        transform.Find("GongJu/tool/Ceiling").GetComponent<Button>().onClick.AddListener(Ceiling.Initialize);
    }

    private void OnUnitNavIson(MessageDef.UnitNavIson arg) {
        if (arg.arg_ison) {
            // While navigation is shown the button drops to y -255; otherwise it returns to -25.
            m_xunaRanBtn.gameObject.transform.localPosition = new Vector3(m_poX, -255, 0);
        } else {
            m_xunaRanBtn.gameObject.transform.localPosition = new Vector3(m_poX, -25, 0);
        }
    }

    protected override void OnDestroy() {
        base.OnDestroy();
        GameMessage<MessageDef.OnRulerScale>.msgHandler -= OnPanelchange;      
        GameMessage<MessageDef.UnitNavIson>.msgHandler -= OnUnitNavIson;
        GameMessage<MessageDef.OnViewState>.msgHandler -= OnPatternchange;
    }

    /// <summary> 被设计面板切换的时候会控制上方比例尺图库UI的开启 </summary>
    private void OnPanelchange(MessageDef.OnRulerScale arg) {
        m_Flag = arg.m_ison;
        OnShowLmt();
    }

    /// <summary> 这里有点杂，是OnPanelchange里面的代码，判断是不是灵墨图是:条件全部成立（1.ison为true 2.界面被开启了 3.在灵墨图设计界面）控制灵墨图UI的开启 </summary>
    private void OnShowLmt() {
        // A false flag hides linmotu, but the next check still shows it in 2D linmoTu mode, so
        // that mode wins. A true flag outside that mode changes nothing.
        if (m_Flag == false) {
           linmotuObj.SetActive(false);
        }
        if(EnumList.mType == EnumList.ViewType.TwoD && EnumList.mPanelType == EnumList.PanelType.linmoTu) {
           linmotuObj.SetActive(true);
        }
    }

    /// <summary> 改变自由绘图面板的进入状态(2D,3D,前视角)控制导入和导出按钮,自由绘图三者切换时会影响导入和导出按钮的显示UI </summary>
    private void OnPatternchange(MessageDef.OnViewState arg) {
        // Both 2D and top views hide the product tool. UIEditorWall closes only when the global
        // EnumList.mType is Top; the incoming view type does not decide this.
        if (arg.arg_viewTypee == EnumList.ViewType.TwoD || (arg.arg_viewTypee == EnumList.ViewType.Top)) {
            m_productTool.gameObject.SetActive(false);
            if (EnumList.mType == EnumList.ViewType.Top) {
                CommInter.OnCloseWindow(PanelName.UIEditorWall, true);
            }
        } else {
            // Any other view hides linmotu and closes UIDel.
            linmotuObj.gameObject.SetActive(false);
            CommInter.OnCloseWindow(PanelName.UIDel, true);
        }
        if (arg.arg_viewTypee == EnumList.ViewType.TwoD) {
            OnImport(true);
        } else {
            OnImport(false);
        }
    }

    /// <summary> 添加显隐后重新构建伸缩菜单栏两个面板应该占的宽度 </summary>
    public void OnImport(bool bl) {
        m_importObj.SetActive(bl);
        // With import visible the tool rect widens from 125 to 246, and the height stays 50.
        if (bl) { //将自由绘图的大小加上导入的大小
            m_toolRectTrans.sizeDelta = new Vector2(246,50);//自由绘图再放大一点
        } else {
            m_toolRectTrans.sizeDelta = new Vector2(125,50);
        }
    }
}
