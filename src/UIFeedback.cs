/*
 * Implements a feedback panel: the user picks one of three categories with toggles, types text and
 * sends it to a server. The toggle callbacks only record the last category switched on in type.
 * Submit reads the input, maps the category to a title string and starts a coroutine on
 * SystemEvt's runner. The coroutine posts token, uid, title, content and local time as a form.
 * Only a response whose JSON code field reads "200" closes the panel with a success tip; every
 * other outcome shows a failure tip.
 */
using System.Collections;
using LitJson;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIFeedback : UIBase
{
    public Button closeBtn;
    public Toggle wentiBtn;
    public Toggle gaishanBtn;
    public Toggle otherBtn;
    public Button submitBtn;
    public InputField m_input;
    /// <summary>
    /// Defaults to WenTi, so submitting without touching any toggle still sends the "反馈问题" title.
    /// </summary>
    public FeedBackType type = FeedBackType.WenTi;

    public override bool Init(UIData data)
    {
        return true;
    }

    protected override void Start()
    {
        base.Start();
        closeBtn.onClick.AddListener(OnClose);
        // Each toggle acts only when switched on; switch-off events are ignored, so type keeps
        // whichever category was last turned on.
        wentiBtn.onValueChanged.AddListener((m_ison) => {
            OnWenti(m_ison);
        });
        gaishanBtn.onValueChanged.AddListener((m_ison) =>
        {
            OnGaiShan(m_ison);
        });
        otherBtn.onValueChanged.AddListener((m_ison) =>
        {
            OnOther(m_ison);
        });
        submitBtn.onClick.AddListener(OnSubmit);
    }

    void OnSubmit()
    {
        string content = m_input.text;
        // Empty text returns silently with no tip; whitespace-only text is not empty and is still
        // sent.
        if (content == string.Empty)
        {
            return;
        }
        SubmitInfo(type, content);
    }

    private void OnClose()
    {
        CommInter.OnCloseWindow(PanelName.UIFeedback, true);
    }

    private void OnOther(bool m_ison)
    {
        if (m_ison) {
            type = FeedBackType.Other;
        }
    }

    private void OnGaiShan(bool m_ison)
    {
        if (m_ison) {
            type = FeedBackType.GaiShan;
        }
    }

    private void OnWenti(bool m_ison)
    {
        if (m_ison) {
            type = FeedBackType.WenTi;
        }
    }

    /**
     * 提交反馈信息
     */
    public void SubmitInfo(FeedBackType _type, string content)
    {
        // An enum value outside the three cases leaves title empty, and the request is still sent
        // with that empty title.
        string title = string.Empty;
        switch (_type)
        {
            case FeedBackType.WenTi:
                title = "反馈问题";
                break;
            case FeedBackType.GaiShan:
                title = "改善建议";
                break;
            case FeedBackType.Other:
                title = "其他";
                break;
        }
        script.common.SystemEvt.StartCoroutineAction(SubmitSuggestion(title, content));
    }

    /// <summary>
    /// 反馈建议
    /// </summary>
    /// <param name="title"></param>
    /// <param name="content"></param>
    /// <returns></returns>
    private IEnumerator SubmitSuggestion(string title, string content)
    {
        WWWForm form = new WWWForm();
        form.AddField("token", script.loginRegister.LoginSucces.tokens);
        form.AddField("uid", script.loginRegister.LoginSucces.uid);
        form.AddField("title", title);
        form.AddField("content", content);
        // The client's local clock, formatted as year-month-day and 24-hour time.
        form.AddField("time", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));

        WWW www = new WWW(script.common.IUrl.MakeComplaints, form);
        yield return www;
        // Only a finished request with no error reaches JSON parsing; the code field is compared
        // as text, so a numeric 200 and a string "200" both match.
        if (www.isDone && www.error == null)
        {
            JsonData obj = JsonMapper.ToObject(www.text);
            if (obj["code"].ToString() == "200")
            {
                // On success the panel closes and then the tip shows; on failure the panel stays
                // open with the text still in the input.
                OnClose();
                CommonUtils.SetTips(true, "提交反馈意见成功", false);
            }
            else
            {
                CommonUtils.SetTips(true, "提交反馈意见失败", false);
            }
        }
        else
        {
            CommonUtils.SetTips(true, "提交反馈意见失败", false);
        }
        // Reached on all three result paths, so the request is disposed whatever the outcome.
        www.Dispose();
    }
}
