/*
 * Works out the free space around a dragged cabinet part and resizes the part to fill it.
 * RangeCalculate casts a ray from the mouse to find the cabinet under the cursor. RayCheck then
 * casts six rays from the dragged object along that cabinet's rotated axes. GetSpaceAndCenter
 * turns the hits into a span and centre, using the cabinet's own faces where a ray misses or hits
 * something outside the cabinet. The result is kept in the static _sas and the cabinet hit in
 * cloHit; Resize reads both, so it must follow a RangeCalculate call for the same drag. RoByMtx
 * converts between world and cabinet-rotated frames throughout.
 */
using UnityEngine;
using System;

namespace Alchemy
{
    /// <summary>
    /// 柜子增删板放大缩小空间 算法类
    /// </summary>
    public class SpaceAlgrim
    {
        //算法类实例
        private static SpaceAndSize _sas;

        //获取算法类实例
        public static SpaceAndSize SAS {
            // Holds whatever the most recent successful RangeCalculate stored; it stays null until
            // then and is not cleared when a later mouse raycast misses.
            get { return _sas; }
        }

        // 柜子碰撞
        private static RaycastHit cloHit;

        //计算拖拽物体所在的空间范围
        public static CheckData RangeCalculate(GameObject checkObj)
        {
            BoxData bd = ClosetTools.GetData(checkObj);
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            //射线检测
            int cloMask = 0;
            // The mask decides which parts can act as the container: floor-standing and frame
            // parts see only the Frame layer, ceiling parts see Frame or Closet, and every other
            // type sees Closet.
            if (bd.type == BoxType.ClosetFloor) {
                cloMask = 1 << LayerMask.NameToLayer("Frame");
            } else if (bd.type == BoxType.ClosetCeil) {
                cloMask = 1 << LayerMask.NameToLayer("Frame") | 1 << LayerMask.NameToLayer("Closet");
            } else if (bd.type == BoxType.Frame) {
                cloMask = 1 << LayerMask.NameToLayer("Frame");
            } else {
                cloMask = 1 << LayerMask.NameToLayer("Closet");
            }

            RaycastHit closetHit;
            CheckData result = null;
            // Unlimited distance; if nothing on the mask is under the cursor, result stays null
            // and no limits are updated.
            if (Physics.Raycast(ray, out closetHit, Mathf.Infinity, cloMask)) {
                #region parameter
                BoxCollider cloBC = closetHit.collider as BoxCollider;
                Vector3 start = Vector3.zero;

                // The six probe rays start from the dragged object's current position, not from
                // the point under the mouse.
                start = checkObj.transform.position;
                Vector3 hitScale = closetHit.transform.localScale;

                // Frame, Closet and Board all stop the probe rays, so neighbouring boards bound
                // the space as well as the cabinet walls.
                int mask = 1 << LayerMask.NameToLayer("Frame") | 1 << LayerMask.NameToLayer("Closet") | 1 << LayerMask.NameToLayer("Board");

                // Ray lengths are the hit collider's size times the hit transform's local scale
                // per axis, so each ray reaches one full cabinet extent; e.g. size.x 1 and scale.x
                // 2 gives rays 2 units long to the left and right.
                result = RayCheck(start, mask, closetHit.transform.rotation, cloBC.size, hitScale,closetHit.transform);
                //raycasthit
                //获取碰撞体的数据
                SpaceAndSize sas = GetSpaceAndCenter(result, closetHit, start);
                // Cached for Resize, which reads it through SAS.
                _sas = sas;
                // GetSpaceAndCenter has already overwritten the point of each hit inside result,
                // so these copies hold the adjusted boundary points rather than the raw raycast
                // contact points.
                RaycastHit leftHit = result.lHit;
                RaycastHit rightHit = result.rHit;
                RaycastHit upHit = result.uHit;
                RaycastHit downHit = result.dHit;
                RaycastHit forwardHit = result.fHit;
                RaycastHit backHit = result.bHit;
                #endregion
                // Only these five types get drag limits; other types, such as boards, doors and
                // lintels, keep their previous limits but still get result and _sas.
                switch (bd.type) {
                    case BoxType.ClosetFloor:
                    case BoxType.ClosetCeil:
                    case BoxType.Frame:
                    case BoxType.GroupBoards:
                    case BoxType.Drawer:
                        // minAxis is taken from the cabinet that was hit, not from the dragged
                        // object.
                        result.minAxis = ClosetTools.GetData(closetHit.collider.gameObject).minAxis;
                        result.bounds = cloBC;
                        BoxCollider bc = checkObj.GetComponent<BoxCollider>();
                        Vector3 boxSize = bc.size;
                        Vector3 boxLs = checkObj.transform.localScale;
                        Vector3 parentScale = Vector3.one;
                        // A root object has no parent scale to include, so parentScale stays one
                        // and only the box's own scale applies.
                        if (checkObj.transform.parent != null) {
                            parentScale = checkObj.transform.parent.localScale;
                        }
                        //boxSize.y需要加上空间。
                        bd.upLimit = upHit.point.y - (boxSize.y * 0.5f * boxLs.y * parentScale.y);
                        // Like upLimit above, the lower limit is offset by half the dragged box's
                        // world height (collider size times own scale times parent scale), so its
                        // centre stops with its edge touching; e.g. size.y 1, scale 0.5, parent 2
                        // gives 0.5, and an up point at y 3 yields upLimit 2.5.
                        bd.downLimt = downHit.point.y + (boxSize.y * 0.5f * boxLs.y * parentScale.y);
                        float moveDis = 0;
                        // Ceiling parts have both horizontal limits shifted by subtracting the
                        // cabinet's minAxis; every other type subtracts zero.
                        if (bd.type == BoxType.ClosetCeil) {
                            moveDis = result.minAxis;
                        }
                        // The adjusted side point is first rotated by the cabinet rotation, then
                        // into the dragged object's own frame, so leftLimit and rightLimit are
                        // measured along its local x.
                        Vector3 ltp = RoByMtx(RoByMtx(leftHit.point, closetHit.transform.rotation), checkObj.transform.rotation, true, false);
                        Vector3 rtp = RoByMtx(RoByMtx(rightHit.point, closetHit.transform.rotation), checkObj.transform.rotation, true, false);
                        // Half the box's world width is added on the left and subtracted on the
                        // right; e.g. left x 0, right x 2 and half width 0.3 give limits 0.3 and
                        // 1.7 before the minAxis shift.
                        bd.leftLimit = ltp.x + (boxSize.x * 0.5f * boxLs.x * parentScale.x) - moveDis;
                        bd.rightLimit = rtp.x - (boxSize.x * 0.5f * boxLs.x * parentScale.x) - moveDis;
                        break;
                }
            }
            // The dragged object is attached only when a cabinet was hit; a miss returns null.
            if (result != null) {
                result.box = checkObj;
            }
            // Stored even on a miss, in which case cloHit is an empty hit with no collider; Resize
            // reads its collider and scale.
            cloHit = closetHit;
            return result;
        }

        //重置位置和缩放
        public static void Resize(CheckData checkData, Quaternion rotation)
        {
            // Relies on state from the last RangeCalculate: the target object comes from
            // checkData, but the free space comes from SAS and the cabinet scale from cloHit.
            GameObject child_obj = checkData.box;
            BoxCollider bc = child_obj.GetComponent<BoxCollider>();
            Vector3 boxls = child_obj.transform.localScale;
            BoxCollider cloBC = cloHit.collider as BoxCollider;
            Vector3 hitScale = cloHit.transform.localScale;
            BoxData bd = ClosetTools.GetData(checkData.box);
            //尺寸不小于柜子最小尺寸才缩放
            bool isBehind = true;
            // Each case sets local scale so that collider size times scale matches the measured
            // span on the chosen axes, and axes not set keep their current scale; e.g. space.x 1.2
            // with collider size.x 0.6 gives scale.x 2.
            switch (bd.type) {
                case BoxType.Board:
                    // The board's thinnest original axis decides which two axes are stretched; the
                    // thin axis is left alone.
                    MinAxis minAisBoard = ClosetTools.GetMinAxisOfBoard(bd.oriSize);
                    if (minAisBoard == MinAxis.XAxis) {
                        // Depth is reduced by 0.1 in scale units; in this branch the values are
                        // not divided by the cabinet scale, while the YAxis branch divides x and z
                        // by it.
                        boxls.z = SAS.space.z / bc.size.z - 0.1f;
                        boxls.y = SAS.space.y / bc.size.y;
                        child_obj.transform.localScale = boxls;
                    } else if (minAisBoard == MinAxis.YAxis) {
                        boxls.z = SAS.space.z / bc.size.z / hitScale.z - 0.1f;
                        boxls.x = SAS.space.x / bc.size.x / hitScale.x;
                        child_obj.transform.localScale = boxls;
                    }
                    break;
                // Doors are stretched on x and y only, without dividing by the cabinet scale.
                case BoxType.Door:
                    boxls.x = SAS.space.x / bc.size.x;
                    boxls.y = SAS.space.y / bc.size.y;
                    child_obj.transform.localScale = boxls;
                    break;
                case BoxType.GroupBoards:
                    // A root group has no parent scale to cancel, so the cabinet scale is replaced
                    // by one before dividing.
                    if (child_obj.transform.parent == null)
                        hitScale = Vector3.one;    //父物体默认缩放
                    // The axes to adapt are looked up by the object's name in CabinetData.
                    Global.GEnum.AutoAdaptAxis adaptAxis = CabinetData.GetAutoAdaptAxis(child_obj.name);
                    GroupBoardAutoAdapt(child_obj, hitScale, SAS, bc, adaptAxis);
                    break;
                case BoxType.Drawer:
                    // Drawers take width and depth from the space; their height is unchanged.
                    boxls.x = SAS.space.x / bc.size.x;
                    boxls.z = SAS.space.z / bc.size.z;
                    child_obj.transform.localScale = boxls;
                    break;
                case BoxType.Lintel:
                    // Width is the span plus twice the lintel's own scaled depth; e.g. space.x 2,
                    // size.x 1, scale.z 0.05 and size.z 1 give 2 + 0.1 = 2.1.
                    boxls.x = SAS.space.x / bc.size.x + boxls.z * bc.size.z * 2;
                    Debug.Log("sas: " + SAS.space.x + " size: " + bc.size.x + " hit: " + hitScale.x);
                    child_obj.transform.localScale = boxls;
                    break;
                case BoxType.ClosetCeil:
                case BoxType.ClosetFloor:
                    // Without a parent the span maps straight to local scale; with a parent each
                    // axis is also divided by hitScale, the hit cabinet's local scale.
                    if (child_obj.transform.parent == null) {//未有父物体，设置数据
                        // Objects whose name equals this string keep their width.
                        if (bd.name != "竖板") {
                            boxls.x = SAS.space.x / bc.size.x;
                        }
                        // Ceiling parts keep their height.
                        if (bd.type != BoxType.ClosetCeil) {
                            boxls.y = SAS.space.y / bc.size.y;
                        }
                        boxls.z = SAS.space.z / bc.size.z;
                    } else {//有父物体，设置数据
                        if (bd.name != "竖板") {
                            boxls.x = SAS.space.x / bc.size.x / hitScale.x;
                        }
                        if (bd.type != BoxType.ClosetCeil) {
                            boxls.y = SAS.space.y / bc.size.y / hitScale.y;
                        }
                        boxls.z = SAS.space.z / bc.size.z / hitScale.z;
                    }
                    // Minimum sizes are looked up by the object's name.
                    CabinetInfo minCabinetSize = CabinetData.CabinetObjsDic[child_obj.name];
                    // Each axis size is collider size times the new scale times 1000 and must
                    // reach the matching wMin, hMin or dMin; e.g. scale.x 0.6 with size.x 1 gives
                    // 600, so a wMin of 800 rejects the whole resize.
                    if (boxls.x * 1000f * bc.size.x < minCabinetSize.wMin || boxls.y * 1000f * bc.size.y < minCabinetSize.hMin || boxls.z * 1000f * bc.size.z < minCabinetSize.dMin) {
                        isBehind = false;
                    }
                    if (isBehind) {
                        child_obj.transform.localScale = boxls;
                    }
                    // Called whether or not the new scale was applied.
                    ClosetScale.ChildScaleChange(child_obj, bc);
                    break;
            }
        }

        //板子根据尺寸自动放大
        static void BoardAutoAdapt(GameObject drag_obj, Global.GEnum.AutoAdaptAxis adaptAxis)
        {
            Vector3 drag_obj_ls = drag_obj.transform.localScale;

            if (adaptAxis == Global.GEnum.AutoAdaptAxis.x_Axis)
            {
            }
            else if (adaptAxis == Global.GEnum.AutoAdaptAxis.y_Axis)
            {
            }
            else if (adaptAxis == Global.GEnum.AutoAdaptAxis.z_Axis)
            {
            }
            else if (adaptAxis == Global.GEnum.AutoAdaptAxis.xy_Axis)
            {
            }
            else if (adaptAxis == Global.GEnum.AutoAdaptAxis.xz_Axis)
            {
            }
            else if (adaptAxis == Global.GEnum.AutoAdaptAxis.yz_Axis)
            {
            }
            else if (adaptAxis == Global.GEnum.AutoAdaptAxis.xyz_Axis)
            {
            }
            drag_obj.transform.localScale = drag_obj_ls;
        }
        //柜门根据尺寸自动放大
        static void DoorAutoAdapt(GameObject drag_obj, Global.GEnum.AutoAdaptAxis adaptAxis)
        {
            Vector3 drag_obj_ls = drag_obj.transform.localScale;

            if (adaptAxis == Global.GEnum.AutoAdaptAxis.x_Axis)
            {
            }
            else if (adaptAxis == Global.GEnum.AutoAdaptAxis.y_Axis)
            {
            }
            else if (adaptAxis == Global.GEnum.AutoAdaptAxis.z_Axis)
            {
            }
            else if (adaptAxis == Global.GEnum.AutoAdaptAxis.xy_Axis)
            {
            }
            else if (adaptAxis == Global.GEnum.AutoAdaptAxis.xz_Axis)
            {
            }
            else if (adaptAxis == Global.GEnum.AutoAdaptAxis.yz_Axis)
            {
            }
            else if (adaptAxis == Global.GEnum.AutoAdaptAxis.xyz_Axis)
            {
            }

            drag_obj.transform.localScale = drag_obj_ls;
        }
        //成组板子根据尺寸自动放大
        static void GroupBoardAutoAdapt(GameObject drag_obj, Vector3 hit_scale, SpaceAndSize SAS, BoxCollider obj_cdr, Global.GEnum.AutoAdaptAxis adaptAxis)
        {
            // Starts from the current scale so axes not named by adaptAxis stay unchanged; each
            // adapted axis becomes the span divided by collider size and hit_scale.
            Vector3 drag_obj_ls = drag_obj.transform.localScale;

            if (adaptAxis == Global.GEnum.AutoAdaptAxis.x_Axis)
            {
                drag_obj_ls.x = SAS.space.x / obj_cdr.size.x / hit_scale.x;
                // An x scale below 0.1 is discarded and the previous x kept; e.g. space.x 0.05,
                // size.x 1 and hit_scale.x 1 give 0.05, so x stays as it was. The y and z axes
                // have no such floor.
                drag_obj_ls.x = drag_obj_ls.x < 0.1f ? drag_obj.transform.localScale.x : drag_obj_ls.x;
            }
            else if (adaptAxis == Global.GEnum.AutoAdaptAxis.y_Axis)
            {
                drag_obj_ls.y = SAS.space.y / obj_cdr.size.y / hit_scale.y;
            }
            else if (adaptAxis == Global.GEnum.AutoAdaptAxis.z_Axis)
            {
                drag_obj_ls.z = SAS.space.z / obj_cdr.size.z / hit_scale.z;
            }
            else if (adaptAxis == Global.GEnum.AutoAdaptAxis.xy_Axis)
            {
                drag_obj_ls.x = SAS.space.x / obj_cdr.size.x / hit_scale.x;
                drag_obj_ls.x = drag_obj_ls.x < 0.1f ? drag_obj.transform.localScale.x : drag_obj_ls.x;
                drag_obj_ls.y = SAS.space.y / obj_cdr.size.y / hit_scale.y;
            }
            else if (adaptAxis == Global.GEnum.AutoAdaptAxis.xz_Axis)
            {
                //不加判断 [左右移动熙小于0.1情况无法放大]竖板
                drag_obj_ls.x = SAS.space.x / obj_cdr.size.x / hit_scale.x;
                drag_obj_ls.x = drag_obj_ls.x < 0.1f ? drag_obj.transform.localScale.x : drag_obj_ls.x;
                drag_obj_ls.z = SAS.space.z / obj_cdr.size.z / hit_scale.z;
            }
            else if (adaptAxis == Global.GEnum.AutoAdaptAxis.yz_Axis)
            {
                drag_obj_ls.y = SAS.space.y / obj_cdr.size.y / hit_scale.y;
                drag_obj_ls.z = SAS.space.z / obj_cdr.size.z / hit_scale.z;
            }
            else if (adaptAxis == Global.GEnum.AutoAdaptAxis.xyz_Axis)
            {
                drag_obj_ls.x = SAS.space.x / obj_cdr.size.x / hit_scale.x;
                drag_obj_ls.x = drag_obj_ls.x < 0.1f ? drag_obj.transform.localScale.x : drag_obj_ls.x;
                drag_obj_ls.y = SAS.space.y / obj_cdr.size.y / hit_scale.y;
                drag_obj_ls.z = SAS.space.z / obj_cdr.size.z / hit_scale.z;
            }

            drag_obj.transform.localScale = drag_obj_ls;
        }
        //上横板根据尺寸自动放大
        static void LintelAutoAdapt(GameObject drag_obj, Global.GEnum.AutoAdaptAxis adaptAxis)
        {
            Vector3 drag_obj_ls = drag_obj.transform.localScale;

            if (adaptAxis == Global.GEnum.AutoAdaptAxis.x_Axis)
            {
            }
            else if (adaptAxis == Global.GEnum.AutoAdaptAxis.y_Axis)
            {
            }
            else if (adaptAxis == Global.GEnum.AutoAdaptAxis.z_Axis)
            {
            }
            else if (adaptAxis == Global.GEnum.AutoAdaptAxis.xy_Axis)
            {
            }
            else if (adaptAxis == Global.GEnum.AutoAdaptAxis.xz_Axis)
            {
            }
            else if (adaptAxis == Global.GEnum.AutoAdaptAxis.yz_Axis)
            {
            }
            else if (adaptAxis == Global.GEnum.AutoAdaptAxis.xyz_Axis)
            {
            }
            drag_obj.transform.localScale = drag_obj_ls;
        }
        //柜子根据尺寸自动放大
        static void ClosetAutoAdapt(GameObject drag_obj, Global.GEnum.AutoAdaptAxis adaptAxis)
        {
            Vector3 drag_obj_ls = drag_obj.transform.localScale;

            if (adaptAxis == Global.GEnum.AutoAdaptAxis.x_Axis)
            {
            }
            else if (adaptAxis == Global.GEnum.AutoAdaptAxis.y_Axis)
            {
            }
            else if (adaptAxis == Global.GEnum.AutoAdaptAxis.z_Axis)
            {
            }
            else if (adaptAxis == Global.GEnum.AutoAdaptAxis.xy_Axis)
            {
            }
            else if (adaptAxis == Global.GEnum.AutoAdaptAxis.xz_Axis)
            {
            }
            else if (adaptAxis == Global.GEnum.AutoAdaptAxis.yz_Axis)
            {
            }
            else if (adaptAxis == Global.GEnum.AutoAdaptAxis.xyz_Axis)
            {
            }
            drag_obj.transform.localScale = drag_obj_ls;
        }
        //抽屉根据尺寸自动放大
        static void DrawerAutoAdapt(GameObject drag_obj, Global.GEnum.AutoAdaptAxis adaptAxis)
        {
            Vector3 drag_obj_ls = drag_obj.transform.localScale;

            if (adaptAxis == Global.GEnum.AutoAdaptAxis.x_Axis)
            {
            }
            else if (adaptAxis == Global.GEnum.AutoAdaptAxis.y_Axis)
            {
            }
            else if (adaptAxis == Global.GEnum.AutoAdaptAxis.z_Axis)
            {
            }
            else if (adaptAxis == Global.GEnum.AutoAdaptAxis.xy_Axis)
            {
            }
            else if (adaptAxis == Global.GEnum.AutoAdaptAxis.xz_Axis)
            {
            }
            else if (adaptAxis == Global.GEnum.AutoAdaptAxis.yz_Axis)
            {
            }
            else if (adaptAxis == Global.GEnum.AutoAdaptAxis.xyz_Axis)
            {
            }
            drag_obj.transform.localScale = drag_obj_ls;
        }

        //六个方向射线检测
        public static CheckData RayCheck(Vector3 startPoint, int mask, Quaternion direction, Vector3 size, Vector3 scale, Transform trans = null)
        {
            // Casts six rays from startPoint along the axes of direction and returns the hits; a
            // ray that finds nothing leaves its hit at the default value with a null collider,
            // which GetSpaceAndCenter tests.
            CheckData cd = new CheckData();
            RaycastHit leftHit;
            RaycastHit rightHit;
            RaycastHit upHit;
            RaycastHit downHit;
            RaycastHit forwardHit;
            RaycastHit backHit;
            Matrix4x4 mt = new Matrix4x4();
            // The matrix carries rotation only, so transforming a unit axis with it yields the
            // rotated unit direction.
            mt.SetTRS(Vector3.zero, direction, Vector3.one);
            Ray leftRay = new Ray(startPoint, mt.MultiplyPoint3x4(Vector3.left));
            Ray rightRay = new Ray(startPoint, mt.MultiplyPoint3x4(Vector3.right));
            Ray upRay = new Ray(startPoint, mt.MultiplyPoint3x4(Vector3.up));
            Ray downRay = new Ray(startPoint, mt.MultiplyPoint3x4(Vector3.down));
            Ray forwardRay = new Ray(startPoint, mt.MultiplyPoint3x4(Vector3.forward));
            Ray backRay = new Ray(startPoint, mt.MultiplyPoint3x4(Vector3.back));
            // Scene-view debug lines, each one unit long, along the six directions.
            Debug.DrawRay(startPoint, mt.MultiplyPoint3x4(Vector3.left));
            Debug.DrawRay(startPoint, mt.MultiplyPoint3x4(Vector3.right));
            Debug.DrawRay(startPoint, mt.MultiplyPoint3x4(Vector3.up));
            Debug.DrawRay(startPoint, mt.MultiplyPoint3x4(Vector3.down));
            Debug.DrawRay(startPoint, mt.MultiplyPoint3x4(Vector3.forward));
            Debug.DrawRay(startPoint, mt.MultiplyPoint3x4(Vector3.back));
            // Left and right use the x extent, up and down use y, and forward and back use z;
            // success is judged later from each hit's collider, not from the return value.
            Physics.Raycast(leftRay, out leftHit, size.x * scale.x, mask);
            Physics.Raycast(rightRay, out rightHit, size.x * scale.x, mask);
            Physics.Raycast(upRay, out upHit, size.y * scale.y, mask);
            Physics.Raycast(downRay, out downHit, size.y * scale.y, mask);
            Physics.Raycast(forwardRay, out forwardHit, size.z * scale.z, mask);
            Physics.Raycast(backRay, out backHit, size.z * scale.z, mask);
            cd.lHit = leftHit;
            cd.rHit = rightHit;
            cd.uHit = upHit;
            cd.dHit = downHit;
            cd.fHit = forwardHit;
            cd.bHit = backHit;
            cd.rayPos = startPoint;
            return cd;
        }

        /// <summary>
        /// 根据旋转得到大小
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="rotation"></param>
        /// <returns></returns>
        public static Vector3 GetBoundSize(GameObject obj, Quaternion rotation)
        {
            Vector3 size = new Vector3();
            // Prefers the renderer's world-space bounds; without a renderer it falls back to the
            // collider's local size, or to zero when there is neither.
            MeshRenderer mr = obj.GetComponent<MeshRenderer>();
            if (!mr) {
                BoxCollider bc = obj.GetComponent<BoxCollider>();
                size = bc ? bc.size : new Vector3();
            } else {
                size = mr.bounds.size;
            }
            // Rotated into the frame of rotation with signs dropped, so each component is a
            // non-negative extent.
            return RoByMtx(size, rotation, true, true);
        }
        //右乘旋转矩阵转化坐标
        public static Vector3 RoByMtx(Vector3 point, Quaternion rotate, bool inverse = false, bool abs = false)
        {
            // Uses a rotation-only matrix and MultiplyVector, so the value is rotated about the
            // origin and never translated; inverse rotates world values into the rotated frame,
            // and abs makes every component non-negative.
            Matrix4x4 mx = new Matrix4x4();
            mx.SetTRS(Vector3.zero, rotate, Vector3.one);
            mx = inverse ? mx.inverse : mx;
            Vector3 result = mx.MultiplyVector(point);
            if (abs) {
                result.x = Mathf.Abs(result.x);
                result.y = Mathf.Abs(result.y);
                result.z = Mathf.Abs(result.z);
            }
            return result;
        }

        #region Debug
        //指定点画一条随机颜色的短线，显示1秒
        public static void DrawPoint(Vector3 point)
        {
            // Range with int arguments excludes the upper bound, so each channel is between 10 and
            // 254.
            int r = UnityEngine.Random.Range(10, 255);
            int g = UnityEngine.Random.Range(10, 255);
            int b = UnityEngine.Random.Range(10, 255);
            Color32 cc = new Color32((byte)r, (byte)g, (byte)b, 255);
            // The start is the original point and the end is the point scaled by 1.0005 away from
            // the world origin, so the line grows longer with distance from the origin; it lasts
            // one second.
            UnityEngine.Debug.DrawLine(point, point *= 1.0005f, cc, 1f);
        }
        #endregion

        #region 定义相交的盒子的大小和位置
        //定义相交的盒子的大小和位置
        static SpaceAndSize GetSpaceAndCenter(CheckData cd, RaycastHit closetHit, Vector3 dragObjPos)
        {
            // For each direction it picks a boundary point in the cabinet's rotated frame: the hit
            // point when the ray hit the cabinet itself or one of its children, otherwise a face
            // of the cabinet's box collider. Opposite points give the span per axis and their
            // midpoint the centre.
            SpaceAndSize result = new SpaceAndSize();
            Quaternion q = closetHit.transform.rotation;
            Vector3 cloPos = closetHit.transform.position;
            Vector3 cloBS = (closetHit.collider as BoxCollider).size;
            Vector3 cloScale = closetHit.transform.localScale;
            Vector3 rayPos = cd.rayPos;
            Vector3 leftPos;
            Vector3 rightPos;
            Vector3 upPos;
            Vector3 downPos;
            Vector3 forwardPos;
            Vector3 backPos;
            Vector3 leftRes;
            Vector3 rightRes;
            Vector3 upRes;
            Vector3 downRes;
            Vector3 forwardRes;
            Vector3 backRes;

            // A missed ray uses the cabinet's left face: its centre minus the right axis times
            // half the scaled width, with y set to the dragged object's height.
            if (cd.lHit.collider == null) {
                Vector3 colliLp = closetHit.collider.transform.position;
                colliLp.y = dragObjPos.y;
                leftPos = RoByMtx(colliLp - (closetHit.transform.right * cloBS.x * 0.5f * cloScale.x), q, true, false);
                leftRes = leftPos;
            } else {
                leftPos = RoByMtx(cd.lHit.point, q, true, false);
                // A hit on something outside the cabinet's hierarchy is replaced by the cabinet's
                // left face at the cabinet hit's height, built directly from world position
                // values.
                leftRes = IsSameParent(cd.lHit, closetHit) ? leftPos : new Vector3(cloPos.x - cloBS.x * 0.5f * cloScale.x, closetHit.point.y, cloPos.z);
            }

            // The right side mirrors the left, adding the half width instead of subtracting it.
            if (cd.rHit.collider == null) {
                Vector3 colliRp = closetHit.collider.transform.position;
                colliRp.y = dragObjPos.y;
                rightPos = RoByMtx(colliRp + (closetHit.transform.right * cloBS.x * 0.5f * cloScale.x), q, true, false);
                rightRes = rightPos;
            } else {
                rightPos = RoByMtx(cd.rHit.point, q, true, false);
                rightRes = IsSameParent(cd.rHit, closetHit) ? rightPos : new Vector3(cloPos.x + cloBS.x * 0.5f * cloScale.x, closetHit.point.y, cloPos.z);
            }

            // The up and down faces offset the cabinet centre by half the scaled height, but take
            // their x from the cabinet hit point in the rotated frame.
            if (cd.uHit.collider == null) {
                upPos = RoByMtx(closetHit.collider.transform.position + (closetHit.transform.up * cloBS.y * 0.5f * cloScale.y), q, true, false);
                upPos.x = RoByMtx(closetHit.point, q, true, false).x;
                upRes = upPos;
            } else {
                upPos = RoByMtx(cd.uHit.point, q, true, false);
                upRes = IsSameParent(cd.uHit, closetHit) ? upPos : new Vector3(cloPos.x, cloPos.y + cloBS.y * 0.5f * cloScale.y, cloPos.z);
            }

            if (cd.dHit.collider == null) {
                downPos = RoByMtx(closetHit.collider.transform.position - (closetHit.transform.up * cloBS.y * 0.5f * cloScale.y), q, true, false);
                downPos.x = RoByMtx(closetHit.point, q, true, false).x;
                downRes = downPos;
            } else {
                downPos = RoByMtx(cd.dHit.point, q, true, false);
                downRes = IsSameParent(cd.dHit, closetHit) ? downPos : new Vector3(cloPos.x, cloPos.y - cloBS.y * 0.5f * cloScale.y, cloPos.z);
            }

            // The forward and back faces take y from the dragged object and x from the cabinet hit
            // point.
            if (cd.fHit.collider == null) {
                Vector3 colliFp = closetHit.collider.transform.position;
                colliFp.y = dragObjPos.y;
                forwardPos = RoByMtx(colliFp + (closetHit.transform.forward * cloBS.z * 0.5f * cloScale.z), q, true, false);
                forwardPos.x = RoByMtx(closetHit.point, q, true, false).x;
                forwardRes = forwardPos;
            } else {
                forwardPos = RoByMtx(cd.fHit.point, q, true, false);
                forwardRes = IsSameParent(cd.fHit, closetHit) ? forwardPos : new Vector3(cloPos.x, closetHit.point.y, cloPos.z + cloBS.z * 0.5f * cloScale.z);
            }

            if (cd.bHit.collider == null) {
                Vector3 colliBp = closetHit.collider.transform.position;
                colliBp.y = dragObjPos.y;
                backPos = RoByMtx(colliBp - (closetHit.transform.forward * cloBS.z * 0.5f * cloScale.z), q, true, false);
                backPos.x = RoByMtx(closetHit.point, q, true, false).x;
                backRes = backPos;
            } else {
                backPos = RoByMtx(cd.bHit.point, q, true, false);
                // When the forward ray missed, a back hit also gets its x from the cabinet hit
                // point, matching the forward fallback.
                if (cd.fHit.collider == null) {
                    backPos.x = RoByMtx(closetHit.point, q, true, false).x;
                }
                backRes = IsSameParent(cd.bHit, closetHit) ? backPos : new Vector3(cloPos.x, closetHit.point.y, cloPos.z - cloBS.z * 0.5f * cloScale.z);
            }

            // The chosen points replace the hit points in cd, which is how RangeCalculate sees
            // them.
            cd.fHit.point = forwardRes;
            cd.rHit.point = rightRes;
            cd.bHit.point = backRes;
            cd.lHit.point = leftRes;
            cd.uHit.point = upRes;
            cd.dHit.point = downRes;

            // Each span is the full 3D distance between opposite points, so differences in the
            // other coordinates add to it. The centre on that axis is the lower side plus half the
            // span; e.g. left x 0.5 and right x 2.5 with equal y and z give span 2 and centre 1.5.
            float sX = Vector3.Distance(rightRes, leftRes);
            float mX = leftRes.x + sX / 2;

            float sY = Vector3.Distance(upRes, downRes);
            float mY = downRes.y + sY / 2;

            float sZ = Vector3.Distance(forwardRes, backRes);
            float mZ = backRes.z + sZ / 2;
            result.space = new Vector3(sX, sY, sZ);
            // The centre is rotated back out of the cabinet frame into world orientation.
            result.pos = RoByMtx(new Vector3(mX, mY, mZ), q, false, false);
            return result;
        }
        //看碰撞的两个物体是否同父
        static bool IsSameParent(RaycastHit hit, RaycastHit closetHit)
        {
            // Walks up from the hit object through its parents and returns true on reaching the
            // cabinet transform, so the cabinet itself or any descendant counts; running past the
            // root returns false.
            Transform cldTransform = hit.transform;
            Transform parTransform = closetHit.transform;
            while (true) {
                if (cldTransform == parTransform) {
                    return true;
                }
                if (cldTransform) {
                    cldTransform = cldTransform.parent;
                } else {
                    break;
                }
            }
            return false;
        }
        #endregion
    }
}
