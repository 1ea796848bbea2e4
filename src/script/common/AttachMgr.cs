/*
 * Snaps a dragged cabinet GameObject against walls and neighbouring cabinets by casting rays and
 * overlap spheres, then moving and turning its transform. AttachCtr works through five child
 * markers, a0 to a4, which InitMgr creates on the first call: it casts back, left, right and
 * forward from the collider centre and moves the matching marker onto any hit closer than the
 * threshold. AttachCtr2 handles box and frame cabinets. It snaps to wall corners through
 * LRBroderRecheck then CornerAttach, faces and places the object against the wall under the mouse,
 * stacks it on a Frame below, and otherwise falls back to LRAttach, which snaps beside nearby
 * cabinets. All state is static and shared between calls: hitPoint passes from LRBroderRecheck to
 * CornerAttach, the top/floor fields come from SetFrameTopAndFloorValue, and the mouse fields are
 * shared by GetInputDirection and LRAttach.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine;
using LitJson;
using Global;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Rendering;
using Alchemy;
namespace script.common
{
    /// <summary>
    /// Every member is static, so the fields below keep their values between calls and are shared
    /// by every object passed in.
    /// </summary>
    public class AttachMgr
    {
        /// <summary>
        /// LRAttach compares this against Vector3.right and Vector3.left. On a match it may capture
        /// the mouse position, and it always resets this value to zero.
        /// </summary>
        public static Vector3 dragDir;

        /// <summary>
        /// 设置 柜体吸附
        /// </summary>
        /// <param name="obj">柜体对象</param>
        /// <param name="layerMask">射线layer</param>
        /// <param name="forward">柜体起始朝向</param>
        /// <param name="bl">柜体是否出于旋转状态</param>
        /// <param name="value">距离阈值</param>
        public static void AttachCtr(GameObject obj,int layerMask, Vector3 forward,bool bl,float value)
        {
            // Stays Vector3.zero unless the back snap below moves the object. The left and right
            // steps treat zero as "no back snap", so a back snap that lands exactly on the world
            // origin reads the same as none.
            Vector3 backAttachPos = Vector3.zero;
            RaycastHit forwardHit;
            RaycastHit rightHit;
            RaycastHit backHit;
            RaycastHit leftHit;

            //柜体中心
            Vector3 origin = obj.GetComponent<Collider>().bounds.center;
            //柜体尺寸
            Vector3 size = obj.GetComponent<Collider>().bounds.size;
            //初始化
            InitMgr(obj, origin,size);

                var a0 = obj.transform.Find("a0").gameObject;
                var a1 = obj.transform.Find("a1").gameObject;
                var a2 = obj.transform.Find("a2").gameObject;
                var a3 = obj.transform.Find("a3").gameObject;
                var a4 = obj.transform.Find("a4").gameObject;
                //射线起点
                var tempv0 = a0.transform.position;
                // These positions are read once, before any snap moves the object. The later
                // distance tests use these old positions, while each offset re-reads the marker's
                // current position through Find.
                var tempv1 = a1.transform.position;
                var tempv2 = a2.transform.position;
                var tempv3 = a3.transform.position;

                if (!bl)
                {
                var dis = Distance(tempv0, tempv2, origin);
                dis = dis + value + 1;
            }
            // InitMgr gives a4 an identity world rotation when it is parented, and SetParent keeps
            // world rotation by default. From then on a4's axes turn with obj, relative to obj's
            // rotation at creation, so -a4.forward is the cabinet's back direction.
            if (Physics.Raycast(origin, -a4.transform.forward, out backHit, float.PositiveInfinity, layerMask))
                {

                // Only snaps when the back marker a1, at its position before this call moved
                // anything, is within value of the wall point.
                if (Vector3.Distance(tempv1, backHit.point) < value)
                    {

                    Vector3 v0 = backHit.point;
                        Vector3 v1 = obj.transform.Find("a1").position;
                        // Both points are set to the same height, so the shift is purely
                        // horizontal and the cabinet's y is unchanged. Example: marker (1,0.5,2)
                        // and hit (1,0,2.3) give an offset of (0,0,0.3).
                        v0.y = v1.y = 0.1f;
                        Vector3 rpos = obj.transform.position + v0 - v1;
                        //柜体3D
                        obj.transform.position = rpos;
                        // Kept so the left and right snaps can restore the axis the back snap
                        // fixed.
                        backAttachPos = rpos;
                    }
                }
            // The left test uses the old a2 position against the hit on the ray along -a4.right.
            if (Physics.Raycast(origin, -a4.transform.right, out leftHit, float.PositiveInfinity, layerMask))
                {

                var temp = Vector3.Distance(tempv2, leftHit.point);
                if (temp  < value)
                    {
                        Vector3 va = leftHit.point;
                        Vector3 vd = obj.transform.Find("a2").position;
                        va.y = vd.y = 0.1f;
                        Vector3 rpos = obj.transform.position + va - vd;
                    if (!bl)
                    {
                        if (backAttachPos != Vector3.zero)
                        {
                            // When -a4.right lies within 1 degree of world ±z, the back snap moved
                            // the cabinet along x, so x is restored. When it lies along ±x, z is
                            // restored. Example: an angle of 90.4 restores rpos.x from
                            // backAttachPos.
                            var angle = Vector3.Angle(Vector3.right, -a4.transform.right);
                            if (Mathf.Abs(angle - 90) < 1) rpos.x = backAttachPos.x;
                            else if (angle > 179 || angle < 1) rpos.z = backAttachPos.z;
                        }
                    }

                    //柜体3D
                    obj.transform.position = rpos;
                        // Only hits on WallLayer turn the cabinet, and only when bl is false. Hits
                        // on other layers in the mask only translate it.
                        if (!bl&& leftHit.collider.gameObject.layer == LayerMask.NameToLayer("WallLayer"))
                        {
                            SetAnagle(leftHit, obj, forward,bl);
                        }
                    }
                }
            if (Physics.Raycast(origin, a4.transform.right, out rightHit, float.PositiveInfinity, layerMask))
             {

                // Mirrors the left step with a3 and +a4.right, using the same axis-restore rule.
                var temp = Vector3.Distance(tempv3, rightHit.point);
                if (temp < value)
                    {
                        Vector3 va = rightHit.point;
                        Vector3 vd = obj.transform.Find("a3").position;
                        va.y = vd.y = 0.1f;
                        Vector3 rpos = obj.transform.position + va - vd;
                    if (!bl)
                    {
                        if (backAttachPos != Vector3.zero )
                        {
                            var angle = Vector3.Angle(Vector3.right, -a4.transform.right);
                            if (Mathf.Abs(angle - 90) < 1) rpos.x = backAttachPos.x;
                            else if (angle > 179 || angle < 1) rpos.z = backAttachPos.z;
                        }
                    }
                    obj.transform.position = rpos;
                        // Turning on a right-side wall also requires the static flag bl0 to be
                        // false.
                        if (!bl && rightHit.collider.gameObject.layer == LayerMask.NameToLayer("WallLayer")&& !bl0 )
                        {
                            SetAnagle(rightHit, obj, forward,bl);
                        }
                    }
                }
            // The forward snap runs last, has no axis restore, and moves marker a0 onto the hit,
            // so it can shift the result of the earlier steps.
            if (Physics.Raycast(origin, a4.transform.forward, out forwardHit, float.PositiveInfinity, layerMask))
            {

                    if ( Vector3.Distance(tempv0, forwardHit.point) < value)
                    {

                        Vector3 v0 = forwardHit.point;
                        Vector3 v1 = obj.transform.Find("a0").position;
                        v0.y = v1.y = 0.1f;
                        Vector3 rpos = obj.transform.position + v0 - v1;
                        //柜体3D
                        obj.transform.position = rpos;
                        if (!bl && forwardHit.collider.gameObject.layer == LayerMask.NameToLayer("WallLayer"))
                        {
                            SetAnagle(forwardHit, obj, forward,bl);
                        }

                    }
                }
            }

        /// <summary>
        /// 框体和板式吸附
        /// </summary>
        /// <param name="dragObj"></param>
        /// <param name="layerMask"></param>
        /// <param name="attachDistanse"></param>
        /// <returns></returns>
        public static bool AttachCtr2(GameObject dragObj, int layerMask, float attachDistanse)
        {

            // A BoxCollider is required. Without one, the call logs, moves nothing and returns
            // false.
            BoxCollider dragCdr = dragObj.GetComponent<BoxCollider>();
            if (dragCdr == null)
            {
                CommonUtils.SetLog("AttachMgr--None Collider " );
                return false;
            }
            // These are half extents in collider units. Each use multiplies them by localScale per
            // axis. Example: size.z 0.6 with scale.z 1.5 gives a half depth of 0.45.
            Vector3 drag_hsize = dragCdr.size * 0.5f;
            Vector3 drag_scale = dragObj.transform.localScale;
            // Reset at the start of every call so one object's top and floor measurements cannot
            // leak into the next. With size and scale at zero, the top and floor terms add nothing
            // unless the children are found again.
            top_size = Vector3.zero;
            top_scale = Vector3.zero;
            floor_size = Vector3.zero;
            floor_scale = Vector3.zero;
            bool hitLRSize = false;
            bool isAttachLR = true;
            // First corner pass at the current position. LRBroderRecheck must run first because it
            // sets the static hitPoint that CornerAttach switches on.
            RaycastHit corner_hitinfo = LRBroderRecheck(dragObj, dragCdr);
            CornerAttach(corner_hitinfo, dragObj, drag_hsize, drag_scale);
            RaycastHit hitinfo;
            int layer2 = 1 << LayerMask.NameToLayer("WallLayer");
            // The mouse ray only tests WallLayer. With no wall under the cursor, the whole branch
            // is skipped and only LRAttach can move the object.
            bool hitWall = Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hitinfo, float.MaxValue, layer2);

            if (hitWall)
            {
                // Unity's Vector3 == is approximate. A normal facing -z gets an explicit 180
                // degree turn about Y, the quaternion (0,1,0,0), instead of FromToRotation between
                // opposite vectors.
                if (hitinfo.normal == -Vector3.forward)
                {
                    dragObj.transform.rotation = new Quaternion(0, 1, 0, 0);
                }
                else
                {
                    dragObj.transform.rotation = Quaternion.FromToRotation(Vector3.forward, hitinfo.normal);
                }
                Vector3 point = Vector3.zero;
                Vector3 point_top = Vector3.zero;
                Vector3 point_floor = Vector3.zero;
                BoxData dt = ClosetTools.GetData(dragObj);
                if (dt.type == BoxType.Frame)
                {
                    // Frames also count half of their "top" and "difengban" child boards. Example:
                    // half depth 0.3, floor board depth 0.02, scales 1: point_floor sits 0.31 in
                    // front of the wall.
                    SetFrameTopAndFloorValue(dragObj);
                    Vector3 drag_localScale = drag_scale;
                    point_top.y = drag_hsize.y * drag_scale.y + top_size.y * top_scale.y * 0.5f * drag_localScale.y;
                    point_floor = hitinfo.point + dragObj.transform.forward * (drag_hsize.z * drag_scale.z + floor_size.z * floor_scale.z * 0.5f * drag_localScale.z);
                }

                // Casts from the front face backwards over 2.5 half depths. With half depth 0.3,
                // it starts 0.3 ahead of centre and reaches 0.45 behind it. If a wall is already
                // there, the current position is kept.
                bool back_flag = Physics.Raycast(dragObj.transform.position + dragObj.transform.forward * drag_hsize.z * drag_scale.z, -dragObj.transform.forward, drag_hsize.z * drag_scale.z * 2.5f, layer2);
                if (back_flag)
                {
                    point = dragObj.transform.position;
                }
                else
                {
                    if (dt.type == BoxType.Frame)
                    {
                        point = point_floor;
                    }
                    else
                    {
                        point = hitinfo.point + dragObj.transform.forward * drag_hsize.z * drag_scale.z;
                    }
                }
                // When SelectionMgr allows selection, the wall-based point replaces the result of
                // the back_flag test.
                if (SelectionMgr.Instance.couldSelected)//柜体在框体中吸附
                {
                    if (dt.type == BoxType.Frame)
                    {
                        point = point_floor;
                    }
                    else
                    {
                        point = hitinfo.point + dragObj.transform.forward * drag_hsize.z * drag_scale.z;
                    }
                }
                // The stored offground value is divided by 1000 here. LRAttach dispatches the
                // undivided value.
                float offground = CabinetData.GetOffground(dragObj.name) / 1000f;
                if (dt.type == BoxType.Frame)
                {
                    // Frames sit half a height plus half the top board above the offground level.
                    // Other boxes sit half a height above it.
                    point.y = point_top.y + offground;
                }
                else
                {
                    point.y = drag_hsize.y * drag_scale.y + offground;
                }
                // Drops a vertical ray from the wall-hit height onto the Frame layer. A frame
                // below turns this placement into stacking on top of it.
                Vector3 next_point = point; next_point.y = hitinfo.point.y;
                RaycastHit hitInfo;
                bool down_flag = Physics.Raycast(next_point, Vector3.down, out hitInfo, Mathf.Infinity, 1 << LayerMask.NameToLayer("Frame"));
                if (down_flag)
                {
                    
                    top = dragObj.transform.Find("top");
                    if (top != null)
                    {
                        top_bc = top.GetComponent<BoxCollider>();
                        top_scale = top.localScale;
                        top_size = top_bc.size;
                    }
                    Vector3 localScale = drag_scale;
                    Vector3 parentScale = Vector3.one;
                    if (dragObj.transform.parent != null)
                    {
                        parentScale = dragObj.transform.parent.localScale;
                        // The stacked height is the frame's centre y, plus its half height (its
                        // top surface), plus half the dragged object's top board, plus the dragged
                        // half height. Example: frame at y 0.4 with size.y 0.8, a 0.02 board and a
                        // 0.3 half height give 1.11.
                        next_point.y = hitInfo.transform.position.y + (hitInfo.collider as BoxCollider).size.y * 0.5f * hitInfo.transform.localScale.y
                            + top_size.y * top_scale.y * 0.5f * localScale.y
                            + drag_hsize.y * drag_scale.y * parentScale.y;
                    }
                    else
                    {
                        // Same sum without a parent, so the dragged half height is not multiplied
                        // by a parent scale.
                        next_point.y = hitInfo.transform.position.y + (hitInfo.collider as BoxCollider).size.y * 0.5f * hitInfo.transform.localScale.y
                            + top_size.y * top_scale.y * 0.5f * localScale.y
                            + drag_hsize.y * drag_scale.y;
                    }

                    point = next_point;
                    // A stacked object skips the neighbour snapping in LRAttach.
                    isAttachLR = false;
                }
                dragObj.transform.position = point;
                // Second corner pass, because the wall placement may have brought a side close to
                // a wall.
                RaycastHit corner_hitinfo2 = LRBroderRecheck(dragObj, dragCdr);
                CornerAttach(corner_hitinfo2, dragObj, drag_hsize, drag_scale);
                //----------
                RaycastHit hitInfo2;
                if (Physics.Raycast(dragObj.transform.position + dragObj.transform.forward * drag_hsize.z * drag_scale.z, -dragObj.transform.forward, out hitInfo2, Mathf.Infinity, layer2))
                {
                    var d = Vector3.Distance(hitInfo2.point, dragObj.transform.position);
                    // Triggers only when the back face is inside the wall. Example: half depth 0.3
                    // with the wall 0.2 behind centre moves the object 0.1 forward.
                    if (d <= drag_hsize.z * drag_scale.z)
                    {
                        dragObj.transform.position = hitInfo2.point + dragObj.transform.forward * drag_hsize.z * drag_scale.z;
                    }
                }
                float side_distance = int.MaxValue;
                RaycastHit rightHit;
                RaycastHit leftHit;

                // Despite its name, leftHit is cast from the +right face outward along +right. If
                // the hit is nearer than half the width, the right face is set on the hit.
                if (Physics.Raycast(dragObj.transform.position + dragObj.transform.right * drag_hsize.x * drag_scale.x, (dragObj.transform.right)
                    , out leftHit, Mathf.Infinity, layer2))
                {
                    side_distance = Vector3.Distance(leftHit.point, dragObj.transform.position);
                    if (side_distance < drag_hsize.x * drag_scale.x)
                    {
                        dragObj.transform.position = leftHit.point - dragObj.transform.right * drag_hsize.x * drag_scale.x;
                    }
                }
                // The mirror test from the -right face along -right.
                if (Physics.Raycast(dragObj.transform.position - dragObj.transform.right * drag_hsize.x * drag_scale.x, (-dragObj.transform.right)
                    , out rightHit, Mathf.Infinity, layer2))
                {
                    side_distance = Vector3.Distance(rightHit.point, dragObj.transform.position);
                    if (side_distance < drag_hsize.x * drag_scale.x)
                    {
                        dragObj.transform.position = rightHit.point + dragObj.transform.right * drag_hsize.x * drag_scale.x;
                    }
                }
                //-------------
                hitLRSize = true;
                // LRAttach reads this flag and skips its wall-facing pass while the mouse is over
                // a wall. oldRotation records the wall-facing rotation.
                isMouseAttachToWall = true;
                oldRotation = dragObj.transform.rotation;
            }
            else
            {
                isMouseAttachToWall = false;
            }
            //---------------柜体的2D left right 吸附 use sphere--------------
            if (isAttachLR)
            {
                // Runs when no wall is under the mouse, or when a wall was hit but no frame lay
                // below.
                LRAttach(dragObj, dragCdr);
            }
            // Returns true only when the mouse ray hit a wall.
            return hitLRSize;
        }

        /// <summary>
        /// 射线检测 检查板式柜体是否存在靠边摆放
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="objCdr"></param>
        /// <returns></returns>
        private static RaycastHit LRBroderRecheck(GameObject obj, BoxCollider objCdr)
        {
            // corner1 and corner2 are the centres of the front and back faces. Each is probed
            // sideways in both directions.
            Vector3 origin = obj.transform.TransformPoint(objCdr.center);
            Vector3 scale = obj.transform.localScale;
            Vector3 half = objCdr.size * 0.5f;
            //以物体为起点，判断物体0,1,2,3效果是否会有偏差
            Vector3 corner1 = origin + obj.transform.forward * half.z * scale.z;
            Vector3 corner2 = origin - obj.transform.forward * half.z * scale.z;
            RaycastHit w2hitInfo;//right
            RaycastHit w3hitInfo;//left
            RaycastHit w4hitInfo;//right
            RaycastHit w5hitInfo;//left
            float distance = 0.0f;
            // Slot order is front-right, front-left, back-right, back-left. Unused slots stay at
            // MaxValue.
            float[] distances = new float[4] { float.MaxValue, float.MaxValue, float.MaxValue, float.MaxValue };
            RaycastHit[] hitinfos = new RaycastHit[4];
            int layer2 = 1 << LayerMask.NameToLayer("WallLayer");
            if (Physics.Raycast(corner1, obj.transform.right, out w2hitInfo, float.MaxValue, layer2))
            {
                distance = Vector3.Distance(corner1, w2hitInfo.point);
                // A hit counts only within half the width plus 0.05. Example: half width 0.4 at
                // scale 1 accepts hits up to 0.45 from the face centre.
                if (distance < half.x * scale.x + 0.05f)
                {
                    distances[0] = distance;
                    hitinfos[0] = w2hitInfo;
                }
            }
            if (Physics.Raycast(corner1, -obj.transform.right, out w3hitInfo, float.MaxValue, layer2))
            {
                distance = Vector3.Distance(corner1, w3hitInfo.point);
                if (distance < half.x * scale.x + 0.05f)
                {
                    distances[1] = distance;
                    hitinfos[1] = w3hitInfo;
                }
            }
            if (Physics.Raycast(corner2, obj.transform.right, out w4hitInfo, float.MaxValue, layer2))
            {
                distance = Vector3.Distance(corner2, w4hitInfo.point);
                if (distance < half.x * scale.x + 0.05f)
                {
                    distances[2] = distance;
                    hitinfos[2] = w4hitInfo;
                }
            }
            if (Physics.Raycast(corner2, -obj.transform.right, out w5hitInfo, float.MaxValue, layer2))
            {
                distance = Vector3.Distance(corner2, w5hitInfo.point);
                if (distance < half.x * scale.x + 0.05f)
                {
                    distances[3] = distance;
                    hitinfos[3] = w5hitInfo;
                }
            }
            //获取 侧边靠墙的4个点位的距离检测 的最小值
            var min = float.MaxValue;
            var min_index = -1;
            // The comparison is strict, so ties keep the lower index. hitPoint is the winning
            // index cast to GEnum.HitPoint, so the enum's numbers must follow this slot order.
            for (int i = 0; i < distances.Length; i++)
            {
                if (distances[i] < min)
                {
                    min = distances[i];
                    min_index = i;
                    hitPoint = (GEnum.HitPoint)i;
                }
            }
            // If no side was close, hitPoint keeps its previous value and a default RaycastHit is
            // returned, whose point is Vector3.zero.
            if (min_index == -1)
            { 
                return new RaycastHit();
            }
            return hitinfos[min_index];
        }

        /// <summary>
        /// 调整柜体的位置
        /// </summary>
        /// <param name="hitInfo"></param>
        /// <param name="dragObj"></param>
        /// <param name="drag_hsize"></param>
        /// <param name="drag_scale"></param>
        private static void CornerAttach(RaycastHit hitInfo, GameObject dragObj, Vector3 drag_hsize, Vector3 drag_scale)
        {
            // A zero point is read as "no corner hit", which matches the default hit from
            // LRBroderRecheck.
            if (hitInfo.point != Vector3.zero)
            {
                switch (hitPoint)
                {
                    case GEnum.HitPoint.RightForward:
                    // Puts the right face on the wall point and steps back half a depth from the
                    // front-face level to the centre, so the front face stays at the hit's depth.
                    dragObj.transform.position = hitInfo.point - dragObj.transform.right * drag_hsize.x * drag_scale.x
                        - dragObj.transform.forward * drag_hsize.z * drag_scale.z;
                        break;
                    case GEnum.HitPoint.LeftForward:
                    dragObj.transform.position = hitInfo.point + dragObj.transform.right * drag_hsize.x * drag_scale.x
                        - dragObj.transform.forward * drag_hsize.z * drag_scale.z;
                        break;
                    case GEnum.HitPoint.RightBack:
                    dragObj.transform.position = hitInfo.point - dragObj.transform.right * drag_hsize.x * drag_scale.x
                        + dragObj.transform.forward * drag_hsize.z * drag_scale.z;
                        break;
                    case GEnum.HitPoint.LeftBack:
                    dragObj.transform.position = hitInfo.point + dragObj.transform.right * drag_hsize.x * drag_scale.x
                        + dragObj.transform.forward * drag_hsize.z * drag_scale.z;
                        break;

                }
            }
        }

        /// <summary>
        /// Read only by the right-side step of AttachCtr.
        /// </summary>
        static bool bl0 = false;
        static bool isMouseAttachToWall = false;
        static bool cabinetIsDraging = false;
        static bool isRelocalMouse = true;
        /// <summary>
        /// Written by AttachCtr2 each time it places against a wall under the mouse.
        /// </summary>
        static Quaternion oldRotation = Quaternion.identity;
        /// <summary>
        /// Written by LRBroderRecheck and read by CornerAttach. It carries over between calls when
        /// no side is close.
        /// </summary>
        static GEnum.HitPoint hitPoint = GEnum.HitPoint.None;
        /// <summary>
        /// InitMgr adds every marker object it creates to this list.
        /// </summary>
        static ArrayList list = new ArrayList();
        /// <summary>
        /// 板式柜体的靠拢吸附 Left Right
        /// </summary>
        /// <param name="dragObj"></param>
        /// <param name="objCdr"></param>
        /// <param name="attachedObj"></param>
        /// <param name="reverse"></param>
        private static void LRAttach(GameObject dragObj, BoxCollider objCdr, GameObject attachedObj = null, bool reverse = false)
        {
            Collider[] ch1 = new Collider[0];
            Collider[] ch2 = new Collider[0];
            Collider[] ch3 = new Collider[0];
            Collider[] ch4 = new Collider[0];
            Quaternion rotation;
            //被吸附的柜体上物体
            GameObject attachedGbj = null;
            BoxCollider attachedBc = null;
            Vector3 attachedPos = Vector3.zero;
            Vector3 attachedScale = Vector3.zero;
            Vector3 size = objCdr.size / 2;
            Vector3 localScale = dragObj.transform.localScale;
            Vector3 origin = dragObj.transform.TransformPoint(objCdr.center);
            //2017-11-30 添加 Ceil/Floor 在y方向上向上向下的碰撞点
            Vector3 corner1 = origin + dragObj.transform.up * size.y * localScale.y;
            Vector3 corner2 = origin - dragObj.transform.up * size.y * localScale.y;
            if (attachedObj == null)
            {
                // The radius is the larger of half width and half depth, with a floor of a quarter
                // of half depth. Example: 0.4 and 0.3 give 0.4.
                float attach_dis = Mathf.Max(size.x * localScale.x, size.z * localScale.z);
                float minSphereR = size.z * localScale.z * 0.25f;
                attach_dis = attach_dis > minSphereR ? attach_dis : minSphereR;
                //2017-11-30 添加 Ceil/Floor 在y方向上向上向下的碰撞点
                ch2 = Physics.OverlapSphere(origin, attach_dis);
                ch3 = Physics.OverlapSphere(corner1, attach_dis);
                ch4 = Physics.OverlapSphere(corner2, attach_dis);

            }
            else
            {
                var obj4Cdr = attachedObj.GetComponent<BoxCollider>();
                var attach_dis = Mathf.Max(obj4Cdr.size.x, obj4Cdr.size.z);
                ch1 = Physics.OverlapSphere(attachedObj.transform.TransformPoint(obj4Cdr.center), attach_dis);
            }


            // Keeps the fullest of the three overlap results. Ties go to ch3 over ch2, then to
            // ch4. Example: lengths 3, 3 and 2 select ch3.
            ch1 = ch2.Length > ch3.Length ? ch2 : ch3;
            ch1 = ch1.Length > ch4.Length ? ch1 : ch4;
            foreach (var go in ch1)
            {
                // The WALL-tag pass only runs while the mouse is not over a wall, as set by
                // AttachCtr2. It turns the object to the wall's PolygonInfo normal.
                if (go.tag == "WALL" && !isMouseAttachToWall)
                {
                    int layer2 = 1 << LayerMask.NameToLayer("WallLayer");
                    var polyInfo = go.gameObject.GetComponent<PolygonInfo>();
                    float extra_y = 0;
                    float extra_z = 0;
                    BoxData catdata = ClosetTools.GetData(dragObj);
                    if (catdata.type == BoxType.Frame)
                    {
                        SetFrameTopAndFloorValue(dragObj);
                        Vector3 drag_localScale = localScale;
                        extra_y = size.y * localScale.y + top_size.y * top_scale.y * 0.5f * drag_localScale.y;
                        extra_z = floor_size.z * floor_scale.z * 0.5f * drag_localScale.z;
                    }
                    if (polyInfo.polyNormal == -Vector3.forward)
                    {
                        dragObj.transform.rotation = new Quaternion(0, 1, 0, 0);
                    }
                    else
                    {
                        dragObj.transform.rotation = Quaternion.FromToRotation(Vector3.forward, polyInfo.polyNormal);
                    }
                    // Starts at the front face and reaches 0.3 past the back face. Example: half
                    // depth 0.3 starts 0.3 ahead of centre and ends 0.6 behind it.
                    if (Physics.Raycast(origin + dragObj.transform.forward * size.z * localScale.z,
                        -dragObj.transform.forward, out var hit, size.z * localScale.z + 0.3f, layer2))
                    {
                        var pos = hit.point;
                        float offset_ground = CabinetData.GetOffground(dragObj.name) / 1000f;
                        if (catdata.type == BoxType.Frame)
                        {
                            // Uses the same height and depth rules as AttachCtr2. The depth terms
                            // push the object out from the wall's hit point.
                            pos.y = extra_y + offset_ground;
                            pos = pos + dragObj.transform.forward * (size.z * localScale.z + extra_z);
                        }
                        else
                        {
                            pos.y = size.y * localScale.y + offset_ground;
                            pos = pos + dragObj.transform.forward * size.z * localScale.z;
                        }

                        dragObj.transform.position = pos;
                    }
                }
            }
            foreach (var go in ch1)
            {
                // Never snaps to itself or to the excluded attachedObj.
                if (go.gameObject == dragObj || go.gameObject == attachedObj)
                {
                    continue;
                }
                // Only colliders on layers 17 or 18 count, and only when they do not carry one of
                // the four board tags.
                if (go.gameObject.layer == 17 || go.gameObject.layer == 18)
                {
                    if (go.tag != "GroupBoard" && go.tag != "ClosetBoard" && go.tag != "ClosetQianDang" && go.tag != "ClosetDingXian")
                    {
					    // 吸住之后不能调节 “离地距离”
					    ClosetDrag.isAttached = true;
					    // 解除之前的吸附状态
					    Quaternion originalRotation = dragObj.transform.rotation;
					
					    ClosetDrag.PointUpEvtHdl(dragObj, go.gameObject);

					    attachedGbj = go.gameObject;
					    attachedBc = attachedGbj.GetComponent<BoxCollider>();
					    // Without a BoxCollider the method returns, but isAttached and
					    // PointUpEvtHdl have already taken effect.
					    if (attachedBc == null)
					    {
						    return;
					    }
					    attachedPos = attachedGbj.transform.TransformPoint(attachedBc.center);
					    attachedScale = attachedGbj.transform.localScale;
					    rotation = attachedGbj.transform.rotation;
					    dragObj.transform.rotation = rotation;

                        // Broadcasts the undivided offground value for this object through
                        // GameMessage.
                        float offground = CabinetData.GetOffground(dragObj.name);
                        MessageDef.OnOffground msg = new MessageDef.OnOffground();
                        msg.offground = offground;
                        GameMessage<MessageDef.OnOffground>.Dispatch(msg);
                        Vector3 vec3 = dragObj.transform.position - go.transform.position;

					    // The sign of the y part of Cross(neighbour forward, offset) tells the
					    // side. Example: forward (0,0,1) and offset (1,0,0) give 1, so Right.
					    var vec3_float = Vector3.Cross(go.transform.forward, vec3).y;

					    GEnum.AttachDirection direction = GEnum.AttachDirection.None;
					    GEnum.AttachDirection forwardDir = GEnum.AttachDirection.None;
					    if (vec3_float < 0)
					    {
						    direction = GEnum.AttachDirection.Left;
					    }
					    else
					    {
						    direction = GEnum.AttachDirection.Right;
					    }

                        //===============================
                        int layer2 = 1 << LayerMask.NameToLayer("WallLayer");
                        // For neighbours whose names contain either substring, rays go sideways
                        // along ±right on WallLayer. A wall within the neighbour's half width plus
                        // 0.1 on either side marks forwardDir as Forward.
                        if (go.name.Contains("转角") || go.name.Contains("切角")) { //大部分模型外部为 前面为90度，左右与前面夹角为45度&&135
                            if (Physics.Raycast(go.transform.position, go.transform.right,
                            out var hit, Mathf.Infinity, layer2))
                            {
                                var distance = Vector3.Distance(hit.point, go.transform.position);
                                if (distance < (attachedBc.size.x * 0.5f * attachedScale.x + 0.1f))
                                {
                                    forwardDir = GEnum.AttachDirection.Forward;
                                }
                            }
                            if (Physics.Raycast(go.transform.position, -go.transform.right,
                                out var hit2, Mathf.Infinity, layer2))
                            {
                                var distance = Vector3.Distance(hit2.point, go.transform.position);
                                if (distance < (attachedBc.size.x * 0.5f * attachedScale.x + 0.1f))
                                {
                                    forwardDir = GEnum.AttachDirection.Forward;
                                }
                            }
                        }

                        // Shares mousePos with GetInputDirection, so the 70-pixel drag test there
                        // restarts from the position captured here.
                        if (dragDir == Vector3.right || dragDir == Vector3.left)
                        {
                            //没有使用过切换功能将不会清空isRelocalMouse
                            if (isRelocalMouse) { 
                            mousePos = Input.mousePosition;
                            isRelocalMouse = false;
                            cabinetIsDraging = false;
                        }
					            dragDir = Vector3.zero;
                        }
                        //==============
                        RaycastHit rightHit;
                        float rightDistance = 0;
                        // Copying the dragged y keeps the side placement at the current height.
                        attachedPos.y = dragObj.transform.position.y;
                        if (direction == GEnum.AttachDirection.Left)
                        {
                            if (Physics.Raycast(attachedGbj.transform.position, -attachedGbj.transform.right,
                                out rightHit, Mathf.Infinity, layer2))
                            {
                                rightDistance = Vector3.Distance(rightHit.point, attachedGbj.transform.position);
                                // Snaps beside the neighbour only if the wall on that side leaves
                                // room for the whole dragged width. Example: neighbour half width
                                // 0.4 and dragged half width 0.3 need more than 1.0 of clearance,
                                // and then the centres end up 0.7 apart.
                                if (rightDistance > (attachedBc.size.x * 0.5f * attachedScale.x + size.x * 2 * localScale.x))
                                {
                                    dragObj.transform.position = attachedPos - attachedGbj.transform.right * (attachedBc.size.x * attachedScale.x * 0.5f + size.x * localScale.x);
                                }
                            else if (forwardDir == GEnum.AttachDirection.Forward)
                            {
                                dragObj.transform.rotation = originalRotation;
                                dragObj.transform.position = attachedPos + attachedGbj.transform.forward * ((attachedBc.size.z * attachedScale.z * 0.5f +  size.x * localScale.x));
                                AlignWithWall(dragObj, attachedBc, size, localScale, float.PositiveInfinity, layer2);
                            }
                                else
                                {
                                    // Otherwise the cabinet goes on the opposite side of the
                                    // neighbour.
                                    dragObj.transform.position = attachedPos + attachedGbj.transform.right * (attachedBc.size.x * attachedScale.x * 0.5f + size.x * localScale.x);
                                }
                            }
                        }
                        else if (direction == GEnum.AttachDirection.Right)
                        {
                            if (Physics.Raycast(attachedGbj.transform.position, (attachedGbj.transform.right), out rightHit, Mathf.Infinity, layer2))
                            {
                                rightDistance = Vector3.Distance(rightHit.point, attachedGbj.transform.position);
                                if (rightDistance > (attachedBc.size.x * 0.5f * attachedScale.x + size.x * 2 * localScale.x))
                                {
                                    dragObj.transform.position = attachedPos + attachedGbj.transform.right * (attachedBc.size.x * attachedScale.x * 0.5f + size.x * localScale.x);
                                }
                            else if (forwardDir == GEnum.AttachDirection.Forward)
                            {
                                dragObj.transform.rotation = originalRotation;
                                dragObj.transform.position = attachedPos + attachedGbj.transform.forward * ((attachedBc.size.z * attachedScale.z * 0.5f + size.x * localScale.x));
                                AlignWithWall(dragObj, attachedBc, size, localScale, float.PositiveInfinity, layer2);
                            }
                            else
                                {
                                    dragObj.transform.position = attachedPos - attachedGbj.transform.right * (attachedBc.size.x * attachedScale.x * 0.5f + size.x * localScale.x);
                                }
                            }
                        }
                        // Objects whose name contains "Ceil" are lifted to stand on the neighbour:
                        // y is reset to 0, then the neighbour's full height plus the dragged half
                        // height is added along its up axis. Example: 0.8 and 0.2 give 1.0.
                        if (dragObj.name.Contains("Ceil"))
                        {
                            if (attachedGbj.layer == 17 || attachedGbj.layer == 18)
                            {
                                var tempPos = dragObj.transform.position;
                                tempPos.y = 0;
                                dragObj.transform.position = tempPos + attachedGbj.transform.up * (attachedBc.size.y * attachedScale.y + size.y * localScale.y);
                            }
                        }
                        // Uses unscaled half depths. AlignWithWall adds 0.05 to this as its ray
                        // length.
                        float distance_min = Mathf.Max(attachedBc.size.z * 0.5f, size.z);
                        AlignWithWall(dragObj, attachedBc, size, localScale, distance_min, layer2);
                        isSphereAttach = false;
                    }
                    // The loop goes on, so every qualifying neighbour repeats the snap, and the
                    // last one in array order sets the final pose.
                    continue;

                }
            }
        }
        
        /// <summary>
        /// 对齐墙体
        /// </summary>
        /// <param name="dragObj"></param>
        /// <param name="colBoxcdr"></param>
        /// <param name="drag_hsize"></param>
        /// <param name="drag_scale"></param>
        /// <param name="distance"></param>
        /// <param name="layer2"></param>
        private static void AlignWithWall(GameObject dragObj, BoxCollider colBoxcdr, 
            Vector3 drag_hsize, Vector3 drag_scale, float distance, int layer2)
        {
            RaycastHit hitInfo;
            // Searches backwards from the pivot only as far as the given distance plus 0.05. If
            // nothing is hit, the object stays put.
            if (Physics.Raycast(dragObj.transform.position, -dragObj.transform.forward, out hitInfo, distance + 0.05f, layer2))
            {
                float hsize_y = 0;
                float hsize_z = 0;
                BoxData catdata = ClosetTools.GetData(dragObj);
                if (catdata.type == BoxType.Frame)
                {
                    SetFrameTopAndFloorValue(dragObj);
                    Vector3 drag_localScale = drag_scale;
                    hsize_y = drag_hsize.y * drag_scale.y + top_size.y * top_scale.y * 0.5f * drag_localScale.y;
                    hsize_z = drag_hsize.z * drag_scale.z + floor_size.z * floor_scale.z * 0.5f * drag_localScale.z;
                }
                if (catdata.type == BoxType.Frame)
                {
                    // Frames keep their floor board's half depth clear of the wall as well.
                    // Example: half depth 0.3 with a 0.02 board puts the pivot 0.31 from the wall.
                    dragObj.transform.position = hitInfo.point + dragObj.transform.forward * hsize_z;
                }
                else
                {
                    dragObj.transform.position = hitInfo.point + dragObj.transform.forward * (drag_hsize.z * drag_scale.z);
                }

            }


        }

        /// <summary>
        /// Cached "top" and "difengban" children of the last object measured, shared by AttachCtr2,
        /// LRAttach and AlignWithWall.
        /// </summary>
        private static Transform top = null;
        private static Transform floor = null;
        private static BoxCollider top_bc = null;
        private static BoxCollider floor_bc = null;
        private static Vector3 top_scale = Vector3.one;
        private static Vector3 floor_scale = Vector3.one;
        private static Vector3 top_size = Vector3.zero;
        private static Vector3 floor_size = Vector3.zero;

        /// <summary>
        /// Only overwrites values for children that exist, so a missing child leaves the earlier
        /// values in place. AttachCtr2 zeroes them first; LRAttach and AlignWithWall do not.
        /// </summary>
        private static void SetFrameTopAndFloorValue(GameObject dragObj)
        {
            top = dragObj.transform.Find("top");
            floor = dragObj.transform.Find("difengban");
            if (top != null)
            {
                top_bc = top.GetComponent<BoxCollider>();
                top_scale = top.localScale;
                top_size = top_bc.size;
            }
            if (floor != null)
            {
                floor_bc = floor.GetComponent<BoxCollider>();
                floor_scale = floor.localScale;
                floor_size = floor_bc.size;
            }
        }

        static List<GameObject> checkedCabinetList = new List<GameObject>();
        /// <summary>
        /// 判断鼠标是否改变方向，进行柜体位置变换
        /// </summary>
        public static Vector3 GetInputDirection()
        {
            // A new press resets the reference point, so direction is measured from where the drag
            // began.
            if (Input.GetMouseButtonDown(0))
            {
                isRelocalMouse = true;
                cabinetIsDraging = false;
                mousePos = Input.mousePosition;
            }
            if (Input.GetMouseButton(0))
            {
                Vector3 temp = Input.mousePosition - mousePos;
                // Movement under 70 pixels reports no direction. Above it, the angle to screen
                // right picks a side: (80,20) is about 14 degrees, so right, and (-60,-50) is
                // about 140 degrees, so left.
                if (temp.magnitude > 70)
                {
                    var angle = Mathf.Acos(Vector3.Dot(temp.normalized, Vector2.right)) * Mathf.Rad2Deg;
                    // Angles between 45 and 135 leave mouseMoveDir unchanged, so a mostly vertical
                    // move repeats the last horizontal direction.
                    if (angle <= 45) { mouseMoveDir = Vector3.right; }
                    else if (angle >= 135) { mouseMoveDir = Vector3.left; }
                    cabinetIsDraging = true;
                    isRelocalMouse = true;
                }
                else
                {
                    mouseMoveDir = Vector3.zero;
                }
            }
            // When the button is not held, the last stored direction is returned unchanged.
            return mouseMoveDir;
        }
        static Vector3 mouseMoveDir = Vector3.zero;
        static Vector3 mousePos = Vector3.zero;
        /// <summary>
        /// 比较两个物体与墙体的距离大小，选择小的，并结合自身高度，得到射线起点
        /// </summary>
        /// <param name="v0"></param>
        /// <param name="v2"></param>
        /// <param name="v4"></param>
        /// <returns></returns>
        private static float Distance(Vector3 v0, Vector3 v2, Vector3 v4)
        {
            // Returns the larger of the two distances to v4, with ties going to v0. Example: 0.3
            // and 0.5 give 0.5.
            float v0Tov4 = Vector3.Distance(v4, v0);
            float v2Tov4 = Vector3.Distance(v4, v2);

            float dis = 0;
            if (v0Tov4 < v2Tov4)
            {
                dis = v2Tov4;
            }
            else if (v0Tov4 >= v2Tov4)
            {
                dis = v0Tov4;
            }
            return dis;

        }
        
        /// <summary>
        /// 设置左右吸附的效果
        /// </summary>
        /// <param name="origin"></param> 柜体中心
        /// <param name="middleObj"></param> 中间物体
        /// <param name="layerMask"></param>图层
        /// <param name="obj"></param>柜体
        /// <param name="v2"></param>左侧 初始位置
        /// <param name="v3"></param>右侧 初始位置
        /// <param name="tpos"></param>柜体 初始位置
        /// <param name="value"></param>距离阈值
        private static void AttachLeftR(Vector3 origin, GameObject middleObj, int layerMask,GameObject obj, Vector3 v2, Vector3 v3, Vector3 tpos,float value)
        {
            RaycastHit leftHit;
            RaycastHit rightHit;
            // Rays start at origin and follow middleObj's ±right. A hit counts only within value
            // of the matching side point v2 or v3.
            if (Physics.Raycast(origin, -middleObj.transform.right, out leftHit, float.PositiveInfinity, layerMask))
            {
                if (Vector3.Distance(v2, leftHit.point) < value)
                {
                    Vector3 va = leftHit.point;
                    Vector3 vd = obj.transform.Find("a2").position;
                    float v;
                    va.y = vd.y = v = 0.1f;
                    Vector3 rpos = obj.transform.position + va - vd;
                    var angle = Vector3.Angle(leftHit.normal, Vector3.right);
                    // A hit normal near perpendicular to world right (within 1 degree) keeps
                    // tpos.x and takes the snapped z. A normal near parallel keeps tpos.z and
                    // takes the snapped x. Other angles move nothing.
                    if (angle == 90 ||(angle>89 && angle <91))//Y轴为0
                    {
                        obj.transform.position = new Vector3(tpos.x, rpos.y, rpos.z);
                    }
                    else if (angle < 1 || angle > 179)//Y
                    {
                        obj.transform.position = new Vector3(rpos.x, rpos.y, tpos.z);
                    }
                }
            }
            if (Physics.Raycast(origin, middleObj.transform.right, out rightHit, float.PositiveInfinity, layerMask))
            {
                if (Vector3.Distance(v3, rightHit.point) < value)
                {
                    Vector3 va = rightHit.point;
                    Vector3 vd = obj.transform.Find("a3").position;
                    float v;
                    va.y = vd.y = v = 0.1f;
                    Vector3 rpos = obj.transform.position + va - vd;
                    var angle = Vector3.Angle(rightHit.normal, Vector3.right);
                    if (angle == 90 || (angle > 89 && angle < 91))
                    {
                        obj.transform.position = new Vector3(tpos.x, rpos.y, rpos.z);
                    }
                    else if (angle == 0 || angle == 180 || (angle>-1&&angle<1) || (angle>179&&angle<181))
                    {
                        obj.transform.position = new Vector3(rpos.x, rpos.y, tpos.z);
                    }
                    
                }                
            }
        }
        /// <summary>
        /// 初始化柜体 产生五个子对象
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="origin"></param>
        /// <param name="size"></param>
        private static void InitMgr(GameObject obj, Vector3 origin,Vector3 size)
        {
            // Runs only when a0 is missing, so the markers are laid out once per object and then
            // follow its transform.
            if (obj.transform.Find("a0") == null)
            {

                //柜体中心向四周发射射线
                //产生空对象
                //添加到数组中
                for (int i = 0; i < 5; i++)
                {
                    GameObject go = new GameObject("a" + i);
                    go.transform.SetParent(obj.transform);
                    list.Add(go);

                }
                var a0 = obj.transform.Find("a0").gameObject;
                var a1 = obj.transform.Find("a1").gameObject;
                var a2 = obj.transform.Find("a2").gameObject;
                var a3 = obj.transform.Find("a3").gameObject;
                var a4 = obj.transform.Find("a4").gameObject;
                // The offsets are along world axes from the world-space bounds. They match the
                // cabinet's faces only if it was axis-aligned at this moment. Example: centre
                // (2,0.5,3) and size (0.8,1,0.6) put a0 at (2,0.5,3.3) and a2 at (1.6,0.5,3).
                Vector3 v0 = new Vector3(origin.x, origin.y, origin.z + size.z / 2);     //前
                Vector3 v1 = new Vector3(origin.x, origin.y, origin.z - size.z / 2);
                Vector3 v2 = new Vector3(origin.x - size.x / 2, origin.y, origin.z);   //左
                Vector3 v3 = new Vector3(origin.x + size.x / 2, origin.y, origin.z);   //右
                a0.transform.position = v0;
                a1.transform.position = v1;
                a2.transform.position = v2;
                a3.transform.position = v3;
                a4.transform.position = origin;
            }
        }
        /// <summary>
        /// 正确对其柜子
        /// </summary>
        /// <param name="hit"></param>
        /// <param name="obj"></param>
        /// <param name="forward"></param>
        /// <param name="bl"></param>
        public static void SetAnagle(RaycastHit hit, GameObject obj, Vector3 forward,bool bl)
        {
            // While bl is true the rotation is left alone.
            if (bl)
            {
                return;
            }
            Vector3 fromVector3 = hit.normal;
            // Vector3.Angle is unsigned, from 0 to 180. The sign comes from ShareFunction.AngleDir
            // about the camera's up axis, and the product is added to the current Y euler angle,
            // so repeated calls add up.
            var angle = Vector3.Angle(fromVector3, forward);
            float sign = ShareFunction.AngleDir(fromVector3, forward, Camera.main.transform.up);
            obj.transform.rotation = Quaternion.Euler(obj.transform.eulerAngles.x, obj.transform.eulerAngles.y + angle * sign, obj.transform.eulerAngles.z);
        }

        public static bool isLeft = true;

        /// <summary>
        /// LRAttach sets this to false after each neighbour snap.
        /// </summary>
        public static bool isSphereAttach = true;

    }
}
