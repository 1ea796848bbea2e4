/*
 * Static helpers for closet objects in a Unity scene. Bounds come from two sources:
 * CalculateFrameSize merges the GetSidePos planes of each direct child that has a MeshRenderer,
 * while GetCabinetSize scans mesh vertices and caches the extremes by object name in geometryDic,
 * which GetCabinetCenter later reads. Other helpers cast rays against the wall layer, hide and
 * show doors through shared static lists, and keep undo/redo stacks whose popped cabinets are
 * queued in NeedToDestroyCabinetList until ClearNeedDestoryCabinet destroys them.
 * AddCabinetJsonDataToServer flattens every entry of CabinetData.CabinetObjsDic into string-valued
 * CabinetBodyData for LitJson, and RegainYGData reads such JSON back and registers the rebuilt
 * cabinets in that same dictionary.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using static Global.GEnum;
using UnityEngine;
using UnityEngine.UI;

namespace Alchemy
{
    /// <summary>
    /// 衣柜工具，主要负责与衣柜检测与数据有关的功能
    /// </summary>
    public static class ClosetTools
    {
        #region 字符串常量
        /// <summary>
        /// FRAME_TOP and FRAME_FLOOR are compared with lowercased child names, so a child named
        /// "Top" also matches. DOOR is matched with Contains, so any name that includes it counts
        /// as a door.
        /// </summary>
        public const string FRAME_TOP = "top";
        public const string FRAME_FLOOR = "difengban";
        public const string DOOR = "pingbanmen";
        public const string DOORBOARD = "menban";
        public const string DRAWER = "chouti_";
        public const string DRAWER_DOORBOARD = "choutimenban";
        public const string HANDLE = "Handle";
        public const string DIBAN = "diban";
        public const string DIBAN_QIAN = "diban-qian";
        public const string BEIBAN = "beiban";
        public const string DINGBAN = "dingban";
        public const string BANJIAN_QIAN = "banjian-qian";
        #endregion

        /// <summary>
        /// Holds the object whose doors HideDoor last hid. HideDoor uses it to skip repeat calls,
        /// and ShowDoor resets it.
        /// </summary>
        private static GameObject oldObj;

        /// <summary>
        /// 寄存柜的字典(包含所有衣柜: 普通衣柜, 异形柜)
        /// </summary>
        public static Dictionary<GameObject, BoxData> dicClosets = new Dictionary<GameObject, BoxData>();

        /// <summary>
        /// 通顶线柜体缓存
        /// </summary>
        private static Dictionary<string, GameObject> TopLineCabinet = new Dictionary<string, GameObject>();

        /// <summary>
        /// Returns the live dictionary, not a copy, so callers that change it change the cache
        /// itself.
        /// </summary>
        public static Dictionary<string, GameObject> GetTopLineCabinet()
        {
            return TopLineCabinet;
        }

        /// <summary>
        /// 添加通顶线柜体缓存
        /// </summary>
        public static void AddTopLineCabinet(string name, GameObject obj)
        {
            // A repeated name replaces the stored object, so each name keeps only the latest
            // cabinet.
            if (TopLineCabinet.ContainsKey(name))
            {
                TopLineCabinet.Remove(name);
                TopLineCabinet.Add(name, obj);
            }
            else
            {
                TopLineCabinet.Add(name, obj);
            }
        }

        /// <summary>
        /// 清空通顶线柜体缓存
        /// </summary>
        public static void ClearTopLineCabinet()
        {
            TopLineCabinet.Clear();
        }

        /// <summary>
        /// 计算立方体的frameSize
        /// </summary>
        public static FrameSize CalculateFrameSize(this GameObject box)
        {
            // For a box that is not registered in dicClosets, GetData hands back a fresh BoxData,
            // and type comes from that default instance.
            BoxType type = GetData(box).type;
            List<float> xPlusList = new List<float>();
            List<float> yPlusList = new List<float>();
            List<float> zPlusList = new List<float>();
            List<float> xMinusList = new List<float>();
            List<float> yMinusList = new List<float>();
            List<float> zMinusList = new List<float>();

            Transform topFrame = null;
            Transform dibian = null;
            // 寻找柜体内部最远边界
            for (int i = 0; i < box.transform.childCount; i++)
            {
                // Only direct children are scanned. Nested boards are not included in the bounds.
                Transform childTr = box.transform.GetChild(i);
                // 忽略非板块
                var tempRenderer = childTr.GetComponent<MeshRenderer>();
                // Children without a MeshRenderer are skipped, so empty groups and helper objects
                // don't widen the frame.
                if (!tempRenderer)
                    continue;

                // 获取当前板块的世界大小
                var size = childTr.GetComponent<MeshRenderer>().bounds.size;
                
                // 获取当前板块的各个边界
                SidePos sp = GetSidePos(childTr.gameObject, true);

                xPlusList.Add(sp.xPlus);
                yPlusList.Add(sp.yPlus);
                zPlusList.Add(sp.zPlus);
                xMinusList.Add(sp.xMinus);
                yMinusList.Add(sp.yMinus);
                zMinusList.Add(sp.zMinus);
                // 完成对立方的包围

                if (childTr.name.ToLower() == FRAME_TOP)
                    topFrame = childTr;

                if (childTr.name.ToLower() == FRAME_FLOOR)
                    dibian = childTr;
            }

            // If no child has a MeshRenderer, the lists are empty and Unity's Mathf.Max and
            // Mathf.Min return 0, which gives a zero size centred on the origin.
            float xPlus = Mathf.Max(xPlusList.ToArray());
            float yPlus = Mathf.Max(yPlusList.ToArray());
            float zPlus = Mathf.Max(zPlusList.ToArray());
            float xMinus = Mathf.Min(xMinusList.ToArray());
            float yMinus = Mathf.Min(yMinusList.ToArray());
            float zMinus = Mathf.Min(zMinusList.ToArray());

            // The centre is the midpoint of each axis. For example, xMinus -0.5 and xPlus 1.5 give
            // a size of 2 and a centre x of 1.5 - 1 = 0.5.
            FrameSize fs = new FrameSize
            {
                size = new Vector3(xPlus - xMinus, yPlus - yMinus, zPlus - zMinus),
                center = new Vector3(xPlus - (xPlus - xMinus) / 2.0f,
                yPlus - (yPlus - yMinus) / 2.0f,
                zPlus - (zPlus - zMinus) / 2.0f)
            };

            // For Frame boxes, the height is cut down to the lower face of the top board. For
            // example, with size.y 2.4, top localPosition.y 1.1 and top height 0.02, offset is 1.2
            // - 1.09 = 0.11, size.y becomes 2.29 and offset.y becomes 0.055.
            if (type == BoxType.Frame)
            {
                if (topFrame != null)
                {
                    float offset = fs.size.y / 2.0f -
                        (topFrame.localPosition.y - topFrame.GetComponent<MeshRenderer>().bounds.size.y / 2.0f);
                    fs.size.y -= offset;
                    fs.offset.y = offset / 2.0f;
                }

                if (dibian != null)
                {
                    // This applies the same trim along z, using the floor board's localPosition.z
                    // and its renderer depth. Half the removed amount is stored in offset.z.
                    float offset = fs.size.z / 2.0f -
                       (dibian.localPosition.z - dibian.GetComponent<MeshRenderer>().bounds.size.z / 2.0f);
                    fs.size.z -= offset;
                    fs.offset.z = offset / 2.0f;
                }
            }

            return fs;
        }

        /// <summary>
        /// 获取单个物体的六个面，第2参数标识是否使用世界坐标系
        /// </summary>
        public static SidePos GetSidePos(this GameObject obj, bool worldSpace = true)
        {
            SidePos sp = new SidePos();
            // The object needs a MeshRenderer or a BoxCollider. The renderer's bounds win when
            // both exist, and with neither, bc is null and reading bc.bounds throws.
            Quaternion rotation = obj.transform.rotation;
            BoxCollider bc = obj.GetComponent<BoxCollider>();
            Vector3 boxSize = obj.GetComponent<MeshRenderer>() ?
                obj.GetComponent<MeshRenderer>().bounds.size : bc.bounds.size;

            // In world mode, the size and position pass through SpaceAlgrim.RoByMtx with the
            // object's rotation and inverse set. abs is set for the size only, so the position
            // keeps its sign.
            boxSize = worldSpace ?
                    SpaceAlgrim.RoByMtx(boxSize, rotation, inverse: true, abs: true) : boxSize;

            Vector3 pos = worldSpace ? SpaceAlgrim.RoByMtx(obj.transform.position, rotation,
                inverse: true, abs: false) : obj.transform.position;

            // The collider's center is added unchanged to all six planes, which shifts the whole
            // box by one offset. Without a collider there is no shift.
            Vector3 boxCenter = bc ? bc.center : Vector3.zero;
            sp.xMinus = pos.x - boxSize.x / 2.0f + boxCenter.x;
            sp.xPlus = pos.x + boxSize.x / 2.0f + boxCenter.x;
            sp.yMinus = pos.y - boxSize.y / 2.0f + boxCenter.y;
            sp.yPlus = pos.y + boxSize.y / 2.0f + boxCenter.y;
            sp.zMinus = pos.z - boxSize.z / 2.0f + boxCenter.z;
            sp.zPlus = pos.z + boxSize.z / 2.0f + boxCenter.z;

            return sp;
        }

        /// <summary>
        /// 设置或移除用于缩放的父物体
        /// </summary>
        public static GameObject SetScaleParent(GameObject obj, bool set)
        {
            // GetSidePos with worldSpace false reads transform.position and the renderer's world
            // bounds, so the new parent sits at the minimum corner of the world-axis box. Scaling
            // that parent then grows the object away from that corner.
            if (set)
            {
                GameObject parent = new GameObject();
                parent.transform.rotation = obj.transform.rotation;
                SidePos sp = GetSidePos(obj, worldSpace: false);
                parent.transform.position = new Vector3(sp.xMinus, sp.yMinus, sp.zMinus);
                // The parent is placed under obj's old parent before obj is attached. Because
                // SetParent keeps the world pose by default, obj does not move, and the parent's
                // scale is then reset to one.
                parent.transform.SetParent(obj.transform.parent);
                parent.transform.localScale = Vector3.one;
                obj.transform.SetParent(parent.transform);
                return parent;
            }
            else
            {               
                // Removal expects obj to be the helper, with the board as its first child. The
                // board goes back to the helper's parent, and Unity's Destroy removes the helper
                // at the end of the frame.
                obj.transform.GetChild(0).SetParent(obj.transform.parent);
                UnityEngine.Object.Destroy(obj);
                return null;
            }
        }

        /// <summary>
        /// 在缩放操作之前，记录每个板件的坐标
        /// 以便在拖拽缩放完成时，还原各个板件的坐标和Localscale
        /// </summary>
        public static void RecordPosBefScale(GameObject obj)
        {
            // For each board, this creates a temporary corner parent only to read its position,
            // then removes it at once. The net effect is that befScalePos holds the board's world
            // minimum corner.
            var data = GetData(obj);
            foreach (var board in data.boards.Values)
            {                
                GameObject parent = SetScaleParent(board.box, set: true);
                board.befScalePos = parent.transform.position;
                SetScaleParent(parent, set: false);
            }
        }

        /// <summary>
        /// 获取板件的最小轴向
        /// </summary>
        public static MinAxis GetMinAxisOfBoard(Vector3 v3)
        {
            // Ties fall through to ZAxis. For example, (0.02, 0.02, 0.5) returns ZAxis because
            // neither strict test passes.
            if (v3.x < v3.y && v3.x < v3.z)
                return MinAxis.XAxis;
            if (v3.y < v3.x && v3.y < v3.z)
                return MinAxis.YAxis;
            return MinAxis.ZAxis;
        }

        /// <summary>
        /// 获取柜体数据
        /// </summary>
        public static BoxData GetData(GameObject obj)
        {
            // An unknown object gets a new BoxData that is not added to dicClosets, so changes to
            // it are not stored.
            return dicClosets.ContainsKey(obj) ? dicClosets[obj] : new BoxData();
        }

        /// <summary>
        /// 根据层次数值获取层次名
        /// </summary>
        public static string LTN(int layer)
        {
            return LayerMask.LayerToName(layer);
        }

        /// <summary>
        /// 根据层次名获取数值
        /// </summary>
        public static int NTL(string name)
        {
            return LayerMask.NameToLayer(name);
        }

        /// <summary>
        /// 获取对墙的方向
        /// </summary>
        public static List<DXDirAgstTWall> GetDXDirectionAgainstTheWall(Vector3 center, Vector3[] path)
        {
            // NameToLayer returns -1 for a missing layer, and in C# 1 << -1 shifts by 31, which
            // selects layer 31 instead.
            int mask = 1 << NTL("WallLayer");
            float maxX = float.MinValue;
            float maxZ = float.MinValue;
            float minX = float.MaxValue;
            float minZ = float.MaxValue;

            foreach (Vector3 p in path)
            {
                maxX = Mathf.Max(p.x, maxX);
                minX = Mathf.Min(p.x, minX);
                maxZ = Mathf.Max(p.z, maxZ);
                minZ = Mathf.Min(p.z, minZ);
            }

            // The ray range is half the larger side of the path's XZ bounding rectangle. For
            // example, x spanning 0..3 and z spanning 0..1 give 1.5, so each ray is 1.52 long.
            // With an empty path, the extremes stay at their start values and range ends as
            // negative infinity.
            float lengthProportion = (maxX - minX) * 0.5f;
            float heightProportion = (maxZ - minZ) * 0.5f;
            float range = Mathf.Max(lengthProportion, heightProportion);

            // Each of the four world-axis directions is tested on its own, in the order forward,
            // back, left, right, so a corner placement yields two entries. dirT only tracks the
            // latest hit and is not returned.
            DXDirAgstTWall dirT = DXDirAgstTWall.None;
            List<DXDirAgstTWall> result = new List<DXDirAgstTWall>();
            // Rays start at center along fixed world axes, not the cabinet's rotated axes. The
            // extra 0.02 lets a wall just past the half-extent still count.
            if (Physics.Raycast(center, Vector3.forward, range + 0.02f, mask))
            {
                dirT = DXDirAgstTWall.Forward;
                result.Add(dirT);
            }
            if (Physics.Raycast(center, Vector3.back, range + 0.02f, mask))
            {
                dirT = DXDirAgstTWall.Back;
                result.Add(dirT);
            }
            if (Physics.Raycast(center, Vector3.left, range + 0.02f, mask))
            {
                dirT = DXDirAgstTWall.Left;
                result.Add(dirT);
            }
            if (Physics.Raycast(center, Vector3.right, range + 0.02f, mask))
            {
                dirT = DXDirAgstTWall.Right;
                result.Add(dirT);
            }
            return result;
        }

        /// <summary>
        /// 获取异形柜对墙的方向
        /// </summary>
        public static List<JXDirAgstTWall> GetJXDirectionAgainstTheWall(GameObject obj)
        {
            // This needs a BoxCollider on obj. The range uses collider.size times localScale, so
            // any parent scaling is not included, and the rays start at the transform position
            // rather than the collider's centre, with a margin of 0.01.
            int mask = 1 << NTL("WallLayer");
            BoxCollider collider = obj.GetComponent<BoxCollider>();
            Vector3 scale = obj.transform.localScale;
            float xProportion = collider.size.x * scale.x * 0.5f;
            float zProportion = collider.size.z * scale.z * 0.5f;
            float range = Mathf.Max(xProportion, zProportion);

            JXDirAgstTWall dirT = JXDirAgstTWall.None;
            List<JXDirAgstTWall> result = new List<JXDirAgstTWall>();
            if (Physics.Raycast(obj.transform.position, Vector3.forward, range + 0.01f, mask))
            {
                dirT = JXDirAgstTWall.Forward;
                result.Add(dirT);
            }
            if (Physics.Raycast(obj.transform.position, Vector3.back, range + 0.01f, mask))
            {
                dirT = JXDirAgstTWall.Back;
                result.Add(dirT);
            }
            if (Physics.Raycast(obj.transform.position, Vector3.left, range + 0.01f, mask))
            {
                dirT = JXDirAgstTWall.Left;
                result.Add(dirT);
            }
            if (Physics.Raycast(obj.transform.position, Vector3.right, range + 0.01f, mask))
            {
                dirT = JXDirAgstTWall.Right;
                result.Add(dirT);
            }
            return result;
        }

        /*当前手动记录缓存的所有衣柜的尺寸*/
        private static Dictionary<string, ClosetGeometryTool> geometryDic = new Dictionary<string, ClosetGeometryTool>();
        /// <summary>
        /// 手动计算衣柜的尺寸（引擎计算不准确）
        /// </summary>
        public static Vector3 GetCabinetSize(GameObject target_obj, ClosetGeometryTool cg, GameObject drag_obj = null)
        {
            // The same cg collects extremes across recursive calls. Pass a fresh
            // ClosetGeometryTool for each measurement, or old extremes carry over.
            Vector3[] tempVertices = null;

            for (int i = 0; i < target_obj.transform.childCount; i++)
            {
                // A child is measured recursively only when it has children, drag_obj is given,
                // and drag_obj has a parent other than target_obj. The recursive call passes no
                // drag_obj, so it goes just one level deeper, and it also writes the child's own
                // entry into geometryDic.
                if (target_obj.transform.GetChild(i).childCount != 0 && drag_obj != null && drag_obj.transform.parent != null && drag_obj.transform.parent != target_obj.transform)
                {
                    cg.size = GetCabinetSize(target_obj.transform.GetChild(i).gameObject, cg);
                    continue;
                }

                // Children without a MeshFilter that did not recurse add nothing to the bounds.
                MeshFilter mf = target_obj.transform.GetChild(i).GetComponent<MeshFilter>();
                if (mf != null)
                    tempVertices = mf.mesh.vertices;
                else
                    continue;

                for (int j = 0; j < tempVertices.Length; j++)
                {
                    // Vertices are moved to world space, so the result includes each child's
                    // position, rotation and scale.
                    Vector3 point = target_obj.transform.GetChild(i).TransformPoint(
                        tempVertices[j].x, tempVertices[j].y, tempVertices[j].z);

                    // Strict comparisons keep the first vertex that reaches an extreme as the
                    // recorded point.
                    if (point.x < cg.xMin) { cg.xMin = point.x; cg.xMinPos = point; }
                    if (point.x > cg.xMax) { cg.xMax = point.x; cg.xMaxPos = point; }
                    if (point.y < cg.yMin) { cg.yMin = point.y; cg.yMinPos = point; }
                    if (point.y > cg.yMax) { cg.yMax = point.y; cg.yMaxPos = point; }
                    if (point.z < cg.zMin) { cg.zMin = point.z; cg.zMinPos = point; }
                    if (point.z > cg.zMax) { cg.zMax = point.z; cg.zMaxPos = point; }
                }
            }

            // Each size is the distance between two extreme points, not the max-minus-min
            // difference. For example, xMaxPos (2,0,0) and xMinPos (0,1,0) give about 2.236, not
            // 2. If no vertex was seen, all points stay zero and the size is zero.
            cg.size.x = Vector3.Distance(cg.xMaxPos, cg.xMinPos);
            cg.size.y = Vector3.Distance(cg.yMaxPos, cg.yMinPos);
            cg.size.z = Vector3.Distance(cg.zMaxPos, cg.zMinPos);

            // Entries are keyed by name, so objects with the same name overwrite each other. The
            // stored value is the caller's own ClosetGeometryTool instance, so later changes to it
            // show up in GetCabinetCenter.
            if (geometryDic.ContainsKey(target_obj.name))
            {
                geometryDic.Remove(target_obj.name);
                geometryDic.Add(target_obj.name, cg);
            }
            else
            {
                geometryDic.Add(target_obj.name, cg);
            }
            return cg.size;
        }

        /// <summary>
        /// 获取模型中心点
        /// </summary>
        public static Vector3 GetCabinetCenter(string name)
        {
            // Only names measured by GetCabinetSize are known. Unknown names return zero, which
            // looks the same as a real centre at the origin.
            if (!geometryDic.ContainsKey(name))
                return Vector3.zero;
            Vector3 center = new Vector3();
            ClosetGeometryTool gt = geometryDic[name];
            // The centre comes from the scalar extremes rather than the stored points. An entry
            // that saw no vertices has MaxValue + MinValue = 0 on each axis, so its centre is
            // zero.
            center.x = (gt.xMax + gt.xMin) * 0.5f;
            center.y = (gt.yMax + gt.yMin) * 0.5f;
            center.z = (gt.zMax + gt.zMin) * 0.5f;
            return center;
        }

        /*显示与隐藏柜门*/

        /// <summary>
        /// 显示与隐藏柜门
        /// </summary>
        static List<GameObject> doorList = new List<GameObject>();
        /// <summary>
        /// Calling again with the same object while its doors are hidden does nothing. A different
        /// object first restores the previous doors through ShowDoor, and then any active
        /// BoxCollider under obj whose name contains DOOR is collected and deactivated.
        /// </summary>
        public static void HideDoor(GameObject obj)
        {
            if (doorList.Count > 0 && oldObj == obj)
                return;
            oldObj = obj;
            ShowDoor();
            var list = obj.GetComponentsInChildren<BoxCollider>();
            foreach (var b in list)
            {
                if (b.name.Contains(DOOR))
                {
                    doorList.Add(b.gameObject);
                }
            }
            foreach (var go in doorList)
            {
                go.SetActive(false);
            }
        }

        public static void ShowDoor()
        {
            // The early return leaves oldObj set, so an object without doors is scanned again on
            // every call.
            if (doorList.Count <= 0)
                return;
            foreach (var go in doorList)
            {
                go.SetActive(true);
            }
            oldObj = null;
            doorList.Clear();
        }

        /// <summary>
        /// 隐藏所有柜门
        /// </summary>
        private static List<GameObject> allDoorList = new List<GameObject>();
        /// <summary>
        /// This does nothing while any doors from an earlier call are still hidden. It keeps its
        /// own list, separate from doorList, so HideDoor/ShowDoor and HideAllDoor/ShowAllDoor do
        /// not clear each other's state.
        /// </summary>
        public static void HideAllDoor()
        {
            if (allDoorList.Count > 0)
                return;

            foreach (var v in CabinetData.CabinetObjsDic)
            {
                if (v.Value.thisObj == null)
                {
                    continue;
                }
                // Only cabinets whose recorded CabinetInfo.layer is one of these four values have
                // their doors hidden. This field is not the GameObject's layer.
                if (v.Value.layer == 81 || v.Value.layer == 82 || v.Value.layer == 83 || v.Value.layer == 84)
                {
                    var list = v.Value.thisObj.GetComponentsInChildren<BoxCollider>();
                    foreach (var b in list)
                    {
                        if (b.name.Contains(DOOR))
                        {
                            allDoorList.Add(b.gameObject);
                        }
                    }
                }
            }
            foreach (var item in allDoorList)
            {
                item.SetActive(false);
            }
        }

        /// <summary>
        /// This reactivates everything hidden by HideAllDoor and empties the list, so the next
        /// HideAllDoor call scans again.
        /// </summary>
        public static void ShowAllDoor()
        {
            foreach (var item in allDoorList)
            {
                item.SetActive(true);
            }
            allDoorList.Clear();
        }

        /*柜子移除撤销*/

        public static Stack<GameObject> RevokeStack = new Stack<GameObject>();
        /// <summary>
        /// Undo and redo move objects between these stacks without activating or deactivating them.
        /// Popping from RevokeStack queues the object for destruction, and popping from
        /// RecoverStack takes it off that queue.
        /// </summary>
        public static Stack<GameObject> RecoverStack = new Stack<GameObject>();

        public static void AddRevokeStack(GameObject go)
        {
            RevokeStack.Push(go);
        }
        public static GameObject RemoveRevokeStack()
        {
            if (RevokeStack.Count > 0)
            {
                var obj = RevokeStack.Pop();
                // A popped entry that is null, which includes objects Unity has already destroyed,
                // is dropped from both stacks but still returned as null.
                if (obj != null)
                {
                    AddRecoverStack(obj);
                    NeedToDestroyCabinetList.Add(obj);
                }
                return obj;
            }
            return null;
        }

        public static void AddRecoverStack(GameObject go)
        {
            RecoverStack.Push(go);
        }
        public static GameObject RemoveRecoverStack()
        {
            if (RecoverStack.Count > 0)
            {
                var obj = RecoverStack.Pop();
                if (obj != null)
                {
                    AddRevokeStack(obj);
                    NeedToDestroyCabinetList.Remove(obj);
                }
                return obj;
            }
            return null;
        }

        /// <summary>
        /// Objects stay alive in this list until ClearNeedDestoryCabinet runs, which lets redo
        /// bring them back.
        /// </summary>
        public static List<GameObject> NeedToDestroyCabinetList = new List<GameObject>();

        public static void ClearNeedDestoryCabinet()
        {
            // Both stacks are emptied first, even when nothing is queued, so no undo or redo is
            // possible after this call.
            RecoverStack.Clear();
            RevokeStack.Clear();
            if (NeedToDestroyCabinetList.Count == 0)
            {
                return;
            }

            foreach (var item in NeedToDestroyCabinetList)
            {
                // Each object is removed from CabinetObjsDic by name before it is destroyed, so a
                // later AddCabinetJsonDataToServer no longer lists it.
                if (CabinetData.CabinetObjsDic.ContainsKey(item.name))
                {
                    CabinetData.CabinetObjsDic.Remove(item.name);
                }
                GameObject.Destroy(item);
            }
            NeedToDestroyCabinetList.Clear();
        }

        /// <summary>
        /// 将场景里所有的柜子转成json数据
        /// </summary>
        public static string AddCabinetJsonDataToServer()
        {
            // This builds the JSON and returns it without sending it anywhere. Each board id is
            // the culture-formatted current time with "/", ":" and spaces removed, followed by the
            // millisecond and a random number from 0 to 998,999.
            List<CabinetBodyData> cabinetbd = new List<CabinetBodyData>();
            foreach (var v in CabinetData.CabinetObjsDic)
            {
                CabinetBodyData cabinetData = new CabinetBodyData();
                Dictionary<GameObject, MeshData> meshData = GetMeshData(v.Value.thisObj);
                foreach (var item in meshData)
                {
                    var tempRandom = UnityEngine.Random.Range(0, 999999);
                    var tempTimeStr = System.DateTime.Now.ToString();
                    tempTimeStr = tempTimeStr.Replace("/", string.Empty);
                    tempTimeStr = tempTimeStr.Replace(":", string.Empty);
                    tempTimeStr = tempTimeStr.Replace(" ", string.Empty) + System.DateTime.Now.Millisecond + tempRandom;

                    BoardData board = new BoardData();
                    MeshData newMeshData = new MeshData();

                    board.id = tempTimeStr;
                    board.name = item.Key.name;
                    board.position = Vec3ToVec_3(item.Key.transform.position);
                    board.localPos = Vec3ToVec_3(item.Key.transform.localPosition);
                    board.rotation = QuaToVec_4(item.Key.transform.rotation);

                    // Every direct child of a cabinet needs a BoxCollider, or reading bc.size
                    // fails.
                    BoxCollider bc = item.Key.GetComponent<BoxCollider>();
                    board.bc_size = Vec3ToVec_3(bc.size);
                    board.bc_center = Vec3ToVec_3(bc.center);
                    board.scale = Vec3ToVec_3(item.Key.transform.localScale);

                    // The lists are assigned by reference, so board.meshData shares them with the
                    // dictionary built by GetMeshData.
                    newMeshData.vertices = item.Value.vertices;
                    newMeshData.index = item.Value.index;
                    newMeshData.normals = item.Value.normals;
                    newMeshData.uv = item.Value.uv;
                    board.meshData = newMeshData;

                    cabinetData.boards.Add(board);
                }
                cabinetData.name = v.Key;
                // Size and centre come from the collider values stored in CabinetInfo, not from
                // fresh measurements.
                cabinetData.size = Vec3ToVec_3(v.Value.bc_size);
                cabinetData.center = Vec3ToVec_3(v.Value.bc_center);
                cabinetData.scale = Vec3ToVec_3(v.Value.thisObj.transform.localScale);
                cabinetData.position = Vec3ToVec_3(v.Value.thisObj.transform.position);
                cabinetData.rotation = QuaToVec_4(v.Value.thisObj.transform.rotation);
                cabinetbd.Add(cabinetData);
            }
            // LitJson writes the public fields. Because every number is already a string, its
            // format follows the current culture's float ToString.
            string json = LitJson.JsonMapper.ToJson(cabinetbd);
            UnityEngine.Debug.Log(json);
            return json;
        }
       
        public static bool isCouldDrag = true;
        /// <summary>
        /// 获取衣柜中meshFilter组件的数据
        /// </summary>

        public static Dictionary<GameObject, MeshData> GetMeshData(GameObject obj)
        {
            // Each direct child gets exactly one entry, including children with no mesh, whose
            // MeshData stays empty.
            Dictionary<GameObject, MeshData> data = new Dictionary<GameObject, MeshData>();

            foreach (Transform child in obj.transform)
            {
                MeshData meshinfos = new MeshData();
                //抽屉是一组板件，没有自己的网格：存下它各板件合成的网格
                foreach (MeshFilter meshFilter in child.GetComponent<MeshFilter>() ? new[] { child.GetComponent<MeshFilter>() } : child.GetComponentsInChildren<MeshFilter>())
                {
                    // Triangle indices are offset by the current vertex count so they point into
                    // the merged list. For example, if the first mesh has 24 vertices, index 0 of
                    // the second becomes 24.
                    int first = meshinfos.vertices.Count;
                    Vector3[] meshVertices = meshFilter.mesh.vertices;
                    int[] meshIndex = meshFilter.mesh.triangles;
                    Vector3[] meshNormals = meshFilter.mesh.normals;
                    Vector2[] uv = meshFilter.mesh.uv;

                    for (int n = 0; n < meshVertices.Length; n++)
                    {
                        // Vertices are stored in world space, while normals further down are kept
                        // in each mesh's own local space.
                        meshVertices[n] = meshFilter.transform.TransformPoint(meshVertices[n]);
                        meshinfos.vertices.Add(Vec3ToVec_3(meshVertices[n]));
                    }
                    for (int i = 0; i < meshIndex.Length; i++)
                    {
                        meshinfos.index.Add(first + meshIndex[i]);
                    }
                    for (int n = 0; n < meshNormals.Length; n++)
                    {
                        meshinfos.normals.Add(Vec3ToVec_3(meshNormals[n]));
                    }
                    for (int n = 0; n < uv.Length; n++)
                    {
                        meshinfos.uv.Add(Vec2ToVec_2(uv[n]));
                    }
                }
                data.Add(child.gameObject, meshinfos);

            }
            return data;
        }

        /// <summary>
        /// Vector2向量 转成 Vector2D向量
        /// </summary>
        public static Vector_2D Vec2ToVec_2(Vector2 v2)
        {
            // float.ToString uses the current culture, so the decimal separator may be a comma,
            // and whoever parses these strings must use the same culture.
            Vector_2D v2d = new Vector_2D()
            {
                x = v2.x.ToString(),
                y = v2.y.ToString()
            };
            return v2d;
        }

        /// <summary>
        /// Vector3向量 转成 Vector3D向量
        /// </summary>
        public static Vector_3D Vec3ToVec_3(Vector3 v3)
        {
            Vector_3D v3d = new Vector_3D()
            {
                x = v3.x.ToString(),
                y = v3.y.ToString(),
                z = v3.z.ToString()
            };
            return v3d;
        }
        /// <summary>
        /// Quaternion 转成 Vector4D
        /// </summary>
        public static Vector_4D QuaToVec_4(Quaternion v4)
        {
            Vector_4D v4d = new Vector_4D()
            {
                x = v4.x.ToString(),
                y = v4.y.ToString(),
                z = v4.z.ToString(),
                w = v4.w.ToString()
            };
            return v4d;
        }

        /// <summary>
        /// 负责从数据库中还原柜子数据
        /// </summary>
        public static void RegainYGData(JsonData data)
        {
            // Each record of data needs an "id" and a "json" string, and that string must parse to
            // an array of cabinets in the CabinetBodyData shape.
            UnityEngine.Debug.Log(data.Count);
            for (int i = 0; i < data.Count; i++)
            {
                UnityEngine.Debug.Log(data[i]["id"].ToString());
                UnityEngine.Debug.Log(data[i]["json"].ToString());
                JsonData jsonData = JsonMapper.ToObject(data[i]["json"].ToString());
                for (int j = 0; j < jsonData.Count; j++)//每个柜子
                {
                    JsonData boardData = jsonData[j]["boards"];
                    UnityEngine.Debug.Log("jsonCount: " + jsonData.Count + " cabinetName: " + jsonData[j]["name"] + " cabinetBoard: " + jsonData[j]["boards"].Count);
                    // This reads the first board, so each cabinet is expected to have at least
                    // one.
                    UnityEngine.Debug.Log("boarlist[0].vertices:  " + jsonData[j]["boards"][0]["meshData"].Count);
                    string cabinetName = jsonData[j]["name"].ToString();
                    //在箱体下创建衣柜
                    string AllodbID = string.Empty;
                    UnityEngine.Debug.Log(cabinetName);
                    // ClosetJsonMgr.ParseJsonToData2 builds the cabinet from its JSON, and
                    // aimBox.box must carry a BoxCollider for the registration below.
                    BoxData aimBox = ClosetJsonMgr.ParseJsonToData2(jsonData[j], cabinetName, AllodbID);
                    //登记还原的柜子，再次保存时随订单上传
                    BoxCollider bc = aimBox.box.GetComponent<BoxCollider>();
                    // This overwrites any entry with the same name. layer is not set here, so
                    // HideAllDoor's layer filter only matches these cabinets if the default value
                    // is one of its four values.
                    CabinetData.CabinetObjsDic[cabinetName] = new CabinetInfo { thisObj = aimBox.box, bc_size = bc.size, bc_center = bc.center };
                }
            }
        }
    }

    /// <summary>
    /// 获取主体结构
    /// </summary>
    public class CabinetBodyData
    {
        /// <summary>
        /// This is the key the cabinet had in CabinetData.CabinetObjsDic.
        /// </summary>
        public string name;
        /// <summary>
        /// size and center are the stored BoxCollider size and center, while scale, position and
        /// rotation come from the cabinet's transform.
        /// </summary>
        public Vector_3D size = new Vector_3D();
        public Vector_3D center = new Vector_3D();
        public Vector_3D scale = new Vector_3D();
        public Vector_3D position = new Vector_3D();
        public Vector_4D rotation = new Vector_4D();
        public List<BoardData> boards = new List<BoardData>();
    }

    /// <summary>
    /// 储存衣柜板块外形数据的字符串
    /// </summary>
    public class BoardData
    {
        public string id;
        public string name;
        /// <summary>
        /// AddCabinetJsonDataToServer never sets this field, so each saved board carries this
        /// default.
        /// </summary>
        public string texName = "248";
        public Vector_3D scale = new Vector_3D();
        public Vector_3D bc_size = new Vector_3D();
        public Vector_3D bc_center = new Vector_3D();
        public Vector_3D position = new Vector_3D();
        public Vector_3D localPos = new Vector_3D();
        public Vector_4D rotation = new Vector_4D();
        public MeshData meshData = new MeshData();
    }

    /// <summary>
    /// 储存衣柜板块的顶点数据
    /// </summary>
    public class MeshData
    {
        /// <summary>
        /// index holds triangles that point into vertices. vertices are in world space, normals are
        /// in mesh-local space, and uv runs alongside the source vertices.
        /// </summary>
        public List<Vector_3D> vertices = new List<Vector_3D>();
        public List<int> index = new List<int>();
        public List<Vector_2D> uv = new List<Vector_2D>();
        public List<Vector_3D> normals = new List<Vector_3D>();
    }
    /// <summary>
    /// 重写Unity的结构体（Vector2）
    /// </summary>
    public class Vector_2D
    {
        /// <summary>
        /// Components are stored as strings produced by the current culture's float ToString.
        /// </summary>
        public string x;
        public string y;
    }
    /// <summary>
    /// 重写Unity的结构体（Vector3）
    /// </summary>
    public class Vector_3D
    {
        public string x;
        public string y;
        public string z;
    }

    /// <summary>
    /// 重写Unity的结构体（四元数）
    /// </summary>
    public class Vector_4D
    {
        public string x;
        public string y;
        public string z;
        public string w;
    }

    /// <summary>
    /// 当手动获取衣柜尺寸时，负责储存数据
    /// </summary>
    public class ClosetGeometryTool
    {
        /// <summary>
        /// The extremes start inverted so the first point sets every bound. An instance keeps what
        /// it has seen, so reusing one across measurements mixes their bounds.
        /// </summary>
        public Vector3 size = new Vector3(0, 0, 0);

        public float xMax = float.MinValue;
        public float yMax = float.MinValue;
        public float zMax = float.MinValue;
        public float xMin = float.MaxValue;
        public float yMin = float.MaxValue;
        public float zMin = float.MaxValue;

        /// <summary>
        /// These points start at zero. If no vertex is processed, GetCabinetSize reports a zero
        /// size.
        /// </summary>
        public Vector3 xMaxPos = Vector3.zero;
        public Vector3 yMaxPos = Vector3.zero;
        public Vector3 zMaxPos = Vector3.zero;
        public Vector3 xMinPos = Vector3.zero;
        public Vector3 yMinPos = Vector3.zero;
        public Vector3 zMinPos = Vector3.zero;
    }

}
