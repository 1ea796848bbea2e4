/*
 * Edits a wall's length, height and depth. Init copies the values and wall type from UIWallData,
 * and Start builds a slider and input pair per attrObj entry, sets ranges and shows the values
 * through OnInit. Edits in either control go to OnData, which syncs both controls and dispatches
 * OnwallAttr. m_flag blocks dispatch while OnInit fills the controls.
 */
using UnityEngine;
using UnityEngine.UI;
using script;

/// <summary>
/// 修改墙属性
/// </summary>
public class UIWall : UIBase
{
    public Button closeBtn;
    public Toggle commonWallTogg;
    public Toggle bearingWallTogg;
    public Toggle lowWallTogg;

    /// <summary>
    /// Entry order matters: 0 is length, 1 is height and 2 is depth. Each entry needs "Slider" and
    /// "InputField" children.
    /// </summary>
    public GameObject[] attrObj;

    private int m_length;
    private int m_hegiht;
    private int m_depht;

    private Slider[] m_slider;
    private InputField[] m_input;
    private UIWallData mMyData;
    private EnumList.IsWall m_isWall;

    /// <summary>
    /// This stays false until the first OnInit finishes, so Init can tell whether Start has already
    /// built the controls.
    /// </summary>
    private bool m_flag;

    public override bool Init(UIData data)
    {
        mMyData = data as UIWallData;
        m_length = mMyData.length;
        m_hegiht = mMyData.hegiht;
        m_depht = mMyData.depht;
        m_isWall = mMyData.isWall;
        UIDepth.AddComp(attrObj[2]);
        // On a reopen with new data the controls already exist and are refreshed here; on first
        // open Start's OnInit does it.
        if (m_flag)
        {
            OnInit();
        }
        return true;
    }

    protected override void Start()
    {
        base.Start();
        closeBtn.onClick.AddListener(OnClose);
        commonWallTogg.onValueChanged.AddListener(OnCommWall);
        bearingWallTogg.onValueChanged.AddListener(OnBearingWall);
        lowWallTogg.onValueChanged.AddListener(OnLowWall);
        int m_num = attrObj.Length;
        m_slider = new Slider[m_num];
        m_input = new InputField[m_num];
        for (int i = 0; i < m_num; i++)
        {
            m_slider[i] = attrObj[i].transform.Find("Slider").GetComponent<Slider>();
            m_input[i] = attrObj[i].transform.Find("InputField").GetComponent<InputField>();

            if (i == 0)
            {
                // The ranges are 0–30000 for length, 100–2800 for height and 10–1000 for depth.
                m_slider[i].minValue = 0; m_slider[i].maxValue = 30000;
            }
            if (i == 1)
            {
                m_slider[i].minValue = 100; m_slider[i].maxValue = 2800;
            }
            if (i == 2)
            {
                m_slider[i].minValue = 10; m_slider[i].maxValue = 1000;
            }
            string m_name = attrObj[i].name;
            m_slider[i].onValueChanged.AddListener((float m_value) => { OnSlider(m_value, m_name); });
            m_input[i].onEndEdit.AddListener((string m_input) => { OnInput(m_input, m_name); });
        }
        OnInit();
    }

    /// <summary>
    /// m_flag is cleared first because setting each slider fires OnSlider, and OnData would
    /// otherwise dispatch. It is set again only after OnChangeType has applied the lock states.
    /// </summary>
    private void OnInit()
    {
        m_flag = false;
        int m_num = attrObj.Length;
        for (int i = 0; i < m_num; i++)
        {
            if (i == 0)
            {
                m_slider[i].value = m_length;
                m_input[i].text = m_length.ToString();
            }
            else if (i == 1)
            {
                m_slider[i].value = m_hegiht;
                m_input[i].text = m_hegiht.ToString();
            }
            else if (i == 2)
            {
                m_slider[i].value = m_depht;
                m_input[i].text = m_depht.ToString();
            }
        }
        OnChangeType();
        m_flag = true;
    }

    /// <summary>
    /// 参1： 下标
    /// 参2： 是否解锁
    /// </summary>
    private void IsLock(int m_index, bool m_lock = false)
    {
        m_slider[m_index].interactable = m_lock;
        m_input[m_index].interactable = m_lock;
        if (!m_lock && m_index == 1)
        {
            m_slider[m_index].value = mMyData.hegiht;
            m_input[m_index].text = mMyData.hegiht.ToString();
        }
    }

    /// <summary>
    /// Reads all three inputs, not only the edited one; unparsable text falls back to its slider.
    /// For example, "abc" in length with the slider at 1200 sends 1200.
    /// </summary>
    void OnInput(string arg0, string m_name)
    {
        int length, hegiht, depht;
        if (!int.TryParse(m_input[0].text, out length)) length = (int) m_slider[0].value;
        if (!int.TryParse(m_input[1].text, out hegiht)) hegiht = (int) m_slider[1].value;
        if (!int.TryParse(m_input[2].text, out depht)) depht = (int) m_slider[2].value;
        OnData(length, hegiht, depht, m_name);
    }

    /// <summary>
    /// Reads all three sliders so the message always carries the full set.
    /// </summary>
    void OnSlider(float arg0, string m_name)
    {
        OnData((int) m_slider[0].value, (int) m_slider[1].value, (int) m_slider[2].value, m_name);
    }

    /// <summary>
    /// Writes the values back to both controls so slider and text agree, then sends them as one
    /// OnwallAttr message.
    /// </summary>
    void OnData(int length, int hegiht, int depht, string m_name)
    {
        if (!m_flag) return; // showing the wall's values (OnInit) changes nothing
        m_slider[0].value = length;
        m_input[0].text = length.ToString();
        m_slider[1].value = hegiht;
        m_input[1].text = hegiht.ToString();
        m_slider[2].value = depht;
        m_input[2].text = depht.ToString();
        GameMessage<MessageDef.OnwallAttr>.Dispatch(new MessageDef.OnwallAttr()
        {
            arg_legth = length, arg_hegiht = hegiht, arg_depht = depht
        });
    }

    /// <summary>
    /// Each type toggle acts only when switched on.
    /// </summary>
    void OnLowWall(bool m_ison)
    {
        if (m_ison)
        {
            m_isWall = EnumList.IsWall.lowWall;
            OnChangeType();
        }
    }

    void OnBearingWall(bool m_ison)
    {
        if (m_ison)
        {
            m_isWall = EnumList.IsWall.bearingWall;
            OnChangeType();
        }
    }

    void OnCommWall(bool m_ison)
    {
        if (m_ison)
        {
            m_isWall = EnumList.IsWall.commWall;
            OnChangeType();
        }
    }

    void OnClose()
    {
        CommInter.OnCloseWindow(PanelName.UIWall);
    }

    /// <summary>
    /// Length is always locked, and height is editable only for a low wall. The matching toggle is
    /// switched on so the UI reflects m_isWall when the type came from data.
    /// </summary>
    void OnChangeType()
    {
        IsLock(0);
        if (m_isWall == EnumList.IsWall.commWall)
        {
            commonWallTogg.isOn = true;
            IsLock(1);
        }
        else if (m_isWall == EnumList.IsWall.bearingWall)
        {
            bearingWallTogg.isOn = true;
            IsLock(1);
        }
        else if (m_isWall == EnumList.IsWall.lowWall)
        {
            lowWallTogg.isOn = true;
            IsLock(1, true);
        }
    }
}
