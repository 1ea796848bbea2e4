/*
 * Implements a panel that needs no setup and closes itself when its background object is clicked.
 */
using UnityEngine;

public class UIFloorSetting : UIBase {
    public GameObject m_bg;

    public override bool Init(UIData data) {
        return true;
    }

    protected override void Start() {
        base.Start();
        UIEventTriggerListener.Get(m_bg).onClick = OnClose;
    }

    private void OnClose(GameObject go = null) {
        CommInter.OnCloseWindow(PanelName.UIFloorSetting, true);
    }
}
