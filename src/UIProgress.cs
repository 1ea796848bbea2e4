/*
 * Shows loading progress. Start finds the label, bar and raw image, starts a coroutine that fills
 * the image from the AdvertisingSpace list, and subscribes to OnProgress. Each message sets the
 * bar fill and a rounded percentage, so 0.456 shows 46%. OnDestroy removes the handler.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIProgress : UIBase
{

    Text m_text;
    Image m_barImg;
    RawImage m_sp;

    public override bool Init(UIData data)
    {
        return true;
    }

    protected override void Start()
    {
        base.Start();
        m_text = transform.Find("label").GetComponent<Text>();
        m_barImg = transform.Find("bar").GetComponent<Image>();
        m_sp = transform.Find("RawImage").GetComponent<RawImage>();
        script.common.SystemEvt.StartCoroutineAction(FunctionInterFace.GetAdSpList(script.common.IUrl.AdvertisingSpace, 12, m_sp,null));
        GameMessage<MessageDef.OnProgress>.msgHandler += OnProgressRate;
    }


    protected override void OnDestroy()
    {
        base.OnDestroy();
        GameMessage<MessageDef.OnProgress>.msgHandler -= OnProgressRate;
    }

    void OnProgressRate(MessageDef.OnProgress arg)
    {
        m_barImg.fillAmount = arg.arg_progressRate;
        m_text.text = Mathf.Round(arg.arg_progressRate * 100) + "%";
    }
}
