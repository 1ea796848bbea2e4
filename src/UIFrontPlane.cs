/*
 * Implements a wall-picking mode for a front view. Start switches the main camera to an
 * orthographic top-down view over the house center and hides the YiGuiViewCtr drag rect, drag bar
 * and top camera. It then hooks RayCheck to the per-frame update event. RayCheck raycasts against
 * WallLayer and tints the hovered wall light blue, the clicked wall deeper blue and others grey
 * through material slot 5. Confirm sets the camera back to perspective at mid wall height; cancel
 * reapplies the earlier view mode. Both unhook RayCheck and grey the selection before closing.
 */
using Alchemy;
using UnityEngine;
using UnityEngine.UI;

public class UIFrontPlane : UIBase {
    public Button m_sureBtn;
    public Button m_cancleBtn;

    /// <summary>
    /// 当前获得的物体
    /// </summary>
    private GameObject overObj;
    private GameObject clickObj;

    /// <summary>
    /// 是否当前队获取
    /// </summary>
    public int clickState = 0;
    public override bool Init(UIData data) {
        return true;
    }

    protected override void Start() {
        base.Start();
        // Confirm stays disabled until RayCheck records a click on a wall.
        m_sureBtn.interactable = false;
        m_sureBtn.onClick.AddListener(OnSure);
        m_cancleBtn.onClick.AddListener(OnCancle);
        OnInit();
    }

    private void OnInit() {
        Camera.main.GetComponent<Camera3D>().enabled = false;
        Camera.main.orthographic = true;
        Camera.main.orthographicSize = 15;
        Camera.main.clearFlags = CameraClearFlags.Depth;
        Camera.main.depth = 0;
        Camera.main.transform.position = DrawHouseUnit.unique.Center(DHConfig.wallHeight);
        Camera.main.transform.eulerAngles = new Vector3(90, 0, 0);
        // The camera controller is added only if the main camera does not already have one.
        if (!Camera.main.GetComponent<YiGuiCamerCtr>()) {
            Camera.main.gameObject.AddComponent<YiGuiCamerCtr>();
        }
        YiGuiViewCtr.dragRect.SetActive(false);
        YiGuiViewCtr.dragBar.SetActive(false);
        YiGuiViewCtr.topCamera.SetActive(false);
        // Both SureFront and CancleFront remove this handler, so RayCheck runs only while the
        // panel is in use.
        script.common.SystemEvt.updateEvt += RayCheck;
    }
    private void OnCancle() {
        CancleFront();
    }
    private void OnSure() {
        SureFront();
    }
    /// <summary>
    /// 确认正视图
    /// </summary>
    public void SureFront() {
        script.common.SystemEvt.updateEvt -= RayCheck;

        Camera.main.orthographic = false;
        Camera.main.clearFlags = CameraClearFlags.SolidColor;
        Camera.main.depth = -1;
        Camera.main.transform.eulerAngles = new Vector3(0, 0, 0);

        Vector3 pos = DrawHouseUnit.unique.Center(DHConfig.wallHeight);
        // Camera sits at half the wall height looking level; with a wall height of 3 that is y
        // 1.5.
        pos.y = DHConfig.wallHeight / 2f;
        Camera.main.transform.position = pos;

        YiGuiViewCtr.topCamera.SetActive(true);
        YiGuiViewCtr.dragRect.SetActive(true);
        YiGuiViewCtr.dragBar.SetActive(true);
        if (!YiGuiViewCtr.topCamera) {
            YiGuiViewCtr.topCamera = YiGuiViewCtr.CreateTopCam(DrawHouseUnit.unique.Center(DHConfig.wallHeight), Vector3.zero);
        } else {
            YiGuiViewCtr.topCamera.SetActive(true);
            YiGuiViewCtr.topCamera.GetComponent<Camera>().orthographic = true;
            YiGuiViewCtr.topCamera.transform.position = DrawHouseUnit.unique.Center(DHConfig.wallHeight);
            YiGuiViewCtr.topCamera.transform.eulerAngles = new Vector3(90, 0, 0);
            if (YiGuiViewCtr.topCamera.GetComponent<Camera3D>()) {
                YiGuiViewCtr.topCamera.GetComponent<Camera3D>().enabled = false;
            }
            if (!YiGuiViewCtr.topCamera.GetComponent<YiGuiCamerCtr>()) {
                YiGuiViewCtr.topCamera.AddComponent<YiGuiCamerCtr>();
            }
        }
        m_sureBtn.interactable = false;
        if (clickObj) {
            // Returns the chosen wall to grey (120, 120, 120) so no highlight remains after
            // leaving the mode.
            clickObj.GetComponent<Renderer>().materials[5].SetColor("_Color", new Color32(120, 120, 120, 255));
        }
        OnClose();
    }

    /// <summary>
    /// 取消正视图
    /// </summary>
    public void CancleFront() {
        script.common.SystemEvt.updateEvt -= RayCheck;

        Camera.main.clearFlags = CameraClearFlags.SolidColor;
        Camera.main.depth = -1;

        YiGuiViewCtr.topCamera.SetActive(true);
        YiGuiViewCtr.dragRect.SetActive(true);
        YiGuiViewCtr.dragBar.SetActive(true);
        if (clickObj) {
            clickObj.GetComponent<Renderer>().materials[5].SetColor("_Color", new Color32(120, 120, 120, 255));
        }
        // stateValue 1 restores the 3D view and 0 the top view; any other value leaves the view as
        // it is.
        if (YiGuiViewCtr.stateValue == 1) {
            Alchemy.UFrame.IsPatternEvt(EnumList.YiGuiView.SanD);
        } else if (YiGuiViewCtr.stateValue == 0) {
            Alchemy.UFrame.IsPatternEvt(EnumList.YiGuiView.Top);
        }
        OnClose();
    }


    private void RayCheck() {
        // Dragging is switched off every frame while this mode is active.
        YiGuiViewCtr.dragAble = YiGuiViewCtr.DragAble.close;
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;

        // The mask is 1 shifted by the WallLayer index, so only colliders on that layer are hit.
        if (Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer("WallLayer"))) {
            // When the pointer moves to another wall, the previous hovered wall goes back to grey
            // unless it is the selected one.
            if (overObj && overObj != hit.transform.gameObject && overObj != clickObj) {
                overObj.GetComponent<Renderer>().materials[5].SetColor("_Color", new Color32(120, 120, 120, 255));
            }
            overObj = hit.transform.gameObject;
            // A click greys the old selection, marks the new one deeper blue and enables confirm.
            if (Input.GetMouseButtonDown(0)) {
                if (clickObj) {
                    clickObj.GetComponent<Renderer>().materials[5].SetColor("_Color", new Color32(120, 120, 120, 255));
                }
                clickState = 1;
                clickObj = hit.transform.gameObject;
                m_sureBtn.interactable = true;
                clickObj.GetComponent<Renderer>().materials[5].SetColor("_Color", new Color32(62, 130, 247, 255));

            }
            // The hovered wall is tinted light blue unless it is the selection; before any click
            // every hovered wall is tinted.
            if (clickObj && clickObj != overObj) {

                overObj.GetComponent<Renderer>().materials[5].SetColor("_Color", new Color32(159, 195, 255, 255));
            } else if (clickState == 0) {
                overObj.GetComponent<Renderer>().materials[5].SetColor("_Color", new Color32(159, 195, 255, 255));
            }
        } else if (clickState == 0 && overObj) {
            overObj.GetComponent<Renderer>().materials[5].SetColor("_Color", new Color32(120, 120, 120, 255));

        } else if (clickState == 1 && clickObj) {
            if (overObj != clickObj) {
                overObj.GetComponent<Renderer>().materials[5].SetColor("_Color", new Color32(120, 120, 120, 255));
            }

        }
    }

    private void OnClose() {
        CommInter.OnCloseWindow(PanelName.UIFrontPlane, true);
    }
}
