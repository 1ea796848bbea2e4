/*
 * Runs the render settings panel. Three view toggles choose normal, top or 360 rendering through
 * EnumList._renderType and RenderCtrl.cam360, and each one switches the panel to its render page.
 * Light-mode toggles set EnumList._renderLightMode, and the mode toggles set EnumList.mIsPotoState
 * and show a matching group of size toggles; choosing a size dispatches an IsRenderPoto message.
 * Camera sliders and inputs move RenderCtrl.rendCamera's height, pitch and field of view directly,
 * while the render, VR and close buttons call into RenderSet.
 */
using UnityEngine;
using UnityEngine.UI;

public  class UIRender: UIBase
{
    public Toggle m_norTogg;
    public Toggle m_topTogg;
    public Toggle m_360Togg;

    public Text m_norText;
    public Text m_topText;
    public Text m_360Text;

    public Toggle m_xuanranTogg;
    public Toggle m_CameraTogg;
    public Text m_xuanranText;
    public Text m_CameraText;
    public GameObject m_xuanranObj;
    public GameObject m_CameraObj;
    public Toggle[] m_lightTogg;
    public Button closeBtn;
    public Slider visualHeight;
    public Slider height;
    public InputField heightInput;
    public Slider angular;
    public InputField angularInput;
    public Slider fov;
    public InputField fovInput;
    public Button resetBtn;

    public Button m_renderBtn;
    public Button m_vrBtn;
    public  GameObject tipsBtn;

    public Toggle[] m_jisuPotoTogg;
    public GameObject[] m_jisuPotoObj;
    public override bool Init(UIData data)
    {
        return true;
    }
 
    protected override void Start()
    {
        base.Start();
        m_norTogg.onValueChanged.AddListener(OnNorTogg);
        m_topTogg.onValueChanged.AddListener(OnTopTogg);
        m_360Togg.onValueChanged.AddListener(On360Togg);
        m_xuanranTogg.onValueChanged.AddListener(OnXuanRanTogg);
        m_CameraTogg.onValueChanged.AddListener(OnCameraTogg);
        for (int i = 0; i < m_lightTogg.Length; i++)
        {
            int m_index = i;
            m_lightTogg[i].onValueChanged.AddListener((bool ison) =>
            {
                SetLight(m_index,ison);
            });
        }
        // Calling OnNorTogg directly applies the default view even when the toggle was already on,
        // since setting an unchanged isOn raises no event.
        m_norTogg.isOn = true;
        OnNorTogg(true);
        closeBtn.onClick.AddListener(OnClose);
        m_renderBtn.onClick.AddListener(OnRender);
        m_vrBtn.onClick.AddListener(RenderSet.EnterVR);
        OnCameraInit();
        Message_Deal.OnTips(tipsBtn,new Vector3(20,0,0),"极速渲染速度更快");

        for (int i = 0; i < m_jisuPotoTogg.Length; i++)
        {
            int m_index = i;
            // Toggle index i is cast straight to IsPotoState, so the toggles must be in enum
            // order; m_jisuPotoObj[i] is the size group shown for that state.
            m_jisuPotoTogg[i].onValueChanged.AddListener((bool _ison) => {
                if (_ison)
                {
                    EnumList.mIsPotoState = (EnumList.IsPotoState)m_index;
                    m_jisuPotoObj[m_index].SetActive(true);
                }
                else
                {
                    m_jisuPotoObj[m_index].SetActive(false);
                }
               
            });
        }
        for (int i = 0; i < m_jisuPotoObj.Length; i++)
        {
            var _trans = m_jisuPotoObj[i].transform;
            int _count = _trans.childCount;
            for (int j = 0; j < _count; j++)
            {
                int m_id = j;
                // Every child of a group needs a Toggle component. Child index j is sent as
                // IsJiSuSize when the current state is 0 and as IsPotoSize otherwise; for example,
                // state 0 and child 2 send arg_jisuSize (IsJiSuSize)2. The state is read at click
                // time, not taken from the group index.
                _trans.GetChild(j).GetComponent<Toggle>().onValueChanged.AddListener((bool _ison)=> {
                    if (_ison)
                    {
                        if ((int)EnumList.mIsPotoState == 0)
                        {
                            GameMessage<MessageDef.IsRenderPoto>.Dispatch(new MessageDef.IsRenderPoto() { arg_potoState = EnumList.mIsPotoState, arg_jisuSize = (EnumList.IsJiSuSize)m_id });
                        }
                        else
                        {
                            GameMessage<MessageDef.IsRenderPoto>.Dispatch(new MessageDef.IsRenderPoto() { arg_potoState = EnumList.mIsPotoState, arg_potoSize = (EnumList.IsPotoSize)m_id });
                        }
                       
                    }
                  
               });
            }
        }

    }

    void OnJisuTogg()
    {
       
    }

    /// <summary>
    /// 渲染
    /// </summary>
    void OnRender()
    {
        // The selection is cleared before rendering. While RenderCtrl.isRendeding is set, no
        // second render starts and a log line is written instead.
        ModelSelect.UnSelect();
        if (!RenderCtrl.isRendeding)
        {
            RenderSet.Rendering();
        }
        else
        {
            CommonUtils.SetLog("正在渲染");
        }
    }

    void OnClose()
    {
        RenderSet.CloseRenderPanel();
      
    }
    /// <summary>
    /// 是否开启灯光模式
    /// </summary>
    void SetLight(int m_index,bool ison)
    {
        // The toggle index maps directly onto RenderLightMode. Only the custom mode opens the
        // lighting window, and turning a toggle off changes nothing.
        if (ison)
        {
            EnumList._renderLightMode = (EnumList.RenderLightMode)m_index;
            if(EnumList._renderLightMode == EnumList.RenderLightMode.custom)
            {
                CommInter.OnOpenWindow(PanelName.UILlighting,null,true);
            }
        }
    }

    void OnCameraTogg(bool m_ison)
    {
        m_CameraText.color = CommonUtils.GetColor(m_ison, CommonUtils.SetColorType.SetWhite_Black);
    }

    void OnXuanRanTogg(bool m_ison)
    {
        m_xuanranText.color = CommonUtils.GetColor(m_ison, CommonUtils.SetColorType.SetWhite_Black);
        OnIsXuanran(m_ison);
    }
    /// <summary>
    /// Each view toggle sets _renderType before calling OnIsXuanran, which reads it to hide the
    /// angle and FOV rows in VR mode; the render-page toggle is also forced on.
    /// </summary>
    void On360Togg(bool m_ison)
    {
        OnBtn(m_ison, m_360Text, m_360Togg);
        if (m_ison)
        {
            RenderCtrl.cam360.enabled = true;
            EnumList._renderType = EnumList.RenderType.VR;
            m_xuanranTogg.isOn = true;
            OnIsXuanran(true);
        }
    }
    void OnTopTogg(bool m_ison)
    {
        OnBtn(m_ison, m_topText, m_topTogg);
        if (m_ison)
        {
            RenderCtrl.cam360.enabled = false;
            EnumList._renderType = EnumList.RenderType.Top;
            m_xuanranTogg.isOn = true;
            OnIsXuanran(true);
        }
    }
    void OnNorTogg(bool m_ison)
    {
        OnBtn(m_ison, m_norText, m_norTogg);
        if (m_ison)
        {
            RenderCtrl.cam360.enabled = false;
            EnumList._renderType = EnumList.RenderType.Normal;
            m_xuanranTogg.isOn = true;
            OnIsXuanran(true);
        }
    }

    /// <summary>
    /// The background colour follows the toggle state, while the isOn image and the label take the
    /// inverted state, both from CommonUtils colour pairs. The toggle needs a child named "isOn"
    /// with an Image.
    /// </summary>
    void OnBtn(bool m_ison, Text m_text, Toggle m_togg)
    {
        Image _banckImg = m_togg.GetComponent<Image>();
        Image _isonImg = m_togg.transform.Find("isOn").GetComponent<Image>();
        Color _banckCol = CommonUtils.GetColor(m_ison, CommonUtils.SetColorType.SetBlue_Plain);
        Color _isonCol = CommonUtils.GetColor(!m_ison, CommonUtils.SetColorType.SetBlue_White);

        _isonImg.color = _isonCol;
        m_text.color = _isonCol;
        _banckImg.color = _banckCol;
    }

    /// <summary>
    /// Shows either the render page or the camera page, never both.
    /// </summary>
    void OnIsXuanran(bool m_ison)
    {
        m_xuanranObj.SetActive(m_ison);
        m_CameraObj.SetActive(!m_ison);
        if (EnumList._renderType == EnumList.RenderType.VR)
        {
            angularInput.transform.parent.gameObject.SetActive(false);
            fovInput.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            angularInput.transform.parent.gameObject.SetActive(true);
            fovInput.transform.parent.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Sets the ranges (height 0.2–2.6, pitch -89 to 89, FOV 18–85) and calls CameraInit before any
    /// listener is attached. At startup only the controls change, and the camera keeps its
    /// position, rotation and field of view.
    /// </summary>
    void OnCameraInit()
    {
        height.maxValue = 2.6f;
        height.minValue = 0.2f;
        angular.maxValue = 89;
        angular.minValue = -89;
        fov.maxValue = 85;
        fov.minValue = 18;
        CameraInit();
        // visualHeight is the slider that moves the camera. height and heightInput only forward
        // into it, and it writes back to height; this stops because a slider ignores an unchanged
        // value. The text uses two decimals, so 1.5 shows as "1.50".
        visualHeight.onValueChanged.AddListener(delegate (float f) {
            height.value = f;
            heightInput.text = f.ToString("F2");
            Vector3 _pos = RenderCtrl.rendCamera.transform.position;
            _pos.y = f;
            RenderCtrl.rendCamera.transform.position = _pos;
        });
        height.onValueChanged.AddListener(delegate (float f) { visualHeight.value = f;  });
        // Text that fails to parse is ignored and stays in the field as typed; the same holds for
        // the angle and FOV inputs.
        heightInput.onEndEdit.AddListener(delegate (string h) { float _h; if (float.TryParse(h, out _h)) visualHeight.value = _h; });
        angular.onValueChanged.AddListener(delegate (float ang) {
            angularInput.text = ang.ToString("F2");
            // Only the x Euler angle (pitch) is replaced; y and z keep their current local values.
            Quaternion _rot = RenderCtrl.rendCamera.transform.localRotation;
            Vector3 _ang = _rot.eulerAngles;
            _ang.x = ang;
            RenderCtrl.rendCamera.transform.localRotation = Quaternion.Euler(_ang);
        });
        angularInput.onEndEdit.AddListener(delegate (string ang) {
            float _a;
            if (float.TryParse(ang, out _a)) angular.value = _a;
        });
        fov.onValueChanged.AddListener(delegate (float f) { fovInput.text = f.ToString("F2");   RenderCtrl.rendCamera.fieldOfView = f;});
        fovInput.onEndEdit.AddListener(delegate (string f) { float _f; if (float.TryParse(f, out _f)) fov.value = _f;});
        resetBtn.onClick.AddListener(() =>
        {
            CameraInit();
        });
    }

    /// <summary>
    /// Sets the reset values. A slider whose value already equals the default raises no event, so
    /// the input texts are written explicitly, and the camera only moves for values that changed.
    /// </summary>
    void CameraInit()
    {
        visualHeight.value = 1;
        height.value = 1;
        angular.value = 0;
        fov.value = 60;
        heightInput.text = "1";
        angularInput.text = "0";
        fovInput.text = "60";
    }

 }
