/*
 * Tag panel base whose toggles each dispatch an OnTagTogg message carrying the changed toggle;
 * subclasses override OnClose.
 */
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class UITagBase : UIBase
{
    public Button m_closeBtn;
    public Toggle[] m_togg;
    public GridLayoutGroup m_grid;
    public GameObject m_qigeObj;

    public override bool Init(UIData data)
    {
        return true;
    }

    protected override void Start()
    {
        base.Start();

        m_closeBtn.onClick.AddListener(OnClose);

        for (int i = 0; i < m_togg.Length; i++)
        {
            // A fresh copy per iteration, so each listener sends its own toggle rather than a
            // shared loop value.
            Toggle temp = m_togg[i];
            temp.onValueChanged.RemoveAllListeners();
            temp.onValueChanged.AddListener((bool a) =>
            {
                GameMessage<MessageDef.OnTagTogg>.Dispatch(new MessageDef.OnTagTogg { arg_togg = temp });
            });
        }
    }
    public virtual void OnClose()
    {

    }
}
