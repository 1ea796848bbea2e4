/*
 * Drives the floor-tile region settings panel. Init copies width, x/y offset, angle, alignment,
 * textures and the target object from UIRegionalSettingData, and Start builds the controls from
 * those values and subscribes to three GameMessage types. User edits go out as OnEditorWidthTile
 * and OnEditorFloorTile messages tagged with arg_obj and with the alignment held in
 * EnumList.m_IsAlignment. Incoming messages of the same types write their values back into the
 * sliders and inputs. Clicking a texture slot opens the material window and remembers the slot, so
 * a later OnFloorMaterial replaces that slot and broadcasts the whole texture list as
 * OnReMaterial.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIRegionalSetting : UIBase
{
    public GameObject SideFloorScrollPnl;
    public GameObject FloorScrollPanel;


    public GameObject m_MergePnl;
    public Button m_closeBtn;

    public Slider widthSlider;
    public InputField widthInput;
    [Header("布局属性面板")]
    public GameObject[] mObj;
    /// <summary>
    /// Parallel to mObj: index 0 is the x offset, 1 the y offset and 2 the angle, each filled in
    /// Start from the Slider and InputField children of the matching mObj entry.
    /// </summary>
    private InputField[] mInput;
    private Slider[] mSlider;
    [Tooltip("拖放按钮")]
    public GameObject m_dropDownList;
    [Tooltip("拖放提示文字")]
    public Text m_dropDownText;
    [Tooltip("拖放列表")]
    public GameObject m_dropDownPanel;

    private RawImage[] m_rawImg;
    public Transform m_gridGroup;
    public GameObject m_items;

    public RawImage textureSp;
    private UIRegionalSettingData mMyData;
    /// <summary>
    /// Upper bound of the width slider; the two-character limit on widthInput fits values up to 10.
    /// </summary>
    private int borderMax = 10;
    private float m_width;
    private float m_x;
    private float m_y;
    private float m_angle;
    private Texture m_mainTexture;
    private List<Texture> m_texture;
    public GameObject arg_obj;
    private AlignmentType m_alignment;
    /// <summary>
    /// Texture slot picked last through ClickChangeTexture; OnFloorMaterial writes the new texture
    /// into this slot, so it only means something after a slot button was clicked.
    /// </summary>
    private int m_index;
    /// <summary>
    /// False only while SetAttributeData moves the sliders from an incoming message, so the slider
    /// listeners do not send that value out again as a new OnEditorFloorTile.
    /// </summary>
    private bool is_Drag = true;
    /// <summary>
    /// Copies the data fields into the panel; Start reads them, so Init must run before Start.
    /// mMyData is kept for its m_info, which is read when a material arrives.
    /// </summary>
    public override bool Init(UIData data)
    {
        mMyData = data as UIRegionalSettingData;
        m_width = mMyData.m_width;
        m_x = mMyData.m_x;
        m_y = mMyData.m_y;
        m_angle = mMyData.m_angle;
        m_mainTexture = mMyData.m_Maintexture;
        m_texture = mMyData.m_texture;
        m_alignment = mMyData.m_alignment;
        arg_obj = mMyData.m_obj;
        return true;
    }

    /// <summary>
    /// Hides both floor scroll panels every time this panel becomes active.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();
        SideFloorScrollPnl.SetActive(false);
        FloorScrollPanel.SetActive(false);
    }

    /// <summary>
    /// Records the clicked slot before opening the material window, because OnFloorMaterial later
    /// receives only the chosen texture and relies on m_index to know which slot to replace.
    /// </summary>
    private void ClickChangeTexture(int _index)
    {
        m_index = _index;
        CommInter.OnOpenWindow(PanelName.UIStyleMaterial, new UIStyleTypeData(0, PartType.none, AttrType.floorTileMaterial, null, null), true);
    }
    protected override void Start()
    {
        m_closeBtn.onClick.AddListener(OnClose);

        widthSlider.maxValue = borderMax;
        widthSlider.minValue = 0;

        //锁定 文本字符长度          
        widthInput.characterLimit = 2;
        widthInput.text = m_width.ToString();
        widthSlider.value = m_width;
        widthInput.onEndEdit.AddListener(OnWidthInput);
        widthSlider.onValueChanged.AddListener(OnWidthSlider);
        //属性变化
        int length = mObj.Length;
        mSlider = new Slider[length];
        mInput = new InputField[length];
        for(int i = 0; i < length; i++)
        {
            // Copy of i for the closures below, so each listener reports its own row instead of
            // the loop's final value.
            int index = i;
            mSlider[i] = mObj[i].transform.Find("Slider").GetComponent<Slider>();
            mInput[i] = mObj[i].transform.Find("InputField").GetComponent<InputField>();
            // Rows 0 and 1 are offsets in 0–10000 and row 2 is an angle in -45–45; the
            // five-character limit set below admits values such as 10000 or -45.
            if (i == 0)
            {
                mSlider[i].maxValue = 10000;
                mSlider[i].minValue = 0;
                mSlider[i].value = m_x;
                mInput[i].text = m_x.ToString();
            }
            else if (i == 1)
            {
                mSlider[i].maxValue = 10000;
                mSlider[i].minValue = 0;
                mSlider[i].value = m_y;
                mInput[i].text = m_y.ToString();
            }
            else if (i == 2)
            {
                mSlider[i].maxValue = 45;
                mSlider[i].minValue = -45;
                mSlider[i].value = m_angle;
                mInput[i].text = m_angle.ToString();
            }
            //锁定 文本字符长度          
            mInput[i].characterLimit = 5;
            // A slider move dispatches all three values at once, except while is_Drag is false.
            mSlider[i].onValueChanged.AddListener(delegate (float arg0) { if (is_Drag) { SetAttributeSlider(index); } });
            mInput[i].onEndEdit.AddListener(delegate (string str) { SetAttributeInput(index); });
        }


        // OnDir also stores the initial alignment in EnumList.m_IsAlignment, which every later
        // floor-tile message carries.
        m_dropDownText.text = OnDir(m_alignment);
        UIEventTriggerListener.Get(m_dropDownList).onExit = OnDropExit;
        UIEventTriggerListener.Get(m_dropDownList).onEnter = OnDropEnter;
        // Each toggle under gridLayoutContent, inactive ones included, reports its own name;
        // ToggleValChanged reads the alignment from the last character of that name.
        Toggle[] _togs = m_dropDownPanel.transform.Find("gridLayoutContent").GetComponentsInChildren<Toggle>(true);
        for (int i = 0; i < _togs.Length; i++)
        {
            var tog = _togs[i];
            tog.onValueChanged.AddListener(delegate (bool val)
            {
                ToggleValChanged(val, tog.name);
            });
        }
        if (m_mainTexture)
        {
            textureSp.texture = m_mainTexture;
        }
        //初始化纹理
        m_rawImg = new RawImage[m_texture != null ? m_texture.Count : 0];
        if (m_texture != null)
        {
            for (int i = 0; i < m_texture.Count; i++)
            {
                GameObject _g = Instantiate(m_items, m_gridGroup);
                _g.SetActive(true);
                if (m_texture[i])
                {
                    // Local copy of i that shadows the field, so each slot button passes its own
                    // index to ClickChangeTexture.
                    int m_index = i;
                    RawImage _raw = _g.transform.GetComponent<RawImage>();
                    _raw.texture = m_texture[i];
                    m_rawImg[i] = _raw;
                    _g.transform.Find("Btn").GetComponent<Button>().onClick.AddListener(()=> {
                        ClickChangeTexture(m_index);
                    });
                }
            }
        }
        // These subscriptions are removed again in OnDestroy.
        GameMessage<MessageDef.OnEditorFloorTile>.msgHandler += OnEditorFloorTile;
        GameMessage<MessageDef.OnEditorWidthTile>.msgHandler += OnEditorWidthTile;
        GameMessage<MessageDef.OnFloorMaterial>.msgHandler += OnFloorMaterial;
    }

    /// <summary>
    /// Puts the chosen texture into the slot stored by ClickChangeTexture, both in the slot
    /// RawImage and in m_texture. m_texture is the same list object as the texs list of the YZInfo
    /// given to UIRegionalSettingData, so that list changes too. The as-cast yields null for a
    /// texture that is not a Texture2D.
    /// </summary>
    private void OnFloorMaterial(MessageDef.OnFloorMaterial arg)
    {
        Texture2D texture = arg.arg_RawImg.texture as Texture2D;
        m_rawImg[m_index].texture = texture;
        m_texture[m_index] = texture;
        GameMessage<MessageDef.OnReMaterial>.Dispatch(new MessageDef.OnReMaterial() { arg_obj =arg_obj,arg_texture = m_texture});
        // The large preview is reset from mainTex of the stored YZInfo after the broadcast.
        textureSp.texture = mMyData.m_info.mainTex;
    }

    private void OnEditorFloorTile(MessageDef.OnEditorFloorTile arg)
    {
        SetAttributeData(arg);
    }


    /// <summary>
    /// Mirrors a width from any sender into the slider and the input field.
    /// </summary>
    private void OnEditorWidthTile(MessageDef.OnEditorWidthTile m_widthData)
    {
        m_width = m_widthData.arg_width;

        widthSlider.value = m_width;
        widthInput.text = m_width.ToString();

    }

    private void SetAttributeData(MessageDef.OnEditorFloorTile m_horData)
    {
        m_x = m_horData.arg_x;
        m_y = m_horData.arg_y;
        m_angle = m_horData.arg_angle;


        // The sliders are moved with is_Drag off so their listeners stay silent. The inputs have
        // only onEndEdit listeners, which do not fire when text is set from code, so the text
        // updates need no guard.
        is_Drag = false;
        mSlider[0].value = m_x;
        mSlider[1].value = m_y;
        mSlider[2].value = m_angle;
        is_Drag = true;

        mInput[0].text = m_x.ToString();
        mInput[1].text = m_y.ToString();
        mInput[2].text = m_angle.ToString();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GameMessage<MessageDef.OnEditorFloorTile>.msgHandler -= OnEditorFloorTile;
        GameMessage<MessageDef.OnEditorWidthTile>.msgHandler -= OnEditorWidthTile;
        GameMessage<MessageDef.OnFloorMaterial>.msgHandler -= OnFloorMaterial;
    }

    private void OnDropEnter(GameObject go)
    {
        m_dropDownPanel.SetActive(true);
    }
    private void OnDropExit(GameObject go)
    {
        m_dropDownPanel.SetActive(false);
    }

    /// <summary>
    /// Only the toggle that turns on acts. It updates the label and the global alignment, then
    /// resends the current x, y and angle so a new floor-tile message carries the new alignment.
    /// </summary>
    private void ToggleValChanged(bool val,string name)
    {
        if (val)
        {
            GetAlignDirByName(name, m_dropDownText);

            FloorAlignChangedEvtHdl();
        }
    }

    private void FloorAlignChangedEvtHdl()
    {
        SetAttributeSlider(0);
       
    }

    /// <summary>
    /// Takes the last character of the toggle name as the alignment number; for example, a name
    /// ending in "3" gives (AlignmentType)3. A name that does not end in a digit makes int.Parse
    /// throw. The label and EnumList.m_IsAlignment are set through OnDir.
    /// </summary>
    AlignmentType GetAlignDirByName(string name,Text m_text)
    {
        AlignmentType _dir = AlignmentType.LeftUp;

        int id = int.Parse(name.Substring(name.Length - 1));
        m_text.text = OnDir((AlignmentType)id);
        return _dir;
    }
    /// <summary>
    /// Returns the label for one of the nine alignments, or an empty string for any other value. In
    /// every case it writes the value to EnumList.m_IsAlignment.
    /// </summary>
    string OnDir(AlignmentType m_dir)
    {
        string _dirStr = string.Empty;
        if (m_dir == AlignmentType.LeftUp)
        {
            _dirStr = "左上对齐";
        }
        else if (m_dir == AlignmentType.LeftCenter)
        {
            _dirStr = "左对齐";
        }
        else if (m_dir == AlignmentType.LeftBottom)
        {
            _dirStr = "左下对齐";
        }
        else if (m_dir == AlignmentType.CenterUp)
        {
            _dirStr = "上对齐";
        }
        else if (m_dir == AlignmentType.CenterCenter)
        {
            _dirStr = "居中对齐";
        }
        else if (m_dir == AlignmentType.CenterBottom)
        {
            _dirStr = "下对齐";
        }

        else if (m_dir == AlignmentType.RightUp)
        {
            _dirStr = "右上对齐";
        }
        else if (m_dir == AlignmentType.RightCenter)
        {
            _dirStr = "右对齐";
        }
        else if (m_dir == AlignmentType.RightBottom)
        {
            _dirStr = "右下对齐";
        }
        EnumList.m_IsAlignment = m_dir;
        return _dirStr;
    }
    /// <summary>
    /// The width goes out truncated to int (3.7 becomes 3), followed by a fresh floor-tile message
    /// with the current slider values.
    /// </summary>
    private void OnWidthSlider(float arg0)
    {
        GameMessage<MessageDef.OnEditorWidthTile>.Dispatch(new MessageDef.OnEditorWidthTile() { arg_width =(int)widthSlider.value, arg_obj = arg_obj});
        FloorAlignChangedEvtHdl();
    }

    /// <summary>
    /// OnInputText first rewrites the text as a clamped integer, which keeps the following
    /// int.Parse from failing on text that is not a number.
    /// </summary>
    private void OnWidthInput(string arg0)
    {
        OnInputText(widthInput, widthSlider);
        GameMessage<MessageDef.OnEditorWidthTile>.Dispatch(new MessageDef.OnEditorWidthTile() { arg_width =int.Parse(widthInput.text), arg_obj = arg_obj });
        FloorAlignChangedEvtHdl();
    }
    //属性面板输入值改变
    private void SetAttributeInput(int m_index)
    {

        // All three inputs are normalised, not just the edited one, because the message carries x,
        // y and angle together; the sliders are not moved here.
        OnInputText(mInput[0], mSlider[0]);
        OnInputText(mInput[1], mSlider[1]);
        OnInputText(mInput[2], mSlider[2]);


        GameMessage<MessageDef.OnEditorFloorTile>.Dispatch(new MessageDef.OnEditorFloorTile()
        {
            arg_ison = false,
            arg_x = int.Parse(mInput[0].text),
            arg_y = int.Parse(mInput[1].text),
            arg_angle = int.Parse(mInput[2].text),
            arg_obj = arg_obj,
            arg_alignMent = EnumList.m_IsAlignment
        });
    }
    //属性滑竿值改变
    private void SetAttributeSlider(int m_index)
    {
        // Sends the slider values truncated to int with arg_ison true, while typed input is sent
        // with arg_ison false.
        GameMessage<MessageDef.OnEditorFloorTile>.Dispatch(new MessageDef.OnEditorFloorTile()
        {
            arg_ison = true,
            arg_x = (int)mSlider[0].value,
            arg_y = (int)mSlider[1].value,
            arg_angle =(int)mSlider[2].value,
            arg_obj = arg_obj,
            arg_alignMent = EnumList.m_IsAlignment
        });
    }


    /// <summary>
    /// Leaves an integer within the slider's range in the text field. For example, "abc" with the
    /// slider at 30 becomes "30", and "20000" on a 0–10000 slider becomes "10000". The slider value
    /// itself is left unchanged.
    /// </summary>
    private void OnInputText(InputField m_input, Slider m_slider)
    {
        int parsed;
        if (!int.TryParse(m_input.text, out parsed))
        {
            parsed = (int)m_slider.value;
        }
        float text_value = Mathf.Clamp(parsed, m_slider.minValue, m_slider.maxValue);
        m_input.text = ((int)text_value).ToString();
    }
    private void OnClose()
    {
        CommInter.OnCloseWindow(PanelName.UIRegionalSetting);
    }

}
