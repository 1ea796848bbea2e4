/*
 * Lets the user drag one end handle of a door or window along the object's own direction while the
 * other end stays put. The handle's DWinfo must be assigned. During the drag the root node moves
 * so the midpoint follows, the length is set with a 0.3 floor, and the hole is recalculated each
 * step. On release DWMng.Refit rebuilds the hole.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 门窗端点拖拽：另一端不动，沿门窗方向拉伸长度，松开后重新开洞
/// </summary>
public class DWPointDrag : MonoBehaviour
{
    public DWinfo dWinfo;
    private static readonly float minLength = 0.3f;
    private bool draging;

    void Awake()
    {
        // A collider is added only if there is none: a thin box reaching well above the wall, so
        // the handle can be picked from above.
        if (GetComponents<Collider>().Length == 0)
        {
            BoxCollider box = gameObject.AddComponent<BoxCollider>();
            box.size = new Vector3(0.2f, (DHConfig.wallHeight + 0.2f) * 2, 0.2f);
        }
    }

    void OnMouseDown()
    {
        // A press over UI starts no drag. Otherwise camera movement is locked until release.
        draging = !EventSystem.current.IsPointerOverGameObject();
        if (draging)
            CameraCtr.moveCamera = CameraCtr.MoveCamera.close;
    }

    void OnMouseDrag()
    {
        if (!draging || dWinfo == null || Camera.main == null)
            return;
        RaycastHit hit;
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        if (!Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << LyMgr.L_FloorLayer | 1 << LyMgr.L_DiMianLayer))
            return;
        // The length is the floor hit projected onto the line from the fixed end to this one. With
        // the fixed end at x = 0 pointing along +x, a hit at (1.2, 0.4) gives 1.2 and a new
        // midpoint at 0.6. A hit behind the fixed end gives 0.3.
        Transform other = transform == dWinfo.p0 ? dWinfo.p1 : dWinfo.p0;
        Vector3 dir = transform.position - other.position;
        dir.y = 0;
        dir.Normalize();
        Vector3 d = hit.point - other.position;
        d.y = 0;
        float length = Mathf.Max(Vector3.Dot(d, dir), minLength);
        Vector3 mid = (dWinfo.p0.position + dWinfo.p1.position) / 2;
        Vector3 newMid = other.position + dir * length / 2;
        // Only x and z move, so the root node keeps its height.
        dWinfo.transform.parent.position += new Vector3(newMid.x - mid.x, 0, newMid.z - mid.z);
        dWinfo.SetLength(length);
        if (dWinfo.wall != null)
            dWinfo.CalcHole(dWinfo.wall, dWinfo.wall);
    }

    void OnMouseUp()
    {
        if (draging)
        {
            // The hole is rebuilt and the camera unlocked only if this press started a drag.
            DWMng.Refit(dWinfo);
            CameraCtr.moveCamera = CameraCtr.MoveCamera.open;
        }
        draging = false;
    }
}
