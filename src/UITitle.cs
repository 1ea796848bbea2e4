/*
 * Runs the designer's title bar. It opens the floor, floor-setting and feedback windows or
 * external help and community URLs, and shows the help submenu only while the pointer is over the
 * help item. It keeps the floor label in step with OnChangeFloor messages, subscribed in Start and
 * removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using script.common;

/// <summary>
/// 标题只在设计器内显示
/// </summary>
public class UITitle : UIBase
{
    private GameObject helpPnlObj;
    private Transform trans;

    public Button m_floorBtn;
    public Button floorSettingBtn;
    public GameObject seetingObj;

    public Text m_floorText;
    public Button shequBtn;
    
    public override bool Init(UIData data)
    {
        return true;
    }

    protected override void Start()
    {
        base.Start();
        
        GameMessage<MessageDef.OnChangeFloor>.msgHandler += onChangeFloor;
        
        // This default stays until the first OnChangeFloor message arrives.
        m_floorText.text = "1层";
        trans = this.gameObject.transform.Find("bg/grid");
        GameObject helpObj = trans.Find("help").gameObject;
        helpPnlObj = trans.Find("help/HelpPnl").gameObject;
        UIEventTriggerListener.Get(helpObj).onEnter = OnHelpEnter;
        UIEventTriggerListener.Get(helpObj).onExit = OnHelpExit;

        // Every button found under bg/grid is routed to AddListen, which acts only on the names it
        // matches. _button is a fresh local on each pass so each lambda keeps its own button.
        Button[] btnArr = trans.GetComponentsInChildren<Button>();
        for (int i = 0; i < btnArr.Length; i++)
        {
            Button _button = btnArr[i];
            _button.onClick.AddListener(()=>AddListen(_button));
        }

        // Help submenu buttons are routed to OnClicking, which chooses the URL by button name.
        Button[] childBtnArr = helpPnlObj.GetComponentsInChildren<Button>();
        for (int i = 0; i < childBtnArr.Length; i++)
        {
            Button _button = childBtnArr[i];
            _button.onClick.AddListener(()=>OnClicking(_button));
        }

        m_floorBtn.onClick.AddListener(OnDropDown);
        floorSettingBtn.onClick.AddListener(OnSetting);
        shequBtn.onClick.AddListener(OnShequ);
    }

    private void onChangeFloor(MessageDef.OnChangeFloor arg)
    {
        m_floorText.text = arg.arg_str;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        
        GameMessage<MessageDef.OnChangeFloor>.msgHandler -= onChangeFloor;
    }
    
    /// <summary>
    /// 设置选择
    /// </summary>
    void OnSetting()
    {
        CommInter.OnOpenWindow(PanelName.UIFloorSetting);
    }

    /// <summary>
    /// 名称， 设置
    /// </summary>
    void OnDropDown()
    {
        CommInter.OnOpenWindow(PanelName.UIFloor);
    }

    // 帮助
    void OnHelpEnter(GameObject go)
    {
        helpPnlObj.SetActive(true);
    }

    void OnHelpExit(GameObject go)
    {
        helpPnlObj.SetActive(false);
    }
   
    /// <summary>
    /// 排序监听
    /// </summary>
    /// <param name="button">Button.</param>
    void AddListen(Button button)
    {
        switch (button.name)
        {
            case "talk_btn": // 意见
                CommInter.OnOpenWindow(PanelName.UIFeedback);
                break;
            case "m_bgLogo":
                break;
        }
    }

    void OnClicking(Button _button)
    {
        switch (_button.name)
        {
            case "changjian":
                Application.OpenURL(IUrl.CommonProblem);
                break;
            case "genxing":
                Application.OpenURL(IUrl.UpdateLog);
                break;
            case "kuaijiejian":
                Application.OpenURL(IUrl.ShortcutKey);
                break;
        }
    }

    void OnShequ()
    {
        Application.OpenURL(IUrl.CommunityDiscussion);
    }
}
