/*
 * Floating edit panel whose two buttons run callbacks supplied in UICommEditorData. Init stores
 * the data and its EditorType, and Start looks up the buttons only for the tile type. OnOpenInit
 * then rebinds the buttons and moves the panel to the data's position, both on start and on every
 * enable.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UICommEditor : UIBase {
    /// <summary> 接收数据用的类 </summary>
    public UICommEditorData _mMyData;
    
    /// <summary> 按钮0 </summary>
    private Button btn0;

    /// <summary> 按钮1 </summary>
    private Button btn1;
    

    /// <summary> 当前指定的编辑面板 </summary>
    private EditorType m_type;


    public override bool Init(UIData data) {
        _mMyData = data as UICommEditorData;
        if (_mMyData == null) {
            Debug.LogError("缺少枚举值");
        } else {
            m_type = _mMyData.m_type;
        }

        return true;
    }

    protected override void Start() {
        base.Start();
        // For any other type both buttons stay null, so OnOpenInit does nothing.
        if(m_type == EditorType.tile) {
            btn0 = OnGetBtn("pingzhuan");//平砖
            btn1 = OnGetBtn("delBtn");
        }
        OnOpenInit();
    }

    private void OnOpenInit() {
        if (btn0 != null && btn1 != null ) {
            // Listeners are cleared first so that repeated enables do not stack duplicate
            // handlers.
            btn0.onClick.RemoveAllListeners();
            btn0.onClick.AddListener(delegate () {
                OnFun_one();
            });
            btn1.onClick.RemoveAllListeners();
            btn1.onClick.AddListener(delegate(){       
                OnFun_two();
            });

            Vector2 m_v2 = _mMyData.m_v2;
            transform.localPosition = new Vector3(m_v2.x, m_v2.y, 0);
        }
    }


    /// <summary>
    /// Unity calls OnEnable before Start, so the first call finds no buttons and returns. Later
    /// enables rebind the buttons and reposition the panel.
    /// </summary>
    protected override void OnEnable() {       
        OnOpenInit();
    }
    /// <summary>
    /// 方法0-瓷砖编辑中的平转方法
    /// </summary>
    private void OnFun_one() {
        UICommEditorData.OnFunc0Btn onFunc0 = _mMyData.OnFunc0;
        // If no callback was supplied, the button does nothing.
        if (onFunc0 != null) {
            onFunc0();
        }
    }
    /// <summary>
    /// 方法1-瓷砖编辑中的删除方法
    /// </summary>
    private void OnFun_two() {
        UICommEditorData.OnFunc1Btn onFunc1 = _mMyData.OnFunc1;
        if (onFunc1 != null) {
            onFunc1();
        }
    }

    /// <summary>
    /// 获取对应名称上的button组件
    /// </summary>
    /// <param name="m_name"></param>
    /// <returns></returns>
    private Button OnGetBtn(string m_name) {
        // Buttons are looked up under the m_bg child by name.
        Button m_btn = transform.Find("m_bg/" + m_name).GetComponent<Button>();
        return m_btn;
    }
}
