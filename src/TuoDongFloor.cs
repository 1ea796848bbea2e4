/*
 * Drags a floor item with the mouse. A press selects the item and stores the offset from the floor
 * hit to its pivot. While the left button is held, Update moves the item each frame. On release it
 * unlocks the camera, records history and shows the tool bar. The camera stays locked during the
 * drag so the same mouse motion does not also move the view. Select and Record are shared with the
 * wall and door/window handlers.
 */
using script.common;
using UnityEngine;

/// <summary>
/// 地面家具：按下选中，按住沿地面拖动，抬起记录历史
/// </summary>
public class TuoDongFloor : MonoBehaviour
{
    private bool draging;
    private Vector3 offset;

    void OnMouseDown()
    {
        // Presses over UI, or while a tool is active, neither select nor drag the item.
        if (ShareFunction.CheckGuiRaycastObjects() || GameTool.GameToolCtr.enterTool)
            return;
        OnMouseDownFun();
    }

    /// <summary> 开始拖动(鼠标按下或手柄抓取) </summary>
    public void OnMouseDownFun()
    {
        Select(gameObject, ModelSelect.ModelType.floor);
        RaycastHit hit;
        // The offset stops the pivot from jumping under the cursor. For example, a pivot at
        // (2,0,3) with a hit at (1.5,0,3) gives an offset of (0.5,0,0). With no floor hit the
        // offset is zero.
        offset = FloorHit(out hit) ? transform.position - hit.point : Vector3.zero;
        draging = true;
        CameraCtr.moveCamera = CameraCtr.MoveCamera.close;
    }

    void Update()
    {
        if (!draging)
            return;
        // Release is detected by polling in Update, so it is caught even when the mouse is let go
        // off the object.
        if (!Input.GetMouseButton(0))
        {
            draging = false;
            CameraCtr.moveCamera = CameraCtr.MoveCamera.open;
            Record(gameObject);
            GameTool.GameToolCtr.ActiveTool(transform); // 抬起后显示旋转/升降工具(按下时场景点击会把它关掉)
            return;
        }
        RaycastHit hit;
        if (FloorHit(out hit))
        {
            Vector3 pos = hit.point + offset;
            // The item keeps its own height and slides at that level instead of taking the y of
            // the hit.
            pos.y = transform.position.y;
            transform.position = pos;
        }
    }

    static bool FloorHit(out RaycastHit hit)
    {
        hit = new RaycastHit();
        if (Camera.main == null)
            return false;
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        // Only the two floor layers are tested, so other furniture under the cursor does not catch
        // the ray.
        return Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << LyMgr.L_FloorLayer | 1 << LyMgr.L_DiMianLayer);
    }

    /// <summary> 选中家具(属性面板、工具条) </summary>
    public static void Select(GameObject obj, ModelSelect.ModelType type)
    {
        CommData.m_seleObject = obj;
        ModelSelect.SelcecOBJ(obj, type);
    }

    /// <summary> 记录拖动后的位置 </summary>
    public static void Record(GameObject obj)
    {
        ModelInfo info = obj.GetComponent<ModelInfo>();
        // Objects without ModelInfo are not written to history.
        if (info == null)
            return;
        HistroyRecodMgr.RecodData(obj.name, null, info.info.json, "1", null, obj.transform.position, obj.transform.localScale, obj.transform.eulerAngles, info.info.type, HistroyRecodMgr.MgrType.normal);
    }
}
