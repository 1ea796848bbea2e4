/*
 * The right-click menu of a wall, floor, roof or region: buttons "m_bg/func1" to "m_bg/func5",
 * one per callback of Comm_TipsData, shown only where the callback is set. A pick hides the menu
 * (it is reopened for the next right click) and runs the callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Comm_Tips : UIBase
{
    private Comm_TipsData mMyData;

    public override bool Init(UIData data)
    {
        mMyData = data as Comm_TipsData;
        if (mMyData == null)
            return false;
        Place();
        for (int i = 0; i < mMyData.funcs.Length; i++)
        {
            Action func = mMyData.funcs[i];
            Button btn = transform.Find("m_bg/func" + (i + 1)).GetComponent<Button>();
            btn.gameObject.SetActive(func != null);
            btn.onClick.RemoveAllListeners();
            btn.onClick.AddListener(() =>
            {
                CommInter.OnCloseWindow(PanelName.Comm_Tips, false);
                func();
            });
        }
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
