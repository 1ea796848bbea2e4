/*
 * The delete bar of the selected structure, hard-decoration piece or cabinet part (CommonUtils.SetDel):
 * its button "m_bg/delBtn" closes the bar and runs the delete callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDel : UIBase
{
    private UIDelData mMyData;

    public override bool Init(UIData data)
    {
        mMyData = data as UIDelData;
        if (mMyData == null)
            return false;
        Button delBtn = transform.Find("m_bg/delBtn").GetComponent<Button>();
        delBtn.onClick.RemoveAllListeners();
        delBtn.onClick.AddListener(OnDel);
        Place();
        return true;
    }

    // On the first opening UIManager puts the panel at the canvas centre after Init.
    protected override void Start()
    {
        base.Start();
        Place();
    }

    private void Place()
    {
        transform.localPosition = mMyData.pos;
    }

    private void OnDel()
    {
        UIDelData data = mMyData;
        CommInter.OnCloseWindow(PanelName.UIDel);
        if (data.onDel != null)
            data.onDel();
    }
}
