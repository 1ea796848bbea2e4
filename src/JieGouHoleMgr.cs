using UnityEngine;
using UnityEngine.EventSystems;

public class JieGouHoleMgr : MonoBehaviour {

    private void OnMouseDown()
    {
        if (EventSystem.current.IsPointerOverGameObject())
            return;
        if (EnumList.mType != MBaseEvent.MType.NULL)
        {
            return;
        }
    }

    private void OnMouseDrag()
    {
        if (EventSystem.current.IsPointerOverGameObject())
            return;
        if (EnumList.mType != MBaseEvent.MType.NULL)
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
        if (EnumList.mType == MBaseEvent.MType.NULL)
        {
            if(JieGouAddHole.ctrType == JieGouAddHole.CtrType.MOUSE_UP)
            {
                DragRectMgr.GetTwoBoundPos(this.transform.gameObject);
            }
        }
    }
}
