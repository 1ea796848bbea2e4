/*
 * Drives the login and register screens. Start prepares the login panel and requests the ad
 * images. OnInit wires every input field, toggle and button under a panel: each gets a KeyTabCtr,
 * and clicks go to ToggleManager or ButtonManager. Switching panels goes through ButtonManager and
 * ReturnToLogin, which slide the panels with DOTween, destroy the old panel's KeyTabCtr
 * components, clear the matching Tab delegate and set the shared EnumList.m_EngineState before
 * running OnInit again. KeyCtr runs on SystemEvt.updateEvt and maps Tab and Enter to the same
 * actions. Login and registration post forms in WWW coroutines, and a successful login stores the
 * token, may save credentials to PlayerPrefs and loads the Main scene.
 */
using DG.Tweening;
using LitJson;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using script.loginRegister;
using script.common;

public class UILogin: UIBase
{
    public enum KeyDown
    {
        yes,
        no
    }

    public Transform loginPanel;

    public Transform registerPanel;

    /// <summary>
    /// Assigned by GetInputUI from the field named "User"; Login and RegisterToServer read its
    /// text, so OnInit must first have run on a panel that contains it.
    /// </summary>
    protected InputField user;

    protected InputField pass;

    /// <summary>
    /// Assigned only from a field named "Rpass"; InputLabel compares it with pass before
    /// registering.
    /// </summary>
    protected InputField Rpass;

    /// <summary>
    /// Tab handlers for each panel, taken from one input's KeyTabCtr in AddListen while the
    /// delegate is still null. ButtonManager resets them to null on leaving a panel so that the
    /// next OnInit can bind them again.
    /// </summary>
    public Action LoginTabCt;
	public Action RegisterTabCtr;

    /// <summary>
    /// 登录广告位
    /// </summary>
    public RawImage m_loginSp;
    /// <summary>
    /// 注册广告位
    /// </summary>
    public RawImage m_registerSp;

    /// <summary>
    /// Lets SetToggleValue restore the remember-password toggle from PlayerPrefs only on its first
    /// call; after that the toggle keeps whatever state the user left it in.
    /// </summary>
    private bool is_frist = true;

    private enum SavePass
    {
        YES,
        NO
    }
    /// <summary>
    /// Static, so the remember-password choice outlives this instance; ToggleManager and
    /// SetToggleValue write it and SaveUPass reads it after a successful login.
    /// </summary>
    private static UILogin.SavePass _save = UILogin.SavePass.NO;

    private enum UIType
    {
        input,
        toggle,
        button
    }

    public override bool Init(UIData data)
    {
        // Returns true without doing any setup; the screen is prepared in Start.
        return true;
    }

    protected override void Start()
    {
        base.Start();
        // Login is the starting panel; through MoveOut, OnInit also slides the register panel
        // away.
        OnInit(loginPanel, EnumList.EngineType.LOGIN);

        //获取登录广告图
        SystemEvt.StartCoroutineAction(FunctionInterFace.GetAdSpList(IUrl.AdvertisingSpace, 13, m_loginSp, m_registerSp));
    }

    //初始化UI
    public void OnInit(Transform trans, EnumList.EngineType type)
    {
        MoveOut(type);
        // Removing before adding keeps KeyCtr subscribed once, even though OnInit runs again on
        // every panel switch.
        SystemEvt.updateEvt -= KeyCtr;
        SystemEvt.updateEvt += KeyCtr;
        InputField[] inputs = trans.GetComponentsInChildren<InputField>();
        AddListen(inputs, UILogin.UIType.input, type);
        Toggle[] toggles = trans.GetComponentsInChildren<Toggle>();
        AddListen(toggles, UILogin.UIType.toggle, type);
        Button[] buttons = trans.GetComponentsInChildren<Button>();
        AddListen(buttons, UILogin.UIType.button, type);
    }

    private void AddListen(object[] items, UILogin.UIType type, EnumList.EngineType eType)
    {
        for (int i = 0; i < items.Length; i++)
        {
            object item = items[i];
            switch (type)
            {
                case UILogin.UIType.input:
                    InputField input = (InputField)item;
                    if (!input.GetComponent<KeyTabCtr>())
                    {
                        input.gameObject.AddComponent<KeyTabCtr>();
                    }
                    // Only the first input seen while the delegate is null gets bound. The check
                    // reads the global engine state, which ButtonManager and ReturnToLogin set
                    // before calling OnInit.
                    if (this.LoginTabCt == null && EnumList.m_EngineState == EnumList.EngineType.LOGIN)
                    {
                        this.LoginTabCt += input.GetComponent<KeyTabCtr>().LoginTabCt;
                    }
					else if (this.RegisterTabCtr == null && EnumList.m_EngineState == EnumList.EngineType.REGISTER)
					{
                        // Resets the Controller's keyboard navigation before the register panel's
                        // Tab handler is attached.
                        Controller.next = null;
                        Controller.searchSort = Controller.SearchSort.down;
						this.RegisterTabCtr += input.GetComponent<KeyTabCtr>().RegisterTabCtr;
					}
					this.GetInputUI(input,eType);
                    break;
                case UILogin.UIType.toggle:
                    Toggle toggle = (Toggle)item;
                    if (!toggle.GetComponent<KeyTabCtr>())
                    {
                        toggle.gameObject.AddComponent<KeyTabCtr>();
                    }
                    // On the first pass no listener from this code is attached yet, so restoring
                    // the value does not go through ToggleManager; SetToggleValue sets _save
                    // itself.
                    this.SetToggleValue(toggle);
                    // RemoveAllListeners keeps repeated OnInit calls from stacking handlers on the
                    // same control.
                    toggle.onValueChanged.RemoveAllListeners();
                    toggle.onValueChanged.AddListener(delegate (bool a)
                    {
                        this.ToggleManager(toggle);
                    });
                    break;
                case UILogin.UIType.button:
                    Button button = (Button)item;
                    if (!button.GetComponent<KeyTabCtr>())
                    {
                        button.gameObject.AddComponent<KeyTabCtr>();
                    }
                    button.onClick.RemoveAllListeners();
                    button.onClick.AddListener(delegate
                    {
                        this.ButtonManager(button, eType);
                    });
                    break;
            }
        }
    }
    private void ToggleManager(Toggle tog)
    {
        string name = tog.name;
        // Only a toggle named "SavePass" changes state; other toggles are ignored.
        if (name != null && name == "SavePass")
        {
            if (tog.isOn)
            {
                _save = UILogin.SavePass.YES;
            }
            else
            {
                _save = UILogin.SavePass.NO;
            }
        }
    }
    private void SetToggleValue(Toggle tog)
    {
        if (this.is_frist)
        {
            // "auto" holds "1" when the last successful login was made with remember-password on,
            // as written by SaveUPass.
            if (PlayerPrefs.HasKey("auto") && PlayerPrefs.GetString("auto") == "1")
            {
                tog.isOn = true;
                _save = UILogin.SavePass.YES;
            }
            else
            {
                tog.isOn = false;
                _save = UILogin.SavePass.NO;
            }
        }
        this.is_frist = false;
    }
    private void ButtonManager(Button _button, EnumList.EngineType eType)
    {
        // Dispatch goes by GameObject name, so a button renamed in the scene no longer reaches its
        // case.
        switch (_button.name)
        {
            case "Register":
                // The same "Register" button name opens the register panel from login and submits
                // the form on the register panel.
                if (eType == EnumList.EngineType.LOGIN)
                {
                    OnTwwenEnter(registerPanel, 0.5f,eType);
                    // The login panel's KeyTabCtr components and Tab delegate are dropped so that
                    // they are bound afresh when the user returns to login.
                    DelKeyTacCtr(loginPanel);
                    this.LoginTabCt = null;
                    // The state must change before OnInit so that AddListen binds RegisterTabCtr.
                    EnumList.m_EngineState = EnumList.EngineType.REGISTER;
					Controller.searchSort = Controller.SearchSort.down;
                    Debug.Log("Re");
                    OnInit(registerPanel, EnumList.EngineType.REGISTER);
                }
                else		//正式注册提交UI
                {
                    Register();

                    //清空之选项
                    Controller.oldObj = null;
                }
                break;
            //问题反馈
            case "help":
                Application.OpenURL(IUrl.HelpList);
                break;
            case "Login":
                LoginSet();
                break;
            case "fanhui":
                DelKeyTacCtr(registerPanel);
                this.RegisterTabCtr = null;
                ReturnToLogin(eType);
                //清空之选项
                Controller.oldObj = null;
                break;
        }
    }

    private void ReturnToLogin(EnumList.EngineType eType)
    {
        // Does nothing unless called with REGISTER, so the back button acts only from the register
        // panel.
        if (eType == EnumList.EngineType.REGISTER)
        {
            OnTweenExit(registerPanel, 0.5f,eType);
            EnumList.m_EngineState = EnumList.EngineType.LOGIN;
			Controller.searchSort = Controller.SearchSort.down;
            Debug.Log("Login");
            OnInit(loginPanel, EnumList.EngineType.LOGIN);
        }
    }

    private void Register()
    {
        if (InputLabel())
        {
            SystemEvt.StartCoroutineAction(this.RegisterToServer());
        }
    }

    private IEnumerator RegisterToServer()
    {
        WWWForm mForm = new WWWForm();
        mForm.AddField("username", user.text);
        mForm.AddField("password", pass.text);
        mForm.AddField("password_confirm", Rpass.text);
        WWW www = new WWW(IUrl.regin, mForm);
        while (!www.isDone)
        {
            yield return Message_Deal.IEwaitForEndOfFrame;
            HintManager("注册中...", 1);
        }
        yield return www;
        if (www.isDone && www.error == null)
        {
            JsonData json = JsonMapper.ToObject(www.text);
            www.Dispose();
            JsonData data = json["data"];
            if (json["code"].ToString() == "200")
            {
                HintManager("注册成功，返回登录", 0);
                yield return new WaitForSeconds(1f);
                this.ReturnToLogin(EnumList.EngineType.REGISTER);
            }
            else
            {
                HintManager(data.ToString(), 0);
            }
        }
        else
        {
            HintManager(www.error, 0);
            www.Dispose();
        }
    }
    //InputField验证码
    private bool InputLabel()
    {
        // Passes only when all three fields exist, none is empty and both passwords match; each
        // failure shows its own tip and returns false.
        if (user.gameObject && pass.gameObject && Rpass.gameObject && user.text != string.Empty && pass.text != string.Empty && Rpass.text != string.Empty)
        {
            if (pass.text == Rpass.text)
            {
                return true;
            }
            HintManager("前后密码不一样", 0);
            return false;
        }
        HintManager("帐号/密码不能为空", 0);
        return false;
    }
    //销毁键盘事件
    private void DelKeyTacCtr(Transform trans)
    {
        // Unity defers Destroy to the end of the frame, so these components are still found for
        // the rest of this frame.
        KeyTabCtr[] keyTabCtrs = trans.GetComponentsInChildren<KeyTabCtr>();
        for (int i = 0; i < keyTabCtrs.Length; i++)
        {
            KeyTabCtr component = keyTabCtrs[i].gameObject.GetComponent<KeyTabCtr>();
            UnityEngine.Object.Destroy(component);
        }
    }
    private void LoginSet()
    {
        if (GetTrue())
        {
            SystemEvt.StartCoroutineAction(Login());
        }
        else
        {
            HintManager("帐号/密码不能为空", 0);
        }
    }
    //验证字符为真实确定
    private bool GetTrue()
    {
        if (user.gameObject && pass.gameObject && user.text != string.Empty && pass.text != string.Empty)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 登录服务器
    /// </summary>
    private IEnumerator Login()
    {
        string url = IUrl.login;
        WWWForm mForm = new WWWForm();
        mForm.AddField("username", user.text);
        mForm.AddField("password", pass.text);
        WWW www = new WWW(url, mForm);
        while (!www.isDone)
        {
            yield return Message_Deal.IEwaitForEndOfFrame;
            HintManager("登录中...", 1);
        }
        yield return www;

        if (www.isDone && www.error == null)
        {
            JsonData json = JsonMapper.ToObject(www.text);
            www.Dispose();
            JsonData data = json["data"];
            if (json["code"].ToString() == "100")
            {
                HintManager(data.ToString(), 0);
            }
            else
            {
                LoginSucces.tokens = data.ToString();
                // This check makes the success branch run once: a later completed login finds the
                // state already Main and exits without saving or loading again.
                if (EnumList.m_EngineState != EnumList.EngineType.Main)
                {
                    EnumList.m_EngineState = EnumList.EngineType.Main;
                    // The keys are the input fields' GameObject names, the same keys GetLocalValue
                    // reads when it refills the login form.
                    SaveUPass(user.name, user.text);
                    SaveUPass(pass.name, pass.text);
                    HintManager("登录成功", 0);
                    SuccesInfo(json);
                    // The short wait lets the success tip show before the scene changes; KeyCtr is
                    // unhooked so the login key handling stops once Main loads.
                    yield return new WaitForSeconds(0.1f);
                    SystemEvt.updateEvt -= KeyCtr;
                    SceneManager.LoadScene("Main");
                    yield break;
                }
                else
                    yield break;
            }
        }
        else
        {
            HintManager(www.error, 0);
            www.Dispose();
        }
    }
    /// <summary>
    /// With remember-password on, stores the value under key and sets "auto" to "1". With it off,
    /// only sets "auto" to "0", which leaves earlier stored values in place but makes GetLocalValue
    /// ignore them.
    /// </summary>
    private void SaveUPass(string key, string value)
    {
        switch (_save)
        {
			case UILogin.SavePass.YES:
				{
					PlayerPrefs.SetString(key, value);
					PlayerPrefs.SetString("auto", "1");
					break;
				}
			case UILogin.SavePass.NO:
				{
					PlayerPrefs.SetString("auto", "0");
					break;
				}
        }
    }
    //成功登录输出任务
    private void SuccesInfo(JsonData json)
    {
        // uid is optional in the response; tokens is written from data again, the same value Login
        // already set.
        if (ReadJSON.ContainsKey(json, "uid"))
        {
            LoginSucces.uid = json["uid"].ToString();
        }
        LoginSucces.tokens = json["data"].ToString();
    }

    private void GetInputUI(InputField input, EnumList.EngineType eType)
    {
        // Matches by GameObject name; fields with other names are not tracked and keep their text.
        switch (input.name)
        {
            case "User":
                user = input;
                input.text = GetLocalValue(input.name, eType);
                break;
            case "Pass":
                pass = input;
                input.text = GetLocalValue(input.name, eType);
                break;
            case "Rpass":
                Rpass = input;
                input.text = GetLocalValue(input.name, eType);
                break;
        }
    }
    //查找之前是否保存过
    private string GetLocalValue(string key, EnumList.EngineType eType)
    {
        // Saved values are restored only on the login panel and only while "auto" is "1", so the
        // register panel always starts empty.
        if (eType == EnumList.EngineType.LOGIN)
        {
			if (PlayerPrefs.HasKey(key) && PlayerPrefs.HasKey("auto") && PlayerPrefs.GetString("auto")=="1")
			{
				return PlayerPrefs.GetString(key);
			}
        }
        return string.Empty;
    }

    public void KeyCtr()
    {
        // A Space press in the same frame suppresses all other key handling.
        if (Input.GetKeyDown(KeyCode.Space))
        {
            return;
        }
        // While the common tips window is open, Enter or Tab only closes it, so dismissing a
        // message never also submits or moves focus.
        if (Input.GetKeyUp(KeyCode.Return) || Input.GetKeyUp(KeyCode.Tab) || Input.GetKeyUp(KeyCode.KeypadEnter))
        {
            if (Singleton<UIManager>.Instance.IsPanel("UICommonTips"))
            {
                CommInter.OnCloseWindow(PanelName.UICommonTips, true);
                return;
            }
        }
        if (Input.GetKeyUp(KeyCode.Tab))
        {
            if (EnumList.m_EngineState == EnumList.EngineType.LOGIN)
            {
                // Calls the handler bound by AddListen when the login panel was initialised in the
                // LOGIN state.
                this.LoginTabCt();
            }
            else if (EnumList.m_EngineState == EnumList.EngineType.REGISTER)
            {
                this.RegisterTabCtr();
            }
        }
        else if (Input.GetKeyUp(KeyCode.Return) || Input.GetKeyUp(KeyCode.KeypadEnter))
        {
            if (EnumList.m_EngineState == EnumList.EngineType.LOGIN)
            {
                this.LoginSet();
                return;
            }
            if (Input.GetKeyUp(KeyCode.Return) || Input.GetKeyUp(KeyCode.KeypadEnter))
            {
                if (EnumList.m_EngineState == EnumList.EngineType.REGISTER)
                {
                    this.Register();
                }
            }
        }
    }

    //UI移动、动画处理
    private void MoveOut(EnumList.EngineType eType)
    {
        // Only the login case slides the register panel out; entering the register panel is
        // handled by OnTwwenEnter in ButtonManager.
        if (eType == EnumList.EngineType.LOGIN)
        {
            OnTweenExit(registerPanel, 0.5f, eType);
        }
    }
    //动画开始
    public void OnTwwenEnter(Transform trans, float _time,EnumList.EngineType eType)
    {
        // Slides to minus half the panel width: a width of 800 gives local x -400. SetUpdate(true)
        // lets the tween run regardless of Time.timeScale.
        Tweener tween = trans.DOLocalMoveX(-(trans.GetComponent<RectTransform>().rect.width / 2f), _time);
        tween.SetEase(Ease.InOutCubic);
        tween.SetUpdate(true);
    }
    //动画结束
    public void OnTweenExit(Transform trans, float _time,EnumList.EngineType eType)
    {
        // Moves to one full panel width: a width of 800 gives local x 800.
        Tweener tween = trans.DOLocalMoveX(trans.GetComponent<RectTransform>().rect.width, _time);
        tween.SetEase(Ease.InOutCubic);
        tween.SetUpdate(true);
    }

    //消息管理器
    private void HintManager(string str, int id)
    {
        // id 1 is used for in-progress hints during requests and 0 for results; any other id shows
        // nothing.
        switch (id)
        {
            case 0:
                CommonUtils.SetTips(true, str, false);
                break;
            case 1:
                CommonUtils.SetTips(true, str, true);
                break;
        }
    }
}
