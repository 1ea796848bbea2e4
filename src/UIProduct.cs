/*
 * Drives an editing panel for the selected model. Five rows each pair a slider with an input field
 * for width, depth, height, rotation angle and offground, and every change is broadcast as an
 * OnYZAttribute message. Init captures the starting values and allowed ranges, Start wires the
 * controls and message handlers, and OnSetAttributeInit then fits the slider bounds and fills the
 * rows. Pointer down and up on a slider send OnYZAttributeDrag, whose handler sets is_Drag and
 * m_id, so slider listeners react only while a drag is in progress. A toggle switches on
 * proportional sizing, and hovering the details button opens a UIProperty popup.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using LitJson;
using DG.Tweening;

public class UIProduct : UIBase
{
    #region UI页面节点元素
    public Button m_changeBtn;
    public Button closeBtn;
    public Button m_restoreBtn;
    public Button m_XiangqingBtn;
    public Toggle m_togg;
    /// <summary>
    /// Rows are read in order as width, depth, height, angle and offground. Each row needs children
    /// named Slider and InputField, and at least five rows are needed because later code indexes 0
    /// to 4.
    /// </summary>
    public GameObject[] mObj;
    private InputField[] mInput;
    private Slider[] mSlider;
    /// <summary>
    /// Only UIType.slider (0) is used, as the base offset when indexing the slider rows.
    /// </summary>
    private enum UIType
    {
        slider = 0, inputfield = 1, toggle = 2, button = 3
    }
    #endregion

    #region 物体数值
    private bool is_Drag;
    private float width;
    private float depth;
    private float hight;
    private float angle;
    private float offground;
    private JsonData jsonData;
    #endregion
    private GameObject SelectObj;

    //滑动条改变
    private static Slider jiaodu;
    private static Slider lidi;
    /// <summary>
    /// OPEN links width, depth and height, so dragging one moves the other two in proportion. CLOSE
    /// lets each slider change on its own. ToggleManager sets the mode from the toggle.
    /// </summary>
    private enum SampleScale
    {
        OPEN = 0, CLOSE
    }private SampleScale sType = SampleScale.CLOSE;

    /// <summary>
    /// Set in Start. InitData fills the controls only when this is true, because the slider and
    /// input arrays are built in Start.
    /// </summary>
    private bool m_flag = false;
    public MessageDef.OnYZAttribute horData;

    private UIProductData _mMyData;
    /// <summary>
    /// Starting width, height and depth in x, y, z order. OnRestore therefore reads depth from z
    /// and height from y.
    /// </summary>
    private Vector3 m_size;
    /// <summary>
    /// Index of the slider being dragged, taken from OnYZAttributeDrag; -1 means no drag.
    /// </summary>
    private int m_id=-1;
    /// <summary>
    /// Allowed (min, max) range for each dimension, rounded inward in Init.
    /// </summary>
    private Vector2 m_widthV2;
    private Vector2 m_depthV2;
    private Vector2 m_hegihtV2;
    private Vector2 m_offGroundV2;
    /// <summary>
    /// The span (max minus min) of each range. It turns a position in one range into the matching
    /// position in another.
    /// </summary>
    private float m_widthValue = 0;
    private float m_depthValue = 0;
    private float m_hegihtValue = 0;
    /// <summary>
    /// m_angel, m_offground and m_onLock keep the starting values for OnRestore. The lock disables
    /// all five rows.
    /// </summary>
    private float m_angel;
    private float m_offground;
    private bool m_onLock;
    private script.common.CurrentGoodInfo m_info;
    /// <summary>
    /// Ranges are rounded inward, min up and max down, so the bounds are whole numbers inside the
    /// given range: a width range of (10.4, 99.7) becomes (11, 99). data must be a UIProductData
    /// with a non-null horData, because its fields are read directly. The spans are computed after
    /// InitData, which is fine because OnSetAttributeInit does not use them.
    /// </summary>
    public override bool Init(UIData data)
    {
        _mMyData = data as UIProductData;
        horData = _mMyData.horData;
        m_size = new Vector3(horData.width, horData.hight, horData.depth);
        m_angel = horData.angle;
        m_offground = horData.offground;
        m_onLock = horData.arg_onLock;
        m_widthV2 = new Vector2(Mathf.CeilToInt(horData.arg_width.x), Mathf.FloorToInt(horData.arg_width.y));
        m_hegihtV2 = new Vector2(Mathf.CeilToInt(horData.arg_hight.x), Mathf.FloorToInt(horData.arg_hight.y));
        m_depthV2 = new Vector2(Mathf.CeilToInt(horData.arg_depth.x), Mathf.FloorToInt(horData.arg_depth.y));
        m_offGroundV2 = new Vector2(Mathf.CeilToInt(horData.arg_offground.x), Mathf.FloorToInt(horData.arg_offground.y));
        InitData();
        m_widthValue = (m_widthV2.y - m_widthV2.x);
        m_depthValue = (m_depthV2.y - m_depthV2.x);
        m_hegihtValue = (m_hegihtV2.y - m_hegihtV2.x);
        SelectModelInfo(ModelSelect.lastEelecObj);
        return true;
    }

    private void InitData()
    {
        // SelectObj is the object that OnRestore later resets.
        SelectObj = ModelSelect.lastEelecObj;

        if (m_flag) { 
            OnSetAttributeInit();
       }
    }
    private void OnSetAttributeInit()
    {
        if (horData == null)
        {
            return; /////  << horData 还没发数据过来
        }

        // Slider indexes: 0 width, 1 depth, 2 height, 3 angle (fixed to 0–360 degrees), 4
        // offground.
        mSlider[Convert.ToInt32(UIType.slider)].maxValue = m_widthV2.y;
        mSlider[Convert.ToInt32(UIType.slider)].minValue = m_widthV2.x;

        mSlider[(int)UIType.slider + 1].maxValue = m_depthV2.y;
        mSlider[(int)UIType.slider + 1].minValue = m_depthV2.x;

        mSlider[(int)UIType.slider + 2].maxValue = m_hegihtV2.y;
        mSlider[(int)UIType.slider + 2].minValue = m_hegihtV2.x;

        mSlider[(int)UIType.slider + 4].maxValue = m_offGroundV2.y;
        mSlider[(int)UIType.slider + 4].minValue = m_offGroundV2.x;

        mSlider[(int)UIType.slider + 3].maxValue = 360;
        mSlider[(int)UIType.slider + 3].minValue = 0;
        for (int i = 0; i < 5; i++)
        {
            mSlider[i].interactable = !m_onLock;
            mInput[i].interactable = !m_onLock;
        }
        SetAttributeData(horData);
    }
    /// <summary>
    /// Assigning a slider value fires its onValueChanged listener. Those listeners do nothing
    /// unless is_Drag is set, so a refresh driven by a message does not echo a new message back.
    /// Text fields get the raw float text, not a rounded value.
    /// </summary>
    private void SetAttributeData(MessageDef.OnYZAttribute m_horData)
    {
        width = m_horData.width;
        depth = m_horData.depth;
        hight = m_horData.hight;
        angle = m_horData.angle;
        offground = m_horData.offground;
        mSlider[0].value = width;
        mSlider[1].value = depth;
        mSlider[2].value = hight;
        mSlider[(int)UIType.slider + 3].value = angle;
        mSlider[(int)UIType.slider + 4].value = offground;
        mInput[0].text = width.ToString();
        mInput[1].text = depth.ToString();
        mInput[2].text = hight.ToString();
        mInput[3].text = angle.ToString();
        mInput[4].text = offground.ToString();
    }
    /// <summary>
    /// Handles the same message type that SetAttributeSlider and SetAttributeInput dispatch, and
    /// refreshes every row from its values.
    /// </summary>
    void OnYZAttribute(MessageDef.OnYZAttribute arg)
    {
        SetAttributeData(arg);
    }
    protected override void Start()
    {
        base.Start();
        m_flag = true;
        GameMessage<MessageDef.OnYZAttribute>.msgHandler += OnYZAttribute;
        GameMessage<MessageDef.OnProductAttr>.msgHandler += OnProductAttrArg;
        GameMessage<MessageDef.OnYZAttributeDrag>.msgHandler += OnYZAttributeDragArg;
        closeBtn.onClick.AddListener(OnClose);
        m_changeBtn.onClick.AddListener(OnChange);
        m_restoreBtn.onClick.AddListener(OnRestore);

        UIEventTriggerListener.Get(m_XiangqingBtn.gameObject).onEnter = OnXiangQingEnter;
        UIEventTriggerListener.Get(m_XiangqingBtn.gameObject).onExit = OnXiangQingExit;

        // Starts in CLOSE mode whatever the toggle's checked state is in the scene.
        ToggleManager(m_togg, false);
        m_togg.onValueChanged.AddListener((bool ison) =>
        {
            ToggleManager(m_togg, ison);
        });


        mSlider = new Slider[5];
        mInput = new InputField[5];
        for (int i = 0; i < mObj.Length; i++)
        {
            // A per-iteration copy, so each listener and pointer handler keeps its own row number
            // instead of sharing the loop variable.
            int index = i;
            mSlider[i] = mObj[i].transform.Find("Slider").GetComponent<Slider>();
            mSlider[i].onValueChanged.AddListener((arg0) =>
            {
                if (is_Drag)
                {
                    float _xx = 0f;
                    // Proportional mode applies the dragged dimension's fraction of its range to
                    // the other two ranges, rounded up. Example with width 100–200, depth 50–150
                    // and height 20–60: dragging width to 150 gives fraction 0.5, depth 100 and
                    // height 40. For angle or offground drags no branch runs, so the current size
                    // is sent unchanged.
                    if(sType == SampleScale.OPEN)
                    {
                        float x = mSlider[0].value, z = mSlider[1].value, y = mSlider[2].value;
                        if (m_id == 0)
                        {
                            x = arg0;
                            float surplus = Math.Abs(x - m_widthV2.x);
                            _xx = surplus / m_widthValue;
                            z = Mathf.CeilToInt(m_depthV2.x + _xx * m_depthValue);
                            y = Mathf.CeilToInt(m_hegihtV2.x + _xx * m_hegihtValue);
                            x = arg0;
                        }
                        else if (m_id == 1)
                        {
                            z = arg0;
                            float surplus = Math.Abs(z - m_depthV2.x);
                            _xx = surplus / m_depthValue;
                            x = Mathf.CeilToInt(m_widthV2.x + _xx * m_widthValue);
                            y = Mathf.CeilToInt(m_hegihtV2.x + _xx * m_hegihtValue);
                        }
                        else if (m_id == 2)
                        {
                            y = arg0;
                            float surplus = Math.Abs(y-m_hegihtV2.x);
                            _xx = surplus/ m_hegihtValue;
                            x = Mathf.CeilToInt(m_widthV2.x + _xx * m_widthValue);
                            z =Mathf.CeilToInt(m_depthV2.x + _xx * m_depthValue);
                        }
                        // Only the dragged slider's own callback writes back. The writes to the
                        // other two sliders re-enter this listener with a different index and are
                        // ignored, so one drag step does not dispatch several messages.
                        if (index == m_id)
                        {
                            // Keeps each computed size inside its slider range before it is
                            // written back.
                            if (x > m_widthV2.y)
                            {
                                x = m_widthV2.y;
                            }
                            else if (x < m_widthV2.x)
                            {
                                x = m_widthV2.x;
                            }

                            if (z > m_depthV2.y)
                            {
                                z = m_depthV2.y;
                            }
                            else if (z < m_depthV2.x)
                            {
                                z = m_depthV2.x;
                            }

                            if (y > m_hegihtV2.y)
                            {
                                y = m_hegihtV2.y;
                            }
                            else if (y < m_hegihtV2.x)
                            {
                                y = m_hegihtV2.x;
                            }

                            mSlider[0].value = x;
                            mSlider[1].value = z;
                            mSlider[2].value = y;
                            SetAttributeSlider();
                        }

                    }
                    else
                    {
                        // Independent mode: any slider change during a drag sends all five current
                        // values.
                        SetAttributeSlider();
                    }


                }
            });

            mInput[i] = mObj[i].transform.Find("InputField").GetComponent<InputField>();
            // Ending an edit in any field re-checks all five fields and sends them together.
            mInput[i].onEndEdit.AddListener((str) =>
            {
                SetAttributeInput();
            });


            // Pointer down and up start and end a drag through OnYZAttributeDrag messages. This
            // class also handles those messages, setting is_Drag and m_id.
            UIEventTriggerListener.Get(mSlider[i].gameObject).onDown = (go) =>
            {
                OnEnter(go, index);
            };
            UIEventTriggerListener.Get(mSlider[i].gameObject).onUp = OnExit;
        }

        // Runs after the arrays exist. m_flag is already true here, so later Init calls also
        // refresh the rows.
        OnSetAttributeInit();
        RecommendGoods.instance.Recommend(transform, 0);
    }


    /// <summary>
    /// Drag state comes only from these messages, which OnEnter and OnExit send.
    /// </summary>
    private void OnYZAttributeDragArg(MessageDef.OnYZAttributeDrag arg)
    {
        m_id = arg.arg_id;
        is_Drag = arg.arg_ison;
    }
    private void OnProductAttrArg(MessageDef.OnProductAttr arg)
    {
        float sliValue = arg.arg_value;
        // The key "jiaodu" updates the angle row; any other key updates the offground row.
        if (arg.arg_str == "jiaodu")
        {
            mSlider[(int)UIType.slider + 3].value = sliValue;
            mInput[3].text = sliValue.ToString();
        }
        else
        {
            mSlider[(int)UIType.slider + 4].value = sliValue;
            mInput[4].text = sliValue.ToString();
        }

    }


    /// <summary>
    /// Returns without changes when the object has no ModelInfo. Otherwise it keeps the JSON and
    /// texture for the details popup and puts the name in both title labels.
    /// </summary>
    public void SelectModelInfo(GameObject obj)
    {
        if (obj.GetComponent<ModelInfo>() == null)
        {
            return;
        }
        m_info = obj.GetComponent<ModelInfo>().info;
        jsonData = m_info.json;
        string mname = m_info.json["name"].ToString();
        transform.Find("bg").Find("Bg").Find("Text").GetComponent<Text>().text = mname;
        transform.Find("bg").Find("m_name").GetComponent<Text>().text = mname;
        transform.Find("bg").Find("Bg").Find("shangpin").GetComponent<RawImage>().texture = m_info.m_texture;
    }

    /// <summary>
    /// Values are cast to int, dropping fractions, so a width slider at 149.7 sends 149. arg_ison
    /// is true on this path and false on the input path.
    /// </summary>
    private void SetAttributeSlider()
    {
        GameMessage<MessageDef.OnYZAttribute>.Dispatch(new MessageDef.OnYZAttribute()
        {
            arg_ison=true,
            width = (int)mSlider[0].value,
            depth = (int)mSlider[1].value,
            hight= (int)mSlider[2].value,
            angle= (int)mSlider[3].value,
            offground= (int)mSlider[4].value
        });
    }

    /// <summary>
    /// Normalizing first leaves each field holding an integer string, so the int.Parse calls below
    /// get valid text.
    /// </summary>
    private void SetAttributeInput()
    {
        OnInputText(0);
        OnInputText(1);
        OnInputText(2);
        OnInputText(3);
        OnInputText(4);

        GameMessage<MessageDef.OnYZAttribute>.Dispatch(new MessageDef.OnYZAttribute()
        {
            arg_ison = false,
            width = int.Parse(mInput[0].text),
            depth = int.Parse(mInput[1].text),
            hight = int.Parse(mInput[2].text),
            angle = int.Parse(mInput[3].text),
            offground = int.Parse(mInput[4].text)
        });
    }

    /// <summary>
    /// Text that is not a number falls back to the slider's current value. The result is clamped to
    /// the slider's bounds and truncated. With bounds 11–99 and the slider at 40: "abc" becomes 40,
    /// "150" becomes 99 and "12.8" becomes 12. The slider itself is not moved here.
    /// </summary>
    private void OnInputText(int i)
    {
        float parsed;
        float temp = Mathf.Clamp(float.TryParse(mInput[i].text, out parsed) ? parsed : mSlider[i].value, mSlider[i].minValue, mSlider[i].maxValue);

        mInput[i].text = ((int)temp).ToString();
    }

    /// <summary>
    /// Removes the three static handlers added in Start, so messages no longer reach this destroyed
    /// panel.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        GameMessage<MessageDef.OnProductAttr>.msgHandler -= OnProductAttrArg;
        GameMessage<MessageDef.OnYZAttribute>.msgHandler -= OnYZAttribute;
        GameMessage<MessageDef.OnYZAttributeDrag>.msgHandler -= OnYZAttributeDragArg;
    }

    /// <summary>
    /// 角度等值切换
    /// </summary>
    private void ToggleManager(Toggle _toggle, bool m_flag)
    {
        // The parameter m_flag hides the field of the same name. Only sType changes here.
        if (m_flag == true)
        {
            sType = SampleScale.OPEN;
        }
        else
        {
            sType = SampleScale.CLOSE;
        }
    }

    private void OnExit(GameObject go)
    {
        // An arg_id of -1 tells the handler that no slider is being dragged.
        GameMessage<MessageDef.OnYZAttributeDrag>.Dispatch(new MessageDef.OnYZAttributeDrag() { arg_ison = false, arg_id = -1 });
    }
    private void OnEnter(GameObject go, int m_index)
    {
        GameMessage<MessageDef.OnYZAttributeDrag>.Dispatch(new MessageDef.OnYZAttributeDrag() { arg_ison = true, arg_id = m_index });
    }

    /// <summary>
    /// 更换推荐
    /// </summary>
    private void OnChange()
    {
        RecommendGoods.instance.Recommend(transform, -1);
    }
    /// <summary>
    /// 恢复初始
    /// </summary>
    private void OnRestore()
    {
        // Resets the model's scale and its yaw, keeping the x and z rotation, and puts the
        // starting values from Init back in every row. No attribute message is sent here, because
        // slider listeners dispatch only while is_Drag is set.
        SelectObj.transform.localScale = Vector3.one;
        Vector3 m_value = SelectObj.transform.eulerAngles;
        SelectObj.transform.eulerAngles = new Vector3(m_value.x, m_angel, m_value.z);
        mSlider[0].value = m_size.x;
        mSlider[1].value = m_size.z;
        mSlider[2].value = m_size.y;
        mSlider[3].value = m_angel;
        mSlider[4].value = m_offground;

        mInput[0].text = m_size.x.ToString();
        mInput[1].text = m_size.z.ToString();
        mInput[2].text = m_size.y.ToString();
        mInput[3].text = m_angel.ToString();
        mInput[4].text = m_offground.ToString();
    }

    private void OnClose()
    {
        // Clears the model selection before closing this panel.
        ModelSelect.UnSelect();
        CommInter.OnCloseWindow(PanelName.UIProduct);
    }


    /// <summary>
    /// 详情
    /// </summary>
    #region m_XiangqingBtn

    void OnCloseObj()
    {
        // Closes the popup only if the flag was not cleared during the fade. UIProperty.OnEnter
        // clears it when the pointer moves onto the popup.
        if (Message_Deal.IsCloseDetails == true)
        {
            CommInter.OnCloseWindow(PanelName.UIProperty);
        }
    }
    void OnXiangQingEnter(GameObject go)
    {
        // Set before opening, so a later exit fade closes the popup unless the pointer reaches it.
        Message_Deal.IsCloseDetails = true;
        // The JSON must contain the keys id, name, seller_id and size.
        CommInter.OnOpenWindow(PanelName.UIProperty, new UIPropertyData(jsonData["id"].ToString(), jsonData["name"].ToString(), jsonData["seller_id"].ToString(), m_info.m_texture, jsonData["size"].ToString()));
    }

    void OnXiangQingExit(GameObject go)
    {
        // The 0.5-second fade works as a delay before OnCloseObj, giving the pointer time to move
        // onto the popup.
        gameObject.transform.Find("bg").GetComponent<Image>().DOFade(1f, 0.5f).OnComplete(OnCloseObj);
    }

    #endregion
}
/// <summary>
/// Carries the selected model's attribute message into UIProduct.Init. The name argument is not
/// stored.
/// </summary>
public class UIProductData : UIData
{
    public MessageDef.OnYZAttribute horData;
    public UIProductData(string m_name, MessageDef.OnYZAttribute _horData = null)
    {
        this.horData = _horData;
    }

}
