/*
 * Drives the attribute panel for the object held in SelectionMgr.selectedObj. Init takes a
 * UICommonAttributeData and either clears the panel (mClean) or fills it with size and angle
 * sliders, advanced parameter rows, a part style label and a handle block. The slider/input pairs
 * under mObj edit width, depth, height, angle and offground. Edits are limited by slider and
 * CabinetData ranges and sent out as GameMessage events, and incoming messages of the same types
 * write values back into the controls. Layout is kept by adding fixed amounts to RectTransform
 * heights as rows are added, expanded or removed, and SetSortUI then reorders the containers and
 * resizes the scroll content.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Linq;
using script.common;

public class UICommonAttribute : UIBase
{
    public Button closeBtn;
    public Text nameLab;
    /// <summary>
    /// Each entry must have children named Slider and InputField. OnEnable reads them into mSlider
    /// and mInput at the same index: 0 is width, 1 depth, 2 height, 3 angle and 4 offground.
    /// </summary>
    public GameObject[] mObj;
    /// <summary>
    /// Both arrays are rebuilt with five slots on every OnEnable, so they are empty until the panel
    /// has been enabled.
    /// </summary>
    private InputField[] mInput;
    private Slider[] mSlider;

    public GameObject parameterObj;
    public GameObject precisionMovePanel;
    public GameObject placementMethodPanel;
    public GameObject styleReplacementPanel;
    public GameObject styleLabelObj;
    public GameObject openModePanel;

    public GameObject virtualAccessoriesPanel;
    public RectTransform virtualRect;
    public ScrollRect scrollview;

    /// <summary>
    /// The original data.
    /// </summary>
    private PartContent styleContent;
    /// <summary>
    /// Handle item to show when the panel opens. When it is non-null, OnDataUpdate adds it to the
    /// handle block and hides the add button.
    /// </summary>
    private MessageDef.OnEditHandle styleHandle;

    /// <summary>
    /// This list is static, so every instance shares it. UpdateHandleData clears it and refills it
    /// with colliders of the selected object.
    /// </summary>
    public static List<GameObject> handleParentList = new List<GameObject>();

    /// <summary>
    /// The style Re transform.
    /// </summary>
    private Transform styleRepRectTrans;
    private Transform styleLabelTrans;

    /// <summary>
    /// Handle block whose height UIBaoShouPo grows and shrinks. It is assigned when OnDataUpdate
    /// creates the block.
    /// </summary>
    private Transform styleBashouTrans;
    /// <summary>
    /// Container of handle items. OnEditHandle removes child 0 before adding, so an add replaces
    /// the existing item rather than stacking a second one.
    /// </summary>
    private Transform styleBasoshouItemTrans;
    private Transform contentTrans;

    /// <summary>
    /// True only between pointer down and pointer up on a slider. The slider listeners check it, so
    /// values set from code (as in SetAttributeData) are not dispatched back out.
    /// </summary>
    private bool is_Drag = false;
    /// <summary>
    /// These are height amounts added to sizeDelta.y: 112 for each handle item, 134 for each style
    /// row, 40 for a new style label, and 72 when OnIsHandPoDir arrives.
    /// </summary>
    private int baoshouItemValue = 112;
    private int styleLabelValue = 134;
    private int styleNode = 40;
    private int baoshouNext = 72;
    private GameObject styleBaoShouAdd;

    /// <summary>
    /// These hold the last values placed by SetAttributeData, after cabinet clamping and after an
    /// offground of -1 is mapped to 0.
    /// </summary>
    private float width;
    private float depth;
    private float height;
    private float angle;
    private float offground;

    private UICommonAttributeData _mMyData;
    /// <summary>
    /// Holds the created handle block. While it is non-null, OnDataUpdate does not create a second
    /// block. OnCleanAttibute resets it to null.
    /// </summary>
    private GameObject styleBaoshouHandel;

    public Dropdown m_openDirDown;
    public Toggle m_defaultTogg;
    public Toggle m_jzTogg;
    public GameObject m_defaultObj;
    public GameObject m_JZObj;
    public InputField[] m_objInput;
    public Dropdown[] m_objDrop;
    public Dropdown[] m_JzobjDrop;
    private bool m_AngularLine;
    private float m_KickingHeight;
    private InputField m_KickingHeightInput;
    private Dropdown m_AngularLineDrop;
    public GameObject m_seniorObj;
    public GameObject m_canshuObj;
    private Text m_defaultText;
    private Text m_jzText;

    /// <summary>
    /// Registers the close button and the two tab toggles once for the component's life. It also
    /// caches each toggle's Text child so OnShowObj can recolor it.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        closeBtn.onClick.AddListener(OnClose);

        m_defaultTogg.onValueChanged.AddListener(OnDefaultTogg);
        m_jzTogg.onValueChanged.AddListener(OnJZTogg);
        m_defaultText = m_defaultTogg.transform.Find("Text").GetComponent<Text>();
        m_jzText = m_jzTogg.transform.Find("Text").GetComponent<Text>();
    }
    /// <summary>
    /// Only the toggle that turns on does anything, so switching tabs runs OnShowObj once instead
    /// of once for each toggle.
    /// </summary>
    private void OnDefaultTogg(bool arg0)
    {
        if (arg0)
        {
            OnShowObj(true);
        }
    }
    private void OnJZTogg(bool arg0)
    {
        if (arg0)
        {
            OnShowObj(false);
        }
    }
    /// <summary>
    /// With arg0 true this shows m_defaultObj and hides m_JZObj; with arg0 false it does the
    /// reverse. Each label gets its color from CommonUtils.GetColor, based on whether its side is
    /// shown.
    /// </summary>
    private void OnShowObj(bool arg0)
    {
        m_defaultObj.SetActive(arg0);
        m_JZObj.SetActive(!arg0);
        m_defaultText.color = CommonUtils.GetColor(arg0,CommonUtils.SetColorType.SetWhite_Black);
        m_jzText.color = CommonUtils.GetColor(!arg0, CommonUtils.SetColorType.SetWhite_Black);
    }
    /// <summary>
    /// Caches the transforms before OnCleanAttibute or OnInit uses them. If mClean is set, the
    /// panel is only cleared and nothing is filled.
    /// </summary>
    public override bool Init(UIData data)
    {
        _mMyData = data as UICommonAttributeData;

        styleRepRectTrans = styleReplacementPanel.transform;
        styleLabelTrans = styleLabelObj.transform;
        contentTrans = scrollview.content.transform;

        // Removing the listener before adding it leaves exactly one OnOpenDir listener, even when
        // Init runs many times on the same panel.
        m_openDirDown.onValueChanged.RemoveListener(OnOpenDir);
        m_openDirDown.onValueChanged.AddListener(OnOpenDir);

        styleContent = _mMyData.styleContent;
        styleHandle = _mMyData.styleHandle;

        if (_mMyData.mClean)
        {
            OnCleanAttibute();
        }
        else
        {
            OnInit();
        }

        return true;
    }


    /// <summary>
    /// Fills the panel in this order: name, placement text, slider ranges and values, advanced
    /// parameters, then the style label and handle block. It ends with a layout pass.
    /// </summary>
    private void OnInit()
    {
        if (_mMyData.nameText != null)
        {
            nameLab.text = _mMyData.nameText;
        }

        // Looks up the placement method by the selected object's name, and CommonUtils.ISPutPo
        // turns it into the dropdown label text.
        int _placeWay = CabinetData.GetPlaceMethod(SelectionMgr.selectedObj.name);
        placementMethodPanel.transform.Find("Dropdown/Label").GetComponent<Text>().text = CommonUtils.ISPutPo(_placeWay);

        parameterObj.SetActive(true);
        OnSetAttributeInit();
        OnSetSeniorSttr();
        OnDataUpdate();
    }
    /// <summary>
    /// 数据刷新 包含把手 和样式数据的刷新
    /// </summary>
    private void OnDataUpdate()
    {
        // A new label is added on every call. Only OnCleanAttibute removes earlier labels. Part
        // types without a branch below keep the prefab's own text.
        if (styleContent != null)
        {
            PartType m_type = styleContent.type;
            GameObject go = Singleton<UIManager>.Instance.AddPrefabs(styleLabelTrans.transform, "UIStyleLabel", Vector3.one);
            UIStyleLabel styleLable = go.GetComponent<UIStyleLabel>();
            if (m_type == PartType.cabinet)
            {
                styleLable.nameText.text = "柜体";
            }
            else if (m_type == PartType.coverTheDoor)
            {
                styleLable.nameText.text = "掩门";

            }
            else if (m_type == PartType.drawer)
            {
                styleLable.nameText.text = "抽屉";
            }
            else if (m_type == PartType.handle)
            {
                styleLable.nameText.text = "把手";
            }
            else if (m_type == PartType.decorativeLines)
            {
                styleLable.nameText.text = "装饰线条";
            }
            // Grows the label container by styleNode (40) to make room for the header just added.
            UIStyleLabelPo(styleNode);
            // A local copy, so the click handler keeps this content even after a later Init
            // replaces the styleContent field.
            PartContent m_styleContent = styleContent;
            styleLable.btn.onClick.AddListener(() => { OnStyleLabel(m_type, m_styleContent.attrDic, styleLable.parentTrans.gameObject, go); });
        }

        // The handle block is created at most once per clean cycle, and only when SelectionMgr
        // allows handles on the selection.
        if (_mMyData.isOnhandel)
        {
            //是否是背板可以添加把手样式
            if (styleBaoshouHandel == null && SelectionMgr.Instance.couldAddHandle)
            {
                GameObject go = Singleton<UIManager>.Instance.AddPrefabs(styleRepRectTrans, "UIStyleBashou", Vector3.one);
                styleBaoshouHandel = go;
                styleBashouTrans = go.GetComponent<RectTransform>();
                UIStyleBashou styleBashou = go.GetComponent<UIStyleBashou>();
                // Opens the style material window with handle data at index 0, so the user can
                // pick a new handle.
                styleBashou.addBtn.onClick.AddListener(() =>
                {
                    UIStyleTypeData m_da = new UIStyleTypeData(0, PartType.handle, AttrType.handle, null, null, null);
                    CommInter.OnOpenWindow(PanelName.UIStyleMaterial, m_da);
                });
                styleBashou.optionBtn.onClick.AddListener(() =>
                {
                    CommonUtils.SetErrorLog("把手全局设置按钮");
                });
                // Kept so that OnIsHandleArg can show or hide the add button.
                styleBaoShouAdd = styleBashou.addBtn.gameObject;
                styleBasoshouItemTrans = styleBashou.parentTrans;
            }
        }

        // Needs styleBasoshouItemTrans from the block above. After the item is added, OnIsHandle
        // false hides the add button.
        if (styleHandle != null)
        {
            OnAddHandleComm(styleHandle);
            GameMessage<MessageDef.OnIsHandle>.Dispatch(new MessageDef.OnIsHandle() { arg_ison = false });
        }
        SetSortUI();
    }
    /// <summary>
    /// 设置高级参数
    /// </summary>
    private void OnSetSeniorSttr()
    {
        // Rebuilds the advanced parameter rows from m_ParaAttr. If there is no ParaAttr, the
        // existing rows are left untouched.
        MessageDef.ParaAttr Para = _mMyData.m_ParaAttr;
        if (Para == null)
        {
            return;
        }
        // Old rows are destroyed from the last index down, so the indices still to visit stay
        // valid.
        for (int j = m_seniorObj.transform.childCount - 1; j >= 0; j--)
            DestroyImmediate(m_seniorObj.transform.GetChild(j).gameObject);

        //这个对象包含几个参数
        Dictionary<MessageDef.AdvParameters, MessageDef.ParaName> m_ParaDic = Para.attrDic;
        // The container height is 224 plus 30 per parameter; for example, 4 parameters give 224 +
        // 120 = 344.
        m_canshuObj.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 224 + m_ParaDic.Count * 30);
        for (int i = 0; i < m_ParaDic.Count; i++)
        {
            GameObject obj;
            // Keys are taken in the dictionary's enumeration order, so the row order follows that
            // order.
            List<MessageDef.AdvParameters> keys = new List<MessageDef.AdvParameters>(m_ParaDic.Keys);   //得到他的key值
            MessageDef.AdvParameters key = keys[i];  //获得key

            int Para_value = m_ParaDic[key].arg_value;

            // These three keys get a dropdown row whose selected index is the stored value. Every
            // other key gets a numeric input row.
            if (key == MessageDef.AdvParameters.sideState | key == MessageDef.AdvParameters.cushionStructure | key == MessageDef.AdvParameters.angularLine)
            {
                obj = Singleton<UIManager>.Instance.AddPrefabs(m_seniorObj.transform, "CabinetBody/dropItem", Vector3.zero);

                Dropdown drop = obj.transform.Find("Dropdown").GetComponent<Dropdown>();
                drop.value = Para_value;
                // obj is declared inside the loop, so each handler captures its own row. The
                // handler reads obj.name when the event fires, and by then the name has been set
                // below.
                drop.onValueChanged.AddListener((int m_value0) =>
                {
                    GameMessage<MessageDef.ParaName>.Dispatch(new MessageDef.ParaName
                    {
                        arg_parame = (MessageDef.AdvParameters)int.Parse(obj.name),
                        arg_value = m_value0
                    });
                });
            }
            else
            {
                obj = Singleton<UIManager>.Instance.AddPrefabs(m_seniorObj.transform, "CabinetBody/numericalItem", Vector3.zero);
                InputField input = obj.transform.Find("InputField").GetComponent<InputField>();
                input.text = Para_value.ToString();
                // An empty edit sends nothing. Otherwise the text is parsed as an int and sent as
                // a ParaName message, which OnChangeSeniorPara also receives.
                input.onEndEdit.AddListener((string m_str) =>
                {
                    if (m_str != string.Empty)
                    {
                        GameMessage<MessageDef.ParaName>.Dispatch(new MessageDef.ParaName
                        {
                            arg_parame = (MessageDef.AdvParameters)int.Parse(obj.name),
                            arg_value = int.Parse(m_str)
                        });
                    }
                });
            }


            // The row name is the key's hash code. The handlers above cast the parsed name back to
            // the key, and OnChangeSeniorPara builds the same name to find the row again.
            obj.name = key.GetHashCode().ToString();
            obj.SetActive(true);
        }
    }

    /// <summary>
    /// OnEnter and OnExit bracket a slider drag. OnEnter sets is_Drag and sends
    /// OnEditorAttributeDrag true; OnExit clears it and sends false.
    /// </summary>
    private void OnExit(GameObject go)
    {
        this.is_Drag = false;
        GameMessage<MessageDef.OnEditorAttributeDrag>.Dispatch(new MessageDef.OnEditorAttributeDrag { arg_ison = false });
    }

    private void OnEnter(GameObject go)
    {
        this.is_Drag = true;
        GameMessage<MessageDef.OnEditorAttributeDrag>.Dispatch(new MessageDef.OnEditorAttributeDrag { arg_ison = true });
    }

    /// <summary>
    /// Slider limits are set before SetAttributeData assigns values, so those values fall inside
    /// the right ranges. A null horData leaves the sliders as they are.
    /// </summary>
    private void OnSetAttributeInit()
    {
        MessageDef.OnEditorAttribute m_horData = _mMyData.horData;
        if (m_horData == null)
        {
            return;
        }
        // If CabinetData has an entry for the selected object, it supplies the width, depth and
        // height limits. Otherwise the message's ranges are used, with x as the minimum and y as
        // the maximum.
        if (CabinetData.CabinetObjsDic.ContainsKey(SelectionMgr.selectedObj.name))
        {
            CabinetInfo cabinet = CabinetData.CabinetObjsDic[SelectionMgr.selectedObj.name];
            mSlider[0].maxValue = cabinet.wMax;
            mSlider[0].minValue = cabinet.wMin;
            mSlider[1].maxValue = cabinet.dMax;
            mSlider[1].minValue = cabinet.dMin;
            mSlider[2].maxValue = cabinet.hMax;
            mSlider[2].minValue = cabinet.hMin;
        }
        else
        {
            // When both ends are equal there is no range, and the slider keeps its current limits.
            if (m_horData.arg_width.y != m_horData.arg_width.x)
            {
                mSlider[0].maxValue = m_horData.arg_width.y;
                mSlider[0].minValue = m_horData.arg_width.x;
            }
            if (m_horData.arg_depth.y != m_horData.arg_depth.x)
            {
                mSlider[1].maxValue = m_horData.arg_depth.y;
                mSlider[1].minValue = m_horData.arg_depth.x;
            }
            if (m_horData.arg_hight.y != m_horData.arg_hight.x)
            {
                mSlider[2].maxValue = m_horData.arg_hight.y;
                mSlider[2].minValue = m_horData.arg_hight.x;
            }
        }
        // The angle slider always spans 0 to 360.
        mSlider[3].maxValue = 360;
        mSlider[3].minValue = 0;
        // A locked object disables the sliders and inputs at the first five indices, so no edit
        // can be made from this panel.
        for (int i = 0; i < 5; i++)
        {
            mSlider[i].interactable = !m_horData.arg_onLock;
            mInput[i].interactable = !m_horData.arg_onLock;
        }


        SetAttributeData(m_horData);
    }
    /// <summary>
    /// Refreshes the controls whenever an OnEditorAttribute message arrives.
    /// </summary>
    private void OnEditorAttributeArg(MessageDef.OnEditorAttribute arg)
    {
        SetAttributeData(arg);
    }

    /// <summary>
    /// Writes an offground value from a message straight into input 4, without clamping.
    /// </summary>
    private void OnOffgroundArg(MessageDef.OnOffground arg)
    {
        mInput[4].text = arg.offground.ToString();
    }

    private void SetAttributeData(MessageDef.OnEditorAttribute m_horData)
    {
        // Copies the message values, places them on the sliders, then writes text into all five
        // inputs.
        width = m_horData.width;
        depth = m_horData.depth;
        height = m_horData.hight;
        angle = m_horData.angle;
        offground = m_horData.offground;
        // An offground of -1 is shown as 0.
        if (offground == -1)
        {
            offground = 0;
        }
        if (CabinetData.CabinetObjsDic.ContainsKey(SelectionMgr.selectedObj.name))
        {
            CabinetInfo cabinet = CabinetData.CabinetObjsDic[SelectionMgr.selectedObj.name];
            // A cabinet with a fixed width (min equal to max) puts the slider at that value.
            // Otherwise the width is clamped first; for example, 2600 with range 300..2400 becomes
            // 2400. Depth and height follow the same pattern.
            if (cabinet.wMin == cabinet.wMax)
            {
                mSlider[0].value = cabinet.wMin;
            }
            else
            {
                if (width < cabinet.wMin)
                {
                    width = cabinet.wMin;
                }
                if (width > cabinet.wMax)
                {
                    width = cabinet.wMax;
                }

                mSlider[0].value = width;
            }

            if (cabinet.dMin == cabinet.dMax)
            {
                mSlider[1].value = cabinet.dMin;
            }
            else
            {
                if (depth < cabinet.dMin)
                {
                    depth = cabinet.dMin;
                }
                if (depth > cabinet.dMax)
                {
                    depth = cabinet.dMax;
                }

                mSlider[1].value = depth;
            }

            if (cabinet.hMin == cabinet.hMax)
            {
                mSlider[2].value = cabinet.hMin;
            }
            else
            {
                if (height < cabinet.hMin)
                {
                    height = cabinet.hMin;
                }
                if (height > cabinet.hMax)
                {
                    height = cabinet.hMax;
                }

                mSlider[2].value = height;
            }

        }
        else
        {
            mSlider[0].value = width;
            mSlider[1].value = depth;
            mSlider[2].value = height;
        }


        mSlider[3].value = angle;

        mInput[0].text = width.ToString();
        mInput[1].text = depth.ToString();
        mInput[2].text = height.ToString();
        // Convert.ToInt32 rounds to the nearest integer, so an angle of 89.6 shows as 90, while
        // slider 3 keeps the float.
        mInput[3].text = Convert.ToInt32(angle).ToString();
        mInput[4].text = Convert.ToInt32(offground).ToString();
    }

    /// <summary>
    /// Sent while dragging. It sets ClosetScale.isSliderChange and casts four slider values to int,
    /// which truncates (599.8 becomes 599). Offground is not included.
    /// </summary>
    private void SetAttributeSlider()
    {
        ClosetScale.isSliderChange = true;
        GameMessage<MessageDef.OnEditorAttribute>.Dispatch(new MessageDef.OnEditorAttribute
        {
            arg_ison = true,
            width = (int)mSlider[0].value,
            depth = (int)mSlider[1].value,
            hight = (int)mSlider[2].value,
            angle = (int)mSlider[3].value
        });
    }

    /// <summary>
    /// Runs when editing ends in any input. Every field is normalised first, so the int.Parse calls
    /// below only read texts that OnInputText has written as integers.
    /// </summary>
    private void SetAttributeInput()
    {
        ClosetScale.isSliderChange = false;
        for (int i = 0; i < 5; i++)
        {
            OnInputText(i);
        }

        GameMessage<MessageDef.OnEditorAttribute>.Dispatch(new MessageDef.OnEditorAttribute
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
    /// Normalises input i in place and writes it back as an integer string.
    /// </summary>
    private void OnInputText(int i)
    {
        float value;
        // Unparsable offground text falls back to the stored offground. The result is saved
        // through CabinetData.SetOffGround with no range limit.
        if (i == 4)
        {
            if (!float.TryParse(mInput[i].text, out value))
                value = CabinetData.GetOffground(SelectionMgr.selectedObj.name);
            CabinetData.SetOffGround(SelectionMgr.selectedObj.name, value);

        }
        else
        {
            // Unparsable text falls back to the slider value, which is then clamped to the slider
            // range and, for a cabinet entry, to its limits. For example, "abc" with the slider at
            // 600 gives 600, and "5000" with slider max 2400 gives 2400.
            if (!float.TryParse(mInput[i].text, out value))
            {
                value = mSlider[i].value;
            }
            value = Mathf.Clamp(value, mSlider[i].minValue, mSlider[i].maxValue);
            if (CabinetData.CabinetObjsDic.ContainsKey(SelectionMgr.selectedObj.name))
            {
                CabinetInfo m_cabinet = CabinetData.CabinetObjsDic[SelectionMgr.selectedObj.name];
                switch (i)
                {
                    case 0:
                        value = value < m_cabinet.wMin ? m_cabinet.wMin : value;
                        value = value > m_cabinet.wMax ? m_cabinet.wMax : value;
                        break;
                    case 1:

                        value = value < m_cabinet.dMin ? m_cabinet.dMin : value;
                        value = value > m_cabinet.dMax ? m_cabinet.dMax : value;

                        break;
                    case 2:

                        value = value < m_cabinet.hMin ? m_cabinet.hMin : value;
                        value = value > m_cabinet.hMax ? m_cabinet.hMax : value;
                        break;
                }
            }
        }


        // The cast truncates, so 45.9 is written as 45.
        mInput[i].text = ((int)value).ToString();
    }
    /// <summary>
    /// Grows the handle block by baoshouNext (72) when arg_ison is true, and shrinks it by the same
    /// amount otherwise.
    /// </summary>
    private void OnIsHandPoDirArg(MessageDef.OnIsHandPoDir arg)
    {
        if (arg.arg_ison)
        {
            UIBaoShouPo(baoshouNext);
        }
        else
        {
            UIBaoShouPo(-baoshouNext);
        }
    }

    /// <summary>
    /// An add replaces the single existing item: the old child and its 112 are removed,
    /// OnAddHandleComm adds 112 back, and the add button is hidden. A delete shows the add button
    /// again and subtracts 112.
    /// </summary>
    private void OnEditHandle(MessageDef.OnEditHandle arg)
    {
        if (arg.arg_type == MessageDef.EditHandleType.add)
        {
            if (styleBasoshouItemTrans.childCount > 0)
            {
                // DestroyImmediate removes the child at once, so the container's children match
                // the layout before the new item is added.
                DestroyImmediate(styleBasoshouItemTrans.transform.GetChild(0).gameObject);
                UIBaoShouPo(-baoshouItemValue);
            }
            OnAddHandleComm(arg);
            GameMessage<MessageDef.OnIsHandle>.Dispatch(new MessageDef.OnIsHandle { arg_ison = false });
        }
        else if (arg.arg_type == MessageDef.EditHandleType.delete)
        {
            GameMessage<MessageDef.OnIsHandle>.Dispatch(new MessageDef.OnIsHandle { arg_ison = true });
            UIBaoShouPo(-baoshouItemValue);
        }

        SetSortUI();
    }
    /// <summary>
    /// 编辑把手
    /// </summary>
    /// <param name="editHand">Edit hand.</param>
    private GameObject OnAddHandleComm(MessageDef.OnEditHandle editHand)
    {//样式为背板时 就已经隐藏该按钮 那么就不能再加了
        // Returns null without creating anything when SelectionMgr does not allow handles.
        if (SelectionMgr.Instance.couldAddHandle == false)
        {
            return null;
        }
        GameObject m_go = Singleton<UIManager>.Instance.AddPrefabs(styleBasoshouItemTrans, "UIStyleBaShouItem", Vector3.one);
        UIStyleBaShouItem styleCom = m_go.GetComponent<UIStyleBaShouItem>();
        if (editHand.arg_rawImg != null)
        {
            styleCom.img.texture = editHand.arg_rawImg;
        }
        UIBaoShouPo(baoshouItemValue);
        // arg_position is cast to an index into positionTogg.
        styleCom.positionTogg[(int)editHand.arg_position].isOn = true;
        // An angle of 0 or 180 turns on direction toggle 0, and 90 or 270 turns on toggle 1. Any
        // other angle changes neither toggle.
        int angle = editHand.arg_angle;
        //是把手的话 只有0 和90
        if (angle == 0 || angle == 180)
        {
            styleCom.directionTogg[0].isOn = true;
        }
        else if (angle == 90 || angle == 270)
        {
            styleCom.directionTogg[1].isOn = true;
        }
        styleCom.arg_obj = editHand.arg_obj;
        // The first two values of arg_dist fill the two position inputs.
        styleCom.po_Input[0].text = editHand.arg_dist[0].ToString();
        styleCom.po_Input[1].text = editHand.arg_dist[1].ToString();

        return m_go;
    }

    /// <summary>
    /// Shows or hides the handle add button as the message says. It does nothing before a handle
    /// block exists.
    /// </summary>
    private void OnIsHandleArg(MessageDef.OnIsHandle arg)
    {
        if (styleBaoShouAdd != null)
        {
            styleBaoShouAdd.gameObject.SetActive(arg.arg_ison);
        }
    }

    /// <summary>
    /// Expands or collapses the style entries of a part.
    /// </summary>
    private void OnStyleLabel(PartType type, Dictionary<AttrType, AttrData> _myDic, GameObject m_StyleObj, GameObject m_obj)
    {
        // The first click, while styleLableFlag is still true, builds one row per non-null entry
        // of _myDic and clears the flag. Later clicks only show or hide those rows.
        UIStyleLabel styleLabel = m_obj.GetComponent<UIStyleLabel>();
        if (styleLabel.styleLableFlag)
        {
            styleLabel.styleLableFlag = !styleLabel.styleLableFlag;
            List<AttrType> m_keys = new List<AttrType>(_myDic.Keys);   //得到他的key值
            for (int i = 0; i < _myDic.Count; i++)
            {
                AttrType _styleType = m_keys[i];  //获得key
                AttrData tags = _myDic[m_keys[i]];
                if (tags != null)
                {
                    GameObject go = Singleton<UIManager>.Instance.AddPrefabs(m_StyleObj.transform, "UIStyleContent", Vector3.one);
                    UIStyleCotent _stylecotent = go.GetComponent<UIStyleCotent>();


                    // index is a fresh local on each pass, so every click handler keeps its own
                    // row number. The same number is the row name and the index passed to
                    // UIStyleTypeData.
                    int index = i;
                    go.name = index.ToString();

                    _stylecotent.img.texture = tags.texture2D;
                    _stylecotent.nameLab.text = tags.name + "";

                    _stylecotent.btn.onClick.AddListener(() =>
                    {
                        // Drawer, handle and door style rows open the material list at a URL built
                        // from IUrl.GoodsByCate. Every other row opens the style material window
                        // with the row index, part type and the entry's object.
                        if (_styleType == AttrType.drawerStyle)
                        {
                            string m_url = string.Format(IUrl.GoodsByCate, 270, string.Empty);
                            UICommMaterialData m_DA = new UICommMaterialData(m_url, _stylecotent.img, _styleType);
                            CommInter.OnOpenWindow(PanelName.UICommMaterial, m_DA);
                        }
                        else if (_styleType == AttrType.handleStyle)
                        {
                            string m_url = string.Format(IUrl.GoodsByCate, 199, string.Empty);
                            UICommMaterialData m_DA = new UICommMaterialData(m_url, _stylecotent.img, _styleType);
                            CommInter.OnOpenWindow(PanelName.UICommMaterial, m_DA);
                        }
                        else if (_styleType == AttrType.coverTheDoorStyle)
                        {
                            string m_url = string.Format(IUrl.GoodsByCate, 208, string.Empty);
                            UICommMaterialData m_DA = new UICommMaterialData(m_url, _stylecotent.img, _styleType);
                            CommInter.OnOpenWindow(PanelName.UICommMaterial, m_DA);
                        }
                        else
                        {
                            UIStyleTypeData m_da = new UIStyleTypeData(index, type, _styleType, _stylecotent.img, _stylecotent.nameLab, tags.obj);
                            CommInter.OnOpenWindow(PanelName.UIStyleMaterial, m_da);
                        }
                    });
                    if (_styleType == AttrType.style)
                    {
                        _stylecotent.titleLab.text = "样式";
                    }
                    else if (_styleType == AttrType.material)
                    {
                        _stylecotent.titleLab.text = "材质";
                    }
                    else if (_styleType == AttrType.handleStyle)
                    {
                        _stylecotent.titleLab.text = "把手样式";
                    }
                    else if (_styleType == AttrType.drawerStyle)
                    {
                        _stylecotent.titleLab.text = "抽屉样式";
                    }
                    else if (_styleType == AttrType.coverTheDoorStyle)
                    {
                        _stylecotent.titleLab.text = "掩门样式";
                    }
                    else if (_styleType == AttrType.converTheDoorMaterial)
                    {
                        _stylecotent.titleLab.text = "掩门材质";
                    }
                    else if (_styleType == AttrType.handle)
                    {
                        _stylecotent.titleLab.text = "把手";
                    }else if (_styleType == AttrType.doorModel)
                    {
                        _stylecotent.titleLab.text = "门板";
                    }
                    // Each new row grows both the row container's parent and the label container
                    // by 134.
                    UIStyleTransPo(m_StyleObj.transform.parent.gameObject, styleLabelValue);
                    UIStyleLabelPo(styleLabelValue);
                }
            }
        }
        else
        {
            // The change is the row count times 134; for example, 3 rows give 402. It is added
            // when showing and subtracted when hiding.
            float m_PoY = m_StyleObj.transform.childCount * styleLabelValue;
            bool ison = !m_StyleObj.activeSelf;
            if (ison)
            {
                UIStyleTransPo(m_StyleObj.transform.parent.gameObject, m_PoY);
                UIStyleLabelPo(m_PoY);
            }
            else
            {
                UIStyleTransPo(m_StyleObj.transform.parent.gameObject, -m_PoY);
                UIStyleLabelPo(-m_PoY);
            }

            m_StyleObj.SetActive(ison);
        }
        // The layout pass and handle list refresh run after both building and toggling.
        SetSortUI();
        //更新可以添加把手的物体list
        UpdateHandleData(type);
    }
    /// <summary>
    /// 更新可以添加把手的物体list
    /// </summary>
    /// <param name="type">Type.</param>
    private void UpdateHandleData(PartType type)
    {
        // Only cover-door and drawer parts refill the list, using colliders under the selected
        // object whose names contain the given fragments. Any other type leaves the list empty.
        handleParentList.Clear();
        if (type == PartType.coverTheDoor)
        {
            Collider[] cos = SelectionMgr.selectedObj.GetComponentsInChildren<Collider>();
            foreach (Collider co in cos)
            {
                if (co.name.Contains("pingbanmen"))
                {
                    handleParentList.Add(co.gameObject);
                }

            }
        }
        else if (type == PartType.drawer)
        {
            Collider[] cos = SelectionMgr.selectedObj.GetComponentsInChildren<Collider>();
            foreach (Collider co in cos)
            {
                if (co.name.Contains("chouti_"))
                {
                    handleParentList.Add(co.gameObject);

                }
            }
        }
    }

    /// <summary>
    /// Rebuilds the control arrays on every enable. RemoveAllListeners before AddListener, and -=
    /// before +=, keep a single handler each even after repeated enables.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();

        mSlider = new Slider[5];
        mInput = new InputField[5];

        for (int i = 0; i < mObj.Length; i++)
        {
            mSlider[i] = mObj[i].transform.Find("Slider").GetComponent<Slider>();
            mSlider[i].onValueChanged.RemoveAllListeners();
            // Slider changes are dispatched only while is_Drag is set, so programmatic value
            // changes stay local.
            mSlider[i].onValueChanged.AddListener((float arg0) =>
            {
                if (is_Drag == true)
                {
                    SetAttributeSlider();
                }
            });

            mInput[i] = mObj[i].transform.Find("InputField").GetComponent<InputField>();
            mInput[i].onEndEdit.RemoveAllListeners();
            // Ending an edit in any input normalises and sends all five fields together.
            mInput[i].onEndEdit.AddListener((string str) =>
            {
                SetAttributeInput();
            });

            // Pointer down and up on each slider set and clear the drag state.
            UIEventTriggerListener.Get(mSlider[i].gameObject).onDown = OnEnter;
            UIEventTriggerListener.Get(mSlider[i].gameObject).onUp = OnExit;
        }

        GameMessage<MessageDef.OnEditHandle>.msgHandler -= OnEditHandle;
        GameMessage<MessageDef.OnIsHandle>.msgHandler -= OnIsHandleArg;
        GameMessage<MessageDef.OnEditorAttribute>.msgHandler -= OnEditorAttributeArg;
        GameMessage<MessageDef.OnOffground>.msgHandler -= OnOffgroundArg;
        GameMessage<MessageDef.OnIsHandPoDir>.msgHandler -= OnIsHandPoDirArg;
        GameMessage<MessageDef.ParaName>.msgHandler -= OnChangeSeniorPara;
        GameMessage<MessageDef.OnEditHandle>.msgHandler += OnEditHandle;
        GameMessage<MessageDef.OnIsHandle>.msgHandler += OnIsHandleArg;
        GameMessage<MessageDef.OnEditorAttribute>.msgHandler += OnEditorAttributeArg;
        GameMessage<MessageDef.OnOffground>.msgHandler += OnOffgroundArg;
        GameMessage<MessageDef.OnIsHandPoDir>.msgHandler += OnIsHandPoDirArg;
        GameMessage<MessageDef.ParaName>.msgHandler += OnChangeSeniorPara;

    }

    /// <summary>
    /// Unsubscribes from the static GameMessage handlers, so they no longer point at this destroyed
    /// panel.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        GameMessage<MessageDef.OnEditHandle>.msgHandler -= OnEditHandle;
        GameMessage<MessageDef.OnIsHandle>.msgHandler -= OnIsHandleArg;
        GameMessage<MessageDef.OnEditorAttribute>.msgHandler -= OnEditorAttributeArg;
        GameMessage<MessageDef.OnOffground>.msgHandler -= OnOffgroundArg;
        GameMessage<MessageDef.OnIsHandPoDir>.msgHandler -= OnIsHandPoDirArg;
        GameMessage<MessageDef.ParaName>.msgHandler -= OnChangeSeniorPara;
    }
    /// <summary>
    /// Finds the row named by the key's hash code and writes the value into its dropdown or input.
    /// This keeps the rows in step with ParaName messages, including those the rows send
    /// themselves.
    /// </summary>
    private void OnChangeSeniorPara(MessageDef.ParaName arg)
    {
        MessageDef.AdvParameters m_key = arg.arg_parame;
        int Para_value = arg.arg_value;
        if (m_key == MessageDef.AdvParameters.sideState | m_key == MessageDef.AdvParameters.cushionStructure | m_key == MessageDef.AdvParameters.angularLine)
        {
            m_seniorObj.transform.Find(m_key.GetHashCode() + "/Dropdown").GetComponent<Dropdown>().value = Para_value;
        }
        else
        {
            m_seniorObj.transform.Find(m_key.GetHashCode() + "/InputField").GetComponent<InputField>().text = Para_value + "";
        }
    }
    /// <summary>
    /// 清除面板 让上一个物体的属性不作用在下一个UI物体上
    /// </summary>
    private void OnCleanAttibute()
    {
        // Clearing the block reference lets the next OnDataUpdate build a new handle block. The
        // first two children of styleRepRectTrans are kept and every later child is destroyed. All
        // label children are removed and the label container's size is set to zero.
        styleBaoshouHandel = null;
        int childCount = styleRepRectTrans.childCount;
        if (childCount > 2)
        {
            for (int j = (childCount - 1); j >= 2; j--)
            {
                DestroyImmediate(styleRepRectTrans.transform.GetChild(j).gameObject);
            }
        }

        int labelChildCount = styleLabelTrans.childCount;
        if (labelChildCount > 0)
        {
            for (int j = (labelChildCount - 1); j >= 0; j--)
            {
                DestroyImmediate(styleLabelTrans.transform.GetChild(j).gameObject);
            }
        }
        styleLabelTrans.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
    }

    /// <summary>
    /// Indices 0 to 3 map to left, right, up and down. Any other index passes null to
    /// UI_OpenDoor.doorDir.
    /// </summary>
    private void OnOpenDir(int m_id)
    {
        string m_dir = null;
        switch (m_id)
        {
            case 0:
                m_dir = "left";
                break;
            case 1:
                m_dir = "right";
                break;
            case 2:
                m_dir = "up";
                break;
            case 3:
                m_dir = "down";
                break;
        }
        UI_OpenDoor.doorDir(m_dir);
    }

    /// <summary>
    /// A CloseFunc in the data replaces the default close of this window. Either way, the style
    /// material window is closed as well.
    /// </summary>
    private void OnClose()
    {
        if(_mMyData.CloseFunc==null)
        {
            CommInter.OnCloseWindow(PanelName.UICommonAttribute, true);
        }
        else
        {
            _mMyData.CloseFunc();
        }

        CommInter.OnCloseWindow(PanelName.UIStyleMaterial, true);
    }

    private void SetSortUI()
    {
        // Resets the style container to width 340 and height 0 before CommonUtils.SizeDataUI and
        // the sorts run.
        styleRepRectTrans.GetComponent<RectTransform>().sizeDelta = new Vector2(340, 0);
        CommonUtils.SizeDataUI(styleRepRectTrans);
        CommonUtils.SortUI(styleLabelTrans);
        CommonUtils.SortUI(styleRepRectTrans);
        CommonUtils.SortUI(contentTrans);
        // The scroll content height becomes the virtual rect height plus the accessories panel's
        // absolute local y plus 20; for example, 500 + 300 + 20 = 820.
        scrollview.content.sizeDelta = new Vector2(scrollview.content.sizeDelta.x, virtualRect.sizeDelta.y + Math.Abs(virtualAccessoriesPanel.transform.localPosition.y) + 20f);
    }

    /// <summary>
    /// Like the two helpers below, this adds m_y (negative to shrink) to a RectTransform's height
    /// and keeps its width.
    /// </summary>
    private void UIStyleLabelPo(float m_y)
    {
        Vector2 m_Size = styleLabelTrans.GetComponent<RectTransform>().sizeDelta;
        styleLabelTrans.GetComponent<RectTransform>().sizeDelta = new Vector2(m_Size.x, m_Size.y + m_y);
    }

    private void UIBaoShouPo(float m_y)
    {
        Vector2 m_Size = styleBashouTrans.GetComponent<RectTransform>().sizeDelta;
        styleBashouTrans.GetComponent<RectTransform>().sizeDelta = new Vector2(m_Size.x, m_Size.y + m_y);
    }

    private void UIStyleTransPo(GameObject m_obj, float m_y)
    {
        Vector2 m_Size = m_obj.GetComponent<RectTransform>().sizeDelta;
        m_obj.GetComponent<RectTransform>().sizeDelta = new Vector2(m_Size.x, m_Size.y + m_y);
    }
}
