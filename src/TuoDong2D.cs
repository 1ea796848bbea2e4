/*
 * Lets the user drag an object on the "Jiaju_roof" layer across the "DiMianLayer" surface in the
 * Top view, and is driven by calling UpdateP once per frame. On a left press over such an object,
 * OnMouseDown stores it in the static select field, records offset and closes CameraCtr.moveCamera
 * so the camera stops reacting to the mouse. While the button is held, OnMouseDrag moves select to
 * the floor hit plus offset at its current height, then calls UpdateLine and AttachMgr.AttachCtr.
 * On release, OnMouseUp records the transform with HistroyRecodMgr and reopens camera movement.
 */
using UnityEngine;
using script.common;

public class TuoDong2D
{

    /// <summary>
    /// Offset from the press hit point to the object's position, added back during drag so the
    /// object keeps its place under the cursor; for example, an object at (2,0,3) pressed at
    /// (1.5,0,3.5) gives (0.5,0,-0.5).
    /// </summary>
    static Vector3 offset;
    /// <summary>
    /// Object being dragged: set in OnMouseDown, then read by the drag, release and UpdateLine
    /// steps.
    /// </summary>
    static GameObject select;
    public static void UpdateP()
    {
        // With the main camera disabled, no input is handled this frame.
        if (Camera.main.enabled == false)
        {
            return;
        }
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        RaycastHit hit;
        // 1 << layer index limits the ray to the "Jiaju_roof" layer, and a press only counts in
        // the Top view.
        if (Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer("Jiaju_roof")) && EnumList.mType == EnumList.ViewType.Top)
        {
            OnMouseDown(hit.transform, hit);
        }
        else if (!Input.GetMouseButton(0) && !Input.GetMouseButtonUp(0))
        {
            /* 无拖拽状态 */
            CameraCtr.moveCamera = CameraCtr.MoveCamera.open;
        }

        // Dragging needs a selected object, the left button held and moveCamera closed, which only
        // OnMouseDown sets here.
        if (select && Input.GetMouseButton(0) && CameraCtr.moveCamera == CameraCtr.MoveCamera.close)//有拖动物体
        {
            Ray floorRay = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit floorHit;
            // If the cursor is off the DiMianLayer surface, the object stays where it was for this
            // frame.
            if (Physics.Raycast(floorRay, out floorHit, Mathf.Infinity, 1 << LayerMask.NameToLayer("DiMianLayer")))
            {
                OnMouseDrag(floorHit);
            }

        }
        if (select && Input.GetMouseButtonUp(0) && CameraCtr.moveCamera == CameraCtr.MoveCamera.close)
        {
            Ray floorRay = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit floorHit;
            Physics.Raycast(floorRay, out floorHit, Mathf.Infinity, 1 << LayerMask.NameToLayer("DiMianLayer"));
            // Release is handled even if the floor ray misses, because OnMouseUp reads the
            // selected object's transform, not the hit.
            OnMouseUp(floorHit);
        }
    }

    private static void OnMouseDown(Transform transform, RaycastHit hit)
    {
        // Only a fresh left press counts, and only while XuanZhuanMgr.swichMgr is 0.
        if (Input.GetMouseButtonDown(0) && hit.transform.gameObject.layer == LayerMask.NameToLayer("Jiaju_roof") && (int)XuanZhuanMgr.swichMgr == 0) //鼠标左键按下，ray射线碰撞到物体
        {
            CommonUtils.SetErrorLog("2D模式下的拖动");
            ModelSelect.SelcecOBJ(hit.transform.gameObject, ModelSelect.ModelType.floor);
            CameraCtr.moveCamera = CameraCtr.MoveCamera.close;
            JieGouRayline.cancleUpdate = JieGouRayline.CancleUpdate.open;
            JieGouRayline.InitMgr(true);
            // The same object is stored both in select and in MBaseEvent.Instane.CubeObj.
            MBaseEvent.Instane.CubeObj = select = transform.gameObject;
            offset = transform.position - hit.point; //计算位置差
        }
    }
    private static void OnMouseDrag(RaycastHit hit)
    {
        if ((int)XuanZhuanMgr.swichMgr == 0)
        {
            // For example, a floor hit at (4,0,1) plus offset (0.5,0,-0.5) gives (4.5,0,0.5); y is
            // then replaced so the object slides at its own height.
            Vector3 position = hit.point + offset; //计算最终位置
            position.y = select.transform.position.y;
            if (select)
            {
                select.transform.position = position;
                UpdateLine();
                AttachMgr.AttachCtr(select.transform.gameObject,1 << LayerMask.NameToLayer("WallLayer"), select.transform.forward, true, 0.15f);

            }
        }
    }


    /// <summary>
    /// In the ThreeD or Top view, when the object has an "a0" child, casts rays from the object's
    /// position along a0's forward, right, back and left against WallLayer and checks whether each
    /// hit collider's name contains "cube".
    /// </summary>
    public static void UpdateLine()
    {
        if (select)
        {
            if (EnumList.mType == EnumList.ViewType.ThreeD || EnumList.mType == EnumList.ViewType.Top)//三维视角和顶视图
            {
                if(select.transform.Find("a0")!=null)
                {
                    var trans11 = select.transform.Find("a0");//存储a0点的点
                    RaycastHit hit;
                    if (Physics.Raycast(select.transform.position, trans11.forward, out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer("WallLayer")))
                    {
                        var tagName = hit.collider.name;
                        if (tagName.Contains("cube"))
                        {
                            var trans10 = select.transform.Find("a0");//存储a0点的点
                        }
                    }
                    RaycastHit rightHit;
                    if (Physics.Raycast(select.transform.position, trans11.right, out rightHit, Mathf.Infinity, 1 << LayerMask.NameToLayer("WallLayer")))
                    {
                        var tagName = rightHit.collider.name;
                        if (tagName.Contains("cube"))
                        {
                            var trans16 = select.transform.Find("a3");//存储a3点的点
                        }
                    }
                    RaycastHit backHit;
                    if (Physics.Raycast(select.transform.position, -trans11.forward, out backHit, Mathf.Infinity, 1 << LayerMask.NameToLayer("WallLayer")))
                    {
                        var tagName = backHit.collider.name;
                        if (tagName.Contains("cube"))
                        {
                            var trans14 = select.transform.Find("a1");//存储a1点的点
                        }
                    }
                    RaycastHit leftHit;
                    if (Physics.Raycast(select.transform.position, -trans11.right, out leftHit, Mathf.Infinity, 1 << LayerMask.NameToLayer("WallLayer")))
                    {
                        var tagName = leftHit.collider.name;
                        if (tagName.Contains("cube"))
                        {
                            var trans15 = select.transform.Find("a2");//存储a2点的点
                        }
                    }
                }
                
            }
        }
    }
    private static void OnMouseUp(RaycastHit hit)
    {

        if (Input.GetMouseButtonUp(0) && select)
        {
            var tranpos = select.transform.position;
            var tranpos1 = select.transform.localScale;
            var tranpos2 = select.transform.eulerAngles;

            // The selected object must carry a ModelInfo, whose json and type go into the history
            // record together with the current position, scale and Euler angles.
            ModelInfo info = select.transform.GetComponent<ModelInfo>();
            HistroyRecodMgr.RecodData(select.name, null, info.info.json, "1", null, tranpos, tranpos1, tranpos2, info.info.type, HistroyRecodMgr.MgrType.normal);
        }
        // Camera movement is reopened in the ThreeD and Top views whether or not a left release
        // was seen.
        if (EnumList.mType == EnumList.ViewType.ThreeD || EnumList.mType == EnumList.ViewType.Top)//三维视角和顶视图
        {
            if (CameraCtr.moveCamera == CameraCtr.MoveCamera.close)
            {
                CameraCtr.moveCamera = CameraCtr.MoveCamera.open;
            }
        }
    }
}
