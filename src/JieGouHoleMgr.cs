/*
 * Component added to each new hole that forwards 2D mouse drag and release to JieGouAddHole.
 * Mouse-down only performs the UI and view checks, and release is forwarded with no checks. While
 * the hole is at rest (ctrType MOUSE_UP) in 2D, Update refreshes its bounds every frame.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class JieGouHoleMgr : MonoBehaviour {

    private void OnMouseDown()
    {
        if (EventSystem.current.IsPointerOverGameObject())
            return;
        if (EnumList.mType != EnumList.ViewType.TwoD)
        {
            return;
        }
    }

    private void OnMouseDrag()
    {
        if (EventSystem.current.IsPointerOverGameObject())
            return;
        if (EnumList.mType != EnumList.ViewType.TwoD)
        {
            return;
        }
        JieGouAddHole.OnDrag();
    }

    void OnMouseUp()
    {
        JieGouAddHole.OnUp();
    }

    private void Update()
    {
        ////只有静止时才会检测是否碰撞
        if (EnumList.mType == EnumList.ViewType.TwoD)
        {
            if(JieGouAddHole.ctrType == JieGouAddHole.CtrType.MOUSE_UP)
            {
                DragRectMgr.GetTwoBoundPos(this.transform.gameObject);
            }
        }
    }
}
