/*
 * Opens UICommonTips: title, message and sub-message, the button layout (TipsType), the callback of
 * each button and of the close button. softUpdate: func0 updates. saveAndQuit: func0 cancels,
 * func1 quits without saving, func2 saves and quits. sureAndCancel: func0 cancels, func1 confirms.
 */
public class UICommonTipData : UIData
{
    public delegate void OnFunc0Btn();
    public delegate void OnFunc1Btn();
    public delegate void OnFunc2Btn();
    public delegate void OnCloseBtn();

    public string tittle;
    public string tipcontent;
    public string tips;
    public TipsType type;

    public OnFunc0Btn OnFunc0 { get; private set; }
    public OnFunc1Btn OnFunc1 { get; private set; }
    public OnFunc2Btn OnFunc2 { get; private set; }
    public OnCloseBtn OnClose { get; private set; }

    public UICommonTipData(string tittle, string tipcontent, string tips, TipsType isclosebtn, OnFunc0Btn func0,
        OnFunc1Btn func1 = null, OnFunc2Btn func2 = null, OnCloseBtn closefunc = null)
    {
        this.tittle = tittle;
        this.tipcontent = tipcontent;
        this.tips = tips;
        type = isclosebtn;
        OnFunc0 = func0;
        OnFunc1 = func1;
        OnFunc2 = func2;
        OnClose = closefunc;
    }
}
