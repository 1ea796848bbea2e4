/*
 * Drags a wall item across wall surfaces. A press selects the item and stores its vertical offset
 * from the wall hit. While the left button is held, the item moves to the hit point with that
 * offset, and AttachMgr.SetAnagle turns it using the hit. Release unlocks the camera and records
 * the item through TuoDongFloor.Record.
 */
using script.common;
using UnityEngine;

/// <summary>
/// 墙面家具：按下选中，按住沿墙面拖动并朝向墙的法线，抬起记录历史
/// </summary>
public class TuoDongQiangMian : MonoBehaviour
{
    private bool draging;
    private float offsetY;

    void OnMouseDown()
    {
        // Unlike the floor handler, an active tool does not block the press.
        if (ShareFunction.CheckGuiRaycastObjects())
            return;
        TuoDongFloor.Select(gameObject, ModelSelect.ModelType.cubeFace);
        RaycastHit hit;
        offsetY = WallHit(out hit) ? transform.position.y - hit.point.y : 0;
        draging = true;
        CameraCtr.moveCamera = CameraCtr.MoveCamera.close;
    }

    void Update()
    {
        if (!draging)
            return;
        if (!Input.GetMouseButton(0))
        {
            draging = false;
            CameraCtr.moveCamera = CameraCtr.MoveCamera.open;
            TuoDongFloor.Record(gameObject);
            return;
        }
        RaycastHit hit;
        if (WallHit(out hit))
        {
            // X and z follow the hit point exactly, and only y keeps the stored offset.
            transform.position = new Vector3(hit.point.x, hit.point.y + offsetY, hit.point.z);
            AttachMgr.SetAnagle(hit, gameObject, transform.forward, false);
        }
    }

    static bool WallHit(out RaycastHit hit)
    {
        hit = new RaycastHit();
        if (Camera.main == null)
            return false;
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        return Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << LyMgr.L_WallLayer);
    }
}
