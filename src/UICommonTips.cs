/*
 * A modal message: "m_bg/title", "m_bg/content" and "m_bg/tips" show the texts of UICommonTipData;
 * the buttons "m_bg/btn0" to "m_bg/btn2" (label in their child "Text") are laid out by TipsType,
 * and "m_bg/closeBtn" runs the close callback. Every button closes the message before it runs its
 * callback, so a callback may open another message.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UICommonTips : UIBase
{
    private UICommonTipData mMyData;

    public override bool Init(UIData data)
    {
        mMyData = data as UICommonTipData;
        if (mMyData == null)
            return false;
        transform.Find("m_bg/title").GetComponent<Text>().text = mMyData.tittle;
        transform.Find("m_bg/content").GetComponent<Text>().text = mMyData.tipcontent;
        transform.Find("m_bg/tips").GetComponent<Text>().text = mMyData.tips;

        UICommonTipData d = mMyData;
        switch (d.type)
        {
            case TipsType.softUpdate:
                SetBtn(0, "立即更新", () => { if (d.OnFunc0 != null) d.OnFunc0(); });
                SetBtn(1, null, null);
                SetBtn(2, null, null);
                break;
            case TipsType.saveAndQuit:
                SetBtn(0, "取消", () => { if (d.OnFunc0 != null) d.OnFunc0(); });
                SetBtn(1, "不保存", () => { if (d.OnFunc1 != null) d.OnFunc1(); });
                SetBtn(2, "保存", () => { if (d.OnFunc2 != null) d.OnFunc2(); });
                break;
            case TipsType.sureAndCancel:
                SetBtn(0, "取消", () => { if (d.OnFunc0 != null) d.OnFunc0(); });
                SetBtn(1, "确定", () => { if (d.OnFunc1 != null) d.OnFunc1(); });
                SetBtn(2, null, null);
                break;
        }
        Button closeBtn = transform.Find("m_bg/closeBtn").GetComponent<Button>();
        closeBtn.onClick.RemoveAllListeners();
        closeBtn.onClick.AddListener(() =>
        {
            CommInter.OnCloseWindow(PanelName.UICommonTips);
            if (d.OnClose != null) d.OnClose();
        });
        return true;
    }

    // A null label hides the button.
    private void SetBtn(int index, string label, Action func)
    {
        Button btn = transform.Find("m_bg/btn" + index).GetComponent<Button>();
        btn.gameObject.SetActive(label != null);
        btn.onClick.RemoveAllListeners();
        if (label == null)
            return;
        btn.transform.Find("Text").GetComponent<Text>().text = label;
        btn.onClick.AddListener(() =>
        {
            CommInter.OnCloseWindow(PanelName.UICommonTips);
            func();
        });
    }
}
