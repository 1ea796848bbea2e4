/*
 * Small labelled input placed beside a drawn point, used to enter a raise, protrusion or drop
 * value. OnInit stores the type and target object, labels the text by ConvexType and offsets the
 * box from the point by its own size. When editing ends, a non-empty string is dispatched as
 * IsConvexValue together with the type and object.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIComm_Input : MonoBehaviour {
    /// <summary> 接受创建的类型 </summary>
    private ConvexType m_type;
    /// <summary> 文本 </summary>
    public Text m_text;
    /// <summary> 输入框 </summary>
    public InputField m_inputFiled;

    private Transform m_trans;//获取当前组件
    private GameObject m_obj_key;//获取赋值的obj,用来赋值回原来创建的模型

    private void Start() {
        m_inputFiled.onEndEdit.AddListener(OnInputFiled);
    }

    public void OnInit(ConvexType _type, GameObject _obj, EnumList.IsDrawingPoint _isDrawingPoint,Vector3 m_v3) {
        m_trans = gameObject.transform;
        m_obj_key = _obj;
        m_type = _type;
        // Both references are looked up again under the children named Text and InputField,
        // replacing any set in the inspector.
        m_text = m_trans.Find("Text").gameObject.GetComponent<Text>();        
        m_inputFiled = m_trans.Find("InputField").gameObject.GetComponent<InputField>();
        // Any other type keeps the previous label.
        if (m_type == ConvexType.IsGround) {
            m_text.text = "抬高";
        } else if (m_type == ConvexType.IsWall) {
            m_text.text = "凸出";
        } else if (m_type == ConvexType.IsCeiling) {
            m_text.text = "下吊";
        }
        Vector2 pos = gameObject.GetComponent<RectTransform>().sizeDelta;
        // Each anchor shifts the box by half its size away from the point. With a sizeDelta of 200
        // by 60 and TopLeft at (0,0), the box lands at (100,-30).
        if (_isDrawingPoint == EnumList.IsDrawingPoint.TopLeft) {
            gameObject.transform.localPosition = new Vector3(m_v3.x + pos.x / 2, m_v3.y - pos.y / 2, 0); //在左上方
        } else if (_isDrawingPoint == EnumList.IsDrawingPoint.Top) {
            gameObject.transform.localPosition = new Vector3(m_v3.x, m_v3.y - pos.y / 2, 0); //在上方
        } else if (_isDrawingPoint == EnumList.IsDrawingPoint.TopRight) {
            gameObject.transform.localPosition = new Vector3(m_v3.x - pos.x / 2, m_v3.y - pos.y / 2, 0);//在右上方
        } else if (_isDrawingPoint == EnumList.IsDrawingPoint.Left) {
            gameObject.transform.localPosition = new Vector3(m_v3.x + pos.x / 2, m_v3.y, 0); //在左方
        } else if (_isDrawingPoint == EnumList.IsDrawingPoint.Center) {
            gameObject.transform.localPosition = new Vector3(m_v3.x, m_v3.y, 0);//在中心
        } else if (_isDrawingPoint == EnumList.IsDrawingPoint.Right) {
            gameObject.transform.localPosition = new Vector3(m_v3.x - pos.x / 2, m_v3.y, 0);//在右方
        } else if (_isDrawingPoint == EnumList.IsDrawingPoint.BottomLeft) {
            gameObject.transform.localPosition = new Vector3(m_v3.x + pos.x / 2, m_v3.y + pos.y / 2, 0);//在左下方
        } else if (_isDrawingPoint == EnumList.IsDrawingPoint.Bottom) {
            gameObject.transform.localPosition = new Vector3(m_v3.x, m_v3.y + pos.y/2, 0);//在下方
        } else if (_isDrawingPoint == EnumList.IsDrawingPoint.BottomRight) {
            gameObject.transform.localPosition = new Vector3(m_v3.x - pos.x / 2, m_v3.y + pos.y / 2, 0);//在右下方
        }
            
    }

    private void OnInputFiled(string _str) {
        // An empty entry sends nothing.
        if (_str != string.Empty) {
            // The value is sent unparsed as the raw string, with the object given to OnInit.
            GameMessage<MessageDef.IsConvexValue>.Dispatch(new MessageDef.IsConvexValue() { arg_type = m_type, arg_value = _str, arg_obj = m_obj_key });
        }
    }
}
