using UnityEngine;
using UnityEngine.Events;

public class UICommEditorData : UIData {

    //定义button方法
    public delegate void OnFunc0Btn();

    public delegate void OnFunc1Btn();

    public OnFunc0Btn OnFunc0 { get; private set; }

    public OnFunc1Btn OnFunc1 { get; private set; }

    /// <summary> 哪种面板的编辑 </summary>
    public EditorType m_type;

    /// <summary> 位置信息 </summary>
    public Vector2 m_v2;

    /// <summary> 编辑面板设备 </summary>
    /// <param name="_type">那种编辑面板，就瓷砖和窗帘</param>
    /// <param name="_v2">相交点坐标</param>
    /// <param name="_Func0">按钮0方法</param>
    /// <param name="_Func1">按钮1方法</param>
    public UICommEditorData(EditorType _type,  Vector2 _v2, OnFunc0Btn _Func0 = null,OnFunc1Btn _Func1 = null) {
        OnFunc0 = _Func0;
        OnFunc1 = _Func1;
        m_type = _type;
        m_v2 = _v2;
    }

}
