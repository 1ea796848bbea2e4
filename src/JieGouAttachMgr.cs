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
        RaycastHit hit2;
        if (Physics.Raycast(back.position, -back.forward, out hit2, float.PositiveInfinity, 1 << LayerMask.NameToLayer("WallLayer")))
        {
            UpdateP(hit2, obj, back.transform.position, "back", -back.forward);
        }
        RaycastHit hit3;
        if (Physics.Raycast(right.position, right.right, out hit3, float.PositiveInfinity, 1 << LayerMask.NameToLayer("WallLayer")))
        {
            UpdateP(hit3, obj, right.transform.position,"right", right.right);
        }

        RaycastHit hit4;
        if (Physics.Raycast(left.position, -left.right, out hit4, float.PositiveInfinity, 1 << LayerMask.NameToLayer("WallLayer")))
        {
            UpdateP(hit4, obj, left.transform.position,"left", -left.right);
        }
    }
    static void UpdateP(RaycastHit hit, GameObject obj, Vector3 a1, string str, Vector3 direction)
    {
        if (hit.distance < 0.3f)
        {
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
