using UnityEngine;

public class UIComm_InputData : UIData {

    /// <summary> 发送过来的类型 </summary>
    public ConvexType m_type;

    /// <summary> 传递过来当前方块的定位 </summary>
    public Vector3 m_V3;

    public UIComm_InputData(ConvexType _type,Vector3 _v3) {
        m_type = _type;
        m_V3 = _v3;
    }
}
