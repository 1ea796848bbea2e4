/*
 * Snaps a structure object flush to nearby walls. SetObjPos takes four child transforms named "1",
 * "5", "3" and "7" and casts a ray from each (forward, back, right and left) against the wall
 * layer, and every child must exist. The rays run in that order, so each later ray starts from the
 * position earlier snaps left. UpdateP acts only on hits closer than 0.3, moving the object by the
 * gap between the hit point and the child and then aligning it through AttachMgr.SetAnagle. For
 * objects whose name contains "hengliang", the first snap sets JieGouMgr._pingXingAxis to x for
 * forward/back hits or z for right/left hits, but only while it is still none.
 */
using UnityEngine;
using script.common;

public class JieGouAttachMgr {

    #region 吸附设置位置
    public static void SetObjPos(GameObject obj)
    {
        Transform tm = obj.transform.Find("1");
        Transform back = obj.transform.Find("5");
        Transform right = obj.transform.Find("3");
        Transform left = obj.transform.Find("7");

        RaycastHit hit;
        if (Physics.Raycast(tm.position, tm.forward, out hit, float.PositiveInfinity, 1 << LayerMask.NameToLayer("WallLayer")))
        {
            UpdateP(hit, obj, tm.transform.position, "forward", tm.forward);
        }
        RaycastHit backHit;
        if (Physics.Raycast(back.position, -back.forward, out backHit, float.PositiveInfinity, 1 << LayerMask.NameToLayer("WallLayer")))
        {
            UpdateP(backHit, obj, back.transform.position, "back", -back.forward);
        }
        RaycastHit rightHit;
        if (Physics.Raycast(right.position, right.right, out rightHit, float.PositiveInfinity, 1 << LayerMask.NameToLayer("WallLayer")))
        {
            UpdateP(rightHit, obj, right.transform.position,"right", right.right);
        }

        RaycastHit leftHit;
        if (Physics.Raycast(left.position, -left.right, out leftHit, float.PositiveInfinity, 1 << LayerMask.NameToLayer("WallLayer")))
        {
            UpdateP(leftHit, obj, left.transform.position,"left", -left.right);
        }
    }
    static void UpdateP(RaycastHit hit, GameObject obj, Vector3 a1, string str, Vector3 direction)
    {
        if (hit.distance < 0.3f)
        {
            // Shifting by hit.point minus the child position puts that child on the wall: object
            // at (2,0,0), child at (2,0,1) and hit at (2,0,1.2) give (2,0,0.2).
            Vector3 pos = obj.transform.position + hit.point - a1;
            obj.transform.position = pos;
            AttachMgr.SetAnagle(hit, obj, direction, false);

            if (str == "forward" || str == "back")
            {
                if (JieGouMgr._pingXingAxis == JieGouMgr.PingXingAxis.none && obj.name.Contains("hengliang"))
                {
                    JieGouMgr._pingXingAxis = JieGouMgr.PingXingAxis.x;
                }
            }
            else if (str == "right" || str == "left")
            {
                if (JieGouMgr._pingXingAxis == JieGouMgr.PingXingAxis.none && obj.name.Contains("hengliang"))
                {
                    JieGouMgr._pingXingAxis = JieGouMgr.PingXingAxis.z;
                }
            }
        }
    }
    #endregion

}
