/*
 * Stretches the selected pillar to fit the closet or frame beside it. Selection events set obj to
 * the pillar or clear it for other types, and while obj is set RayCheck runs on every update. Rays
 * from the pillar collider's centre along its local left and right axes look for a Closet or Frame
 * collider within about 0.32 units. The pillar's y and z scale are then set so its size matches
 * that collider's scaled size, less the frame's top and bottom boards.
 */
using Alchemy;
using UnityEngine;

public class PillarScale
{
    GameObject obj;
    public PillarScale()
    {
        SelectionMgr.AddSelectionEvtListener(PillarSelected, BoxType.Pillar);
        SelectionMgr.SelectingObjEvt += SelectedObj;
        UFrame.UpdateEvt += Update;
    }

    void Update()
    {
        if (obj)
        {
            RayCheck();
        }
    }

    void SelectedObj(GameObject _obj)
    {
        if (ClosetTools.GetData(_obj).type != BoxType.Pillar)
        {
            obj = null;
        }
        else
        {
            obj = _obj;
        }
    }

    void RayCheck()
    {
        //用射线检测柱子的两个面
        Quaternion origRotation = obj.transform.rotation;
        BoxCollider pillarCol = obj.GetComponent<BoxCollider>();
        Vector3 checkOrigin = obj.transform.TransformPoint(pillarCol.center);
        Ray leftRay = new Ray(checkOrigin, -obj.transform.right);
        Ray rightRay = new Ray(checkOrigin, obj.transform.right);
        RaycastHit leftHit;
        int mask = 1 << ClosetTools.NTL("Closet") | 1 << ClosetTools.NTL("Frame");
        Collider hitObj = null;
        if (Physics.Raycast(leftRay, out leftHit, Mathf.Infinity, mask))
        {
            // A squared distance under 0.1 means the hit is within about 0.32 units of the centre,
            // so only a surface close to the pillar counts; a right hit replaces a left one.
            if ((leftRay.origin - leftHit.point).sqrMagnitude < 0.1f)
            {
                hitObj = leftHit.collider;
            }
        }

        RaycastHit rightHit;
        if (Physics.Raycast(rightRay, out rightHit, Mathf.Infinity, mask))
        {
            if ((rightRay.origin - rightHit.point).sqrMagnitude < 0.1f)
            {
                hitObj = rightHit.collider;
            }
        }
        if (hitObj)
        {
            BoxCollider bc = hitObj.gameObject.GetComponent<BoxCollider>();
            //获取柱子的局部scale
            Vector3 ps = obj.transform.localScale;
            //获取墙内板子的局部scale
            Vector3 bs = hitObj.transform.localScale;
            BoxData bd = ClosetTools.GetData(hitObj.gameObject);
            Vector3 r = Vector3.zero;
            // Only frames subtract the bottom board's depth (z) and the top board's height (y);
            // for closets r stays zero.
            if (bd.type == BoxType.Frame)
            {
                Transform difengban = hitObj.transform.Find("difengban");
                Transform dingfengban = hitObj.transform.Find("top");
                if (difengban)
                {
                    r.z = SpaceAlgrim.GetBoundSize(difengban.gameObject, origRotation).z;
                }
                if (dingfengban)
                {
                    r.y = SpaceAlgrim.GetBoundSize(dingfengban.gameObject, origRotation).y;
                }
            }
            // New scale equals the hit collider's size times its local scale, minus the board
            // size, over the pillar collider's unscaled size: 1 × 2.4 − 0.02 over 1 gives 2.38.
            // The x scale is left as it is.
            ps.z = (bc.size.z * bs.z - r.z) / pillarCol.size.z;
            ps.y = (bc.size.y * bs.y - r.y) / pillarCol.size.y;
            obj.transform.localScale = ps;
        }
    }

    void PillarSelected(GameObject _obj)
    {
        obj = _obj;
    }
}
