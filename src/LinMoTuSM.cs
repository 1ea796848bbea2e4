/*
 * Runs the panel for an imported CAD underlay. The panel has a visibility toggle, a ruler panel
 * where the user types a length to scale the import, and a delete button. Most of the shown state
 * is in ImportMgr statics (isCadVisoal, scale, mCopy), and this component changes them through
 * OnlmtSetting and OnDel. A ruler-scale message opens the setting and proportion panels, and a
 * switch to the 3D or Free view deletes the underlay. Awake loads the floor materials and
 * publishes the static instance, which UpdateSlider reads to reach m0.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
public class LinMoTuSM : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so the component that wakes last is the one other scripts reach.
    /// UpdateSlider reads m0 through it.
    /// </summary>
    public static LinMoTuSM instance;
    [HideInInspector]
    public Material m0;
    [HideInInspector]
    public Material m1;

    public Toggle isShowLinMotu;
    public Slider alphaSlider;
    public Button lmtSettingBtn, delBtn;
    public GameObject settingPanel, proportPanel;

    private bool mFlag = false;

    public Button onCancelBtn, OnsureBtn ;
    public InputField rulerInput;
   
    public  GameObject m_linmotuDowm;

    public static Action<ImportMgr.mCopyType> linmo;


    private void Awake()
    {
        instance = this;
        m0 = Resources.Load<Material>("Materials/floor2D");
        m1 = Resources.Load<Material>("Materials/floor3D");
        Resources.UnloadUnusedAssets();
        // Removed again in OnDestroy. The static handler would otherwise keep a reference to this
        // destroyed component.
        GameMessage< MessageDef.OnRulerScale >.msgHandler+= OnRulerScale;
    }

    private void Start()
    {
        // The first ShowHildScaleGo call while the ruler object is hidden sets mFlag to true
        // anyway, so this start value only matters once the ruler is visible.
        mFlag = true;
        isShowLinMotu.onValueChanged.AddListener(OnIsShowLinMoTu);
        delBtn.onClick.AddListener(OnDel);
        lmtSettingBtn.onClick.AddListener(ShowHildScaleGo);
        alphaSlider.onValueChanged.AddListener(OnAlphaSlider);
        UIEventTriggerListener.Get(alphaSlider.gameObject).onEnter=OnSliderEnter;
        UIEventTriggerListener.Get(alphaSlider.gameObject).onExit = OnSliderExit;

        onCancelBtn.onClick.AddListener(OnCancel);
        OnsureBtn.onClick.AddListener(OnSure);

        GameMessage< MessageDef.OnViewState >.msgHandler+= OnPatternchange_Mess;
    }

    private void OnPatternchange_Mess(MessageDef.OnViewState arg)
    {
        // Leaving the 2D view removes the underlay entirely through OnDel, which also deactivates
        // this GameObject.
        if (arg.arg_viewTypee == EnumList.ViewType.ThreeD || arg.arg_viewTypee == EnumList.ViewType.Free)
        {
            OnDel();
        }
    }

    private void OnDestroy()
    {
        GameMessage<MessageDef.OnRulerScale>.msgHandler -= OnRulerScale;
        GameMessage<MessageDef.OnViewState>.msgHandler -= OnPatternchange_Mess;
    }

    private void OnRulerScale(MessageDef.OnRulerScale arg)
    {
        // Only an "on" message is handled, and it opens both panels. An "off" message leaves the
        // panels as they are.
        if (arg.m_ison)
        {
            SetActiveSetPlan(true);
            SetActiveProportPanel(true);
        }

        Vector2 dir;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(UIManager.Instance.GetUIcanvas().transform as RectTransform, Camera.main.WorldToScreenPoint(arg.m_po), UIManager.Instance.GetUIcanvas().worldCamera, out dir);

    }

    private void OnIsShowLinMoTu(bool isOn)
    {
        ImportMgr.isCadVisoal = isOn;

        if (!isOn)
        {
            // The ruler is closed only when both the ruler object and the proportion panel are
            // showing, so hiding the underlay also hides an open ruler input.
            if (ImportMgr.scale.activeSelf && proportPanel.gameObject.activeSelf)
                OnlmtSetting(false);
        }
    }

    /// <summary>
    /// Toggles ruler editing. When ImportMgr.scale is hidden it always opens. When the ruler is
    /// visible it flips mFlag, so with mFlag true the call closes it. Opening while the underlay is
    /// hidden turns the toggle on, which fires OnIsShowLinMoTu(true).
    /// </summary>
    public void ShowHildScaleGo()
    {
        if (!ImportMgr.scale.activeSelf)
        {
            mFlag = true;
        }
        else
        {
            mFlag = !mFlag;
        }
        OnlmtSetting(mFlag);

        if (mFlag)
        {
            if (!ImportMgr.isCadVisoal)
                isShowLinMotu.isOn = true;
        }
    }

    public void SetActiveProportPanel(bool bl)
    {
        proportPanel.SetActive(bl);
        rulerInput.gameObject.SetActive(bl);
    }

    private void SetActiveSetPlan(bool bl)
    {
        settingPanel.SetActive(bl);
    }

    /// <summary>
    /// 设置标尺
    /// </summary>
    /// <param name="bl"></param>
    private void OnlmtSetting(bool bl)
    {
        // Every open or close also writes COPY to ImportMgr.mCopy. OnDel relies on overwriting
        // this afterwards.
        SetActiveProportPanel(bl);
        ImportMgr.ScaleSetActive(bl);
        ImportMgr.mCopy = ImportMgr.mCopyType.COPY;
    }

    private void OnDel()
    {
        CommonUtils.SetLog("OnDel");
        OnlmtSetting(false);
        // The toggle is reset to on before the panel hides. If it was off, this fires
        // OnIsShowLinMoTu(true) and writes isCadVisoal = true.
        isShowLinMotu.isOn = true;
        SetActiveSetPlan(false);
        ImportMgr.DelCopyCAD();
        gameObject.SetActive(false);
        rulerInput.gameObject.SetActive(false);
        // This must come after OnlmtSetting, which writes COPY, so that CLOSE is the final value.
        ImportMgr.mCopy = ImportMgr.mCopyType.CLOSE;
    }

    /// <summary>
    /// 透明度(Alpha)调节条
    /// </summary>
    /// <param name="m_value"></param>
    private void OnAlphaSlider(float m_value)
    {
    }

    private void OnSliderExit(GameObject go)
    {
    }

    private void OnSliderEnter(GameObject go)
    {
    }

    private void OnSure()
    {
        int targetDist;
        // Input is rejected when it is empty, not a whole number, or not positive. For example,
        // "12.5" fails TryParse and "0" fails the positive check, and either case closes the ruler
        // without scaling.
        if (rulerInput.text.ToString() == string.Empty || !int.TryParse(rulerInput.text, out targetDist) || targetDist <= 0)
        {
            CommonUtils.SetErrorLog("请输入正确的标尺长度");
            OnlmtSetting(false);
            return;
        }
        // The ruler is closed after a successful scale as well, so both paths end with the panel
        // hidden.
        ImportMgr.SetScale(targetDist);
        OnlmtSetting(false);
    }

    private void OnCancel()
    {
        OnlmtSetting(false);
    }


}
