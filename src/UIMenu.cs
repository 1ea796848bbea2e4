/*
 * The menu of a selected door or window, at the point UIMenuData gives: "m_bg/name", "m_bg/price"
 * and "m_bg/size" show the good; "m_bg/rotateBtn" and "m_bg/delBtn" call the rotate and delete
 * actions ("m_bg/otherBtn" the further one, hidden when there is none). The door or window closes
 * the menu when it is deleted or unselected.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMenu : UIBase
{
    private UIMenuData mMyData;

    public override bool Init(UIData data)
    {
        mMyData = data as UIMenuData;
        if (mMyData == null)
            return false;
        EnumList.TipsData info = mMyData.data;
        transform.Find("m_bg/name").GetComponent<Text>().text = info != null ? info.m_name : string.Empty;
        transform.Find("m_bg/price").GetComponent<Text>().text = info != null ? info.m_price : string.Empty;
        transform.Find("m_bg/size").GetComponent<Text>().text = info != null ? info.m_size : string.Empty;

        UIMenuData d = mMyData;
        Button rotateBtn = transform.Find("m_bg/rotateBtn").GetComponent<Button>();
        rotateBtn.onClick.RemoveAllListeners();
        rotateBtn.onClick.AddListener(() => { if (d.rotate != null) d.rotate(); });
        Button delBtn = transform.Find("m_bg/delBtn").GetComponent<Button>();
        delBtn.onClick.RemoveAllListeners();
        delBtn.onClick.AddListener(() =>
        {
            if (d.del != null) d.del();
            else CommInter.OnCloseWindow(PanelName.UIMenu);
        });
        Button otherBtn = transform.Find("m_bg/otherBtn").GetComponent<Button>();
        otherBtn.gameObject.SetActive(d.other != null);
        otherBtn.onClick.RemoveAllListeners();
        otherBtn.onClick.AddListener(() => { if (d.other != null) d.other(); });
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
        transform.localPosition = new Vector3(mMyData.pos.x, mMyData.pos.y, 0);
    }
}
