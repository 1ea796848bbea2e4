/*
 * Panel with two buttons under its grid child that broadcast reset and delete messages for the
 * medallion; the grid moves to positions sent in OnParquet messages. Init always returns true, so
 * OpenWindow always keeps the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMedallionReset : UIBase
{

    Transform trans;
    Button deleteBtn;
    Button resetBtn;


    Transform gridTrans;
    // Use this for initialization
    public override bool Init(UIData data)
    {
        return true;
    }


    protected override void Start()
    {
        base.Start();
        trans = this.gameObject.transform;
        gridTrans = trans.Find("grid");
        resetBtn = trans.Find("grid/resetBtn").GetComponent<Button>();
        deleteBtn = trans.Find("grid/deleteBtn").GetComponent<Button>();
        resetBtn.onClick.AddListener(OnReset);
        deleteBtn.onClick.AddListener(OnDelete);
        // Subscribed in Start and removed in OnDestroy, so a destroyed panel stops receiving
        // OnParquet.
        GameMessage<MessageDef.OnParquet>.msgHandler += Onparquet;
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        GameMessage<MessageDef.OnParquet>.msgHandler -= Onparquet;
    }

    void Onparquet(MessageDef.OnParquet arg)
    {
        // The position is applied as the grid's anchoredPosition, relative to its anchors.
        gridTrans.GetComponent<RectTransform>().anchoredPosition = arg.po;
    }
    void OnDelete()
    {
        GameMessage<MessageDef.OnDestroyMedalion>.Dispatch(new MessageDef.OnDestroyMedalion { });
    }
    void OnReset()
    {
        GameMessage<MessageDef.OnResetMedalion>.Dispatch(new MessageDef.OnResetMedalion { });
    }
}
