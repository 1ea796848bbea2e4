/*
 * Holds the shared static state and logic for the eight resize handles used by ceilings,
 * floor-painting regions and structural pieces. A press on a piece goes through CreateParentTran,
 * which picks the container for the mode, then CreateEightPoints, which builds the handles once
 * under that container and places them on the top face of the piece's BoxCollider. While a handle
 * is dragged, DragPoint resizes and moves the piece through OnDragPoint and SetScale, then
 * re-places every handle. While the piece itself is dragged, DragCubeObj only re-places the
 * handles. All callers share the mode, target, container and handle list in these static fields,
 * so only one piece carries handles at a time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using script.common;

/// <summary>
/// 顶顶+、水墨道、结构共用
/// </summary>
public class MergeDrag
{
    public static Material SelectedMat;
    public static Material UnselctedMat;
    /// <summary>
    /// Root of the eight handles, parented under allParent. HideShowPoints toggles it, and
    /// ObjectDrag.OnDel nulls it when the whole container is destroyed.
    /// </summary>
    public static GameObject pointsParent;
    public static GameObject allParent;
    /// <summary>
    /// Handles in index order 0 to 7. Each handle's name is its index, and OnDragPoint reads those
    /// names to pick the resize rule.
    /// </summary>
    public static List<GameObject> dragPoints = new List<GameObject>();
    /// <summary>
    /// Mode of the current selection. A change of mode in CreateEightPoints discards the old
    /// handles, and PinHuaPointDrag reads it to choose which object a handle drag resizes.
    /// </summary>
    public static ClickModeType currClickType = ClickModeType.None;
    /// <summary>
    /// Piece last pressed through ObjectDrag; only that piece reacts to OnMouseDrag.
    /// </summary>
    public static GameObject targetObject;
    static Dictionary<string, int> nameToIndex;

    /// <summary>
    /// Runs every frame through SystemEvt.updateEvt, and ObjectDrag.OnDel unsubscribes it. On a
    /// left press with no mode active, hitting any collider not tagged JieGou hides the handles,
    /// while a press that hits nothing leaves them shown.
    /// </summary>
    public static void MergeDragUpdate()
    {
        if (pointsParent != null && EnumList.mType == EnumList.ViewType.TwoD)
        {
            if (Input.GetMouseButtonDown(0))
            {
                RaycastHit hit;
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(ray, out hit, Mathf.Infinity))
                {
                    if (!hit.collider.gameObject.CompareTag("JieGou"))
                        HideShowPoints(false);
                }
            }
        }
    }

    /// <summary>
    /// 点击：顶顶+、水墨道、结构 一个物体后
    /// </summary>
    public static void CreateParentTran(ClickModeType clickMode)
    {
        // Points allParent at the chosen mode's container; a mode without a case keeps the
        // previous container.
        if (currClickType != clickMode)
        {
            dragPoints.Clear();
            GameObject.Destroy(pointsParent);
            pointsParent = null;
        }
        currClickType = clickMode;
        switch (clickMode)
        {
            case ClickModeType.JieGou:
                allParent = JieGouMgr.JieGouParent;
                break;
            case ClickModeType.DiaoDing:
                allParent = DownAssetController.Model;
                break;
            case ClickModeType.ShuiMoDao:
                allParent = PinHuaMgr.pinHuaObjParent;
                break;
        }
    }

    /// <summary>  创建8个拖动点
    /// 1、获取定顶 prefab。
    /// 2、创建8个拖动小球点，并且加 “PinHuaPointDrag”脚本（上传点击与移动事件）
    /// </summary>
    public static void CreateEightPoints(ClickModeType clickMode, GameObject cubeObj)
    {
        // Switching mode drops the existing handles, because their tag, layer and components
        // belong to the old mode; the emptied list then forces a rebuild below.
        if (currClickType != clickMode)
        {
            currClickType = clickMode;
            dragPoints.Clear();
            GameObject.Destroy(pointsParent);
        }
        // Handles destroyed with their container (a cleared canvas) are built again.
        if (pointsParent == null)
            dragPoints.Clear();
        if (SelectedMat == null || UnselctedMat == null)
        {
            SelectedMat = Resources.Load("ShuiDao/Materials/selectedMat") as Material;
            UnselctedMat = Resources.Load("ShuiDao/Materials/UnselectMat") as Material;
            Resources.UnloadUnusedAssets();
        }
        // Handles are built only while the list is empty, so later presses in the same mode reuse
        // them and just move them.
        if (dragPoints.Count == 0)
        {
            // Handles take the tag and layer of their mode's pieces; a mode without a case leaves
            // them on Default with an empty tag.
            string layerName = "Default", tag = string.Empty;
            switch (clickMode)
            {
                case ClickModeType.JieGou:
                    layerName = "JieGou"; tag = "JieGou"; break;
                case ClickModeType.DiaoDing:
                    layerName = "Jiaju_roof"; tag = "model"; break;
                case ClickModeType.ShuiMoDao:
                    layerName = "EditRegion"; tag = "PinHua"; break;
            }
            GameObject p = Resources.Load<GameObject>("ShuiDao/Prefabs/Anchor");
            Resources.UnloadUnusedAssets();
            // The container is created under allParent only when missing, so allParent must
            // already be set by CreateParentTran.
            if (pointsParent == null)
            {
                pointsParent = new GameObject("PointsParent");
                pointsParent.transform.localPosition = Vector3.zero;
                pointsParent.transform.localScale = Vector3.one;
                pointsParent.transform.SetParent(allParent.transform);
                pointsParent.tag = tag;
                pointsParent.layer = LayerMask.NameToLayer(layerName);
            }
            for (int i = 0; i < 8; i++)
            {
                var b = GameObject.Instantiate(p);
                b.transform.localPosition = Vector3.zero;
                b.transform.SetParent(pointsParent.transform);
                switch (clickMode)
                {
                    case ClickModeType.JieGou:
                        b.AddComponent<JieGouDragPointMgr>(); 
                        b.AddComponent<PinHuaPointDrag>();
                        break;
                    case ClickModeType.DiaoDing:
                        b.AddComponent<PinHuaPointDrag>();
                        break;
                    case ClickModeType.ShuiMoDao:
                        b.AddComponent<PinHuaPointDrag>();
                        break;
                }
                dragPoints.Add(b);
                // The name is the handle's index, matching its slot in SetPointPosition's
                // pointArray and the name cases in OnDragPoint.
                b.name = i + "";
                b.tag = tag;
                b.layer = LayerMask.NameToLayer(layerName);
            }
        }
        // 移动拖动点的位置
        SetPointPosition(cubeObj, dragPoints);
    }

    /// <summary> 2.
    /// 世界坐标
    /// 点拖动的时候，移动cube，缩放Cube，以及移动距离该变轴点坐标
    /// </summary>
    /// <param name="targetPoint">8个点中，拖动的单个点</param>
    public static void DragPoint(GameObject target, GameObject targetPoint)
    {
        // Resizes first and then re-places all handles from the new transform, so the handles
        // never lag one step behind the piece's size.
        OnDragPoint(target, targetPoint);
        SetPointPosition(target, dragPoints);
    }

    /// <summary> 3.
    /// 世界坐标
    /// 拖动物体的时候，其他没拖的8个关联点跟着变化
    /// </summary>
    /// <param name="cubeObj">拖动的房顶+水墨道+外墙物体</param>
    public static void DragCubeObj(GameObject cubeObj)
    {
        if (dragPoints.Count <= 0 || cubeObj == null)
            return;
        SetPointPosition(cubeObj, dragPoints);
    }

    /// <summary> "2"
    /// 设置拖动小球点的位置，跟随目标物体变化，没有拖动时候，物体的缩放和位置的改变，都会跟着变化
    /// </summary>
    /// <param name="target">拖动的物体</param>
    /// <param name="points">Anchor小球点</param>
    static void SetPointPosition(GameObject target, List<GameObject> points)
    {
        // Handles sit on the collider's top face in local space: 0 at the (-x,+z) corner, 1 mid +z
        // edge, 2 at (+x,+z), 3 mid +x edge, 4 at (+x,-z), 5 mid -z edge, 6 at (-x,-z), 7 mid -x
        // edge. Even indices are corners, odd ones are edge midpoints, and i+4 mod 8 is always the
        // opposite handle.
        Vector3 center = target.transform.GetComponent<BoxCollider>().center;
        Vector3 a = target.transform.GetComponent<BoxCollider>().size / 2;
        float offset = 0.001f;

        List<Vector3> pointArray = new List<Vector3>()
           {
               new Vector3(center.x - a.x, center.y + a.y + offset, center.z + a.z),
               new Vector3(center.x,center.y + a.y + offset,center.z + a.z),
               new Vector3(center.x + a.x,center.y + a.y + offset,center.z + a.z),
               new Vector3(center.x + a.x,center.y + a.y + offset,center.z),
               new Vector3(center.x + a.x,center.y + a.y + offset,center.z - a.z),
               new Vector3(center.x ,center.y + a.y + offset,center.z - a.z),
               new Vector3(center.x - a.x,center.y + a.y + offset,center.z - a.z),
               new Vector3(center.x - a.x,center.y + a.y + offset,center.z)
           };

        for (int i = 0; i < pointArray.Count; i++)
        {
            // Returns without placing anything when the list is empty, as after OnDel cleared it.
            if (points.Count <= 0)
                return;
            GameObject point = points[i];
            var worldPos = target.transform.TransformPoint(pointArray[i]);//坐标转换为世界坐标
            point.transform.localPosition = worldPos;
            // Handles copy the piece's rotation so they stay aligned with its sides.
            point.transform.eulerAngles = target.transform.eulerAngles;
            point.SetActive(true);
        }
    }

    /// <summary> "2.1"
    /// 拖动单个拖动小球，改变物体大小和位置。（未拖动的小球位置改变，在SetPointPosition方法处理）
    /// </summary>
    /// <param name="target">拖动的物体</param>
    /// <param name="targetPoint">拖动小球</param>
    static void OnDragPoint(GameObject target, GameObject targetPoint)
    {
        if (target == null || targetPoint == null)
            return;
        // A drag whose ray misses the floor layer leaves the piece as it is. hitPoint's height is
        // forced to the piece's own height, so every later distance is horizontal.
        Vector3 hitPoint = Vector3.zero;
        if (Input.GetMouseButton(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out RaycastHit hit, Mathf.Infinity, (1 << LayerMask.NameToLayer("FloorLayer"))))
            {
                hitPoint = hit.point;
                hitPoint.y = target.transform.position.y;
            }
            else
                return;
        }

        BoxCollider col = target.transform.GetComponent<BoxCollider>();
        if (col == null)
        {
            return;
        }
        Vector3 invertLocalPos = target.transform.InverseTransformPoint(hitPoint);
        float percentW = 0f, percentH = 0f;
        // Edge handles: the floor point is taken into local space and every coordinate but the
        // handle's own axis is zeroed. Handles 1 and 5 then move only along local z, and 3 and 7
        // only along local x, on the line through the piece's origin. Example: for handle 1, a
        // local hit of (0.4, 0, 1.8) becomes (0, 0, 1.8).
        if (targetPoint.name == "1" || targetPoint.name == "3" || targetPoint.name == "5" || targetPoint.name == "7")
        {
            switch (targetPoint.name)
            {
                case "1":
                    invertLocalPos = new Vector3(0, 0, invertLocalPos.z);

                    break;
                case "3":
                    invertLocalPos = new Vector3(invertLocalPos.x, 0, 0);
                    break;
                case "5":
                    invertLocalPos = new Vector3(0, 0, invertLocalPos.z);
                    break;
                case "7":
                    invertLocalPos = new Vector3(invertLocalPos.x, 0, 0);
                    break;
            }
            hitPoint = target.transform.TransformPoint(invertLocalPos);
        }
        else if (targetPoint.name == "0" || targetPoint.name == "2" || targetPoint.name == "4" || targetPoint.name == "6")
        {
            // Corner handles: width (0 to 2), depth (0 to 6) and diagonal (0 to 4) are measured in
            // world space. Width and depth are kept as fractions of the diagonal so SetScale can
            // hold the aspect ratio. Example: width 3, depth 4 and diagonal 5 give percentW 0.6
            // and percentH 0.8.
            Vector3 p_world0 = mGetWorldPos(target, 0);
            Vector3 p_world4 = mGetWorldPos(target, 4);
            Vector3 p_world2 = mGetWorldPos(target, 2);
            Vector3 p_world6 = mGetWorldPos(target, 6);

            float wValue0 = Vector3.Distance(p_world0, p_world2);
            float wValue1 = Vector3.Distance(p_world0, p_world6);
            float wValue2 = Vector3.Distance(p_world0, p_world4);

            percentW = wValue0 / wValue2;
            percentH = wValue1 / wValue2;
            if (targetPoint.name == "0" || targetPoint.name == "4")//0--4
            {
                // Projects the floor point onto the 0 to 4 diagonal in the XZ plane. d1 is the
                // line's direction, and resultX1 and resultZ1 are the perpendicular foot. Example:
                // corners at (0,0) and (4,4), and a point at (4,0) projects to (2,2).
                Vector3 d1 = new Vector3(p_world0.x - p_world4.x, 0, p_world0.z - p_world4.z);
                Vector3 foot1 = p_world4 + Vector3.Project(new Vector3(hitPoint.x - p_world4.x, 0, hitPoint.z - p_world4.z), d1);
                float resultX1 = foot1.x;
                float resultZ1 = foot1.z;
                hitPoint = new Vector3(resultX1, hitPoint.y, resultZ1);
            }
            else if (targetPoint.name == "2" || targetPoint.name == "6")//2--6
            {
                // Same projection onto the 2 to 6 diagonal, so a corner drag only changes size,
                // never proportions.
                Vector3 d2 = new Vector3(p_world2.x - p_world6.x, 0, p_world2.z - p_world6.z);
                Vector3 foot2 = p_world6 + Vector3.Project(new Vector3(hitPoint.x - p_world6.x, 0, hitPoint.z - p_world6.z), d2);
                float resultX2 = foot2.x;
                float resultZ2 = foot2.z;
                hitPoint = new Vector3(resultX2, hitPoint.y, resultZ2);
            }
        }

        // Each handle is paired with its opposite (index plus four, mod eight), which stays fixed
        // while the piece stretches toward the dragged point. Edge handles scale one axis, and
        // corner handles scale both in proportion.
        switch (targetPoint.name)
        {
            case "1":
                SetScale(target, "5", hitPoint, "forward", percentW, percentH);
                break;
            case "3":
                SetScale(target, "7", hitPoint, "right", percentW, percentH);
                break;
            case "5":
                SetScale(target, "1", hitPoint, "forward", percentW, percentH);
                break;
            case "7":
                SetScale(target, "3", hitPoint, "right", percentW, percentH);
                break;
            case "0":
                SetScale(target, "4", hitPoint, "dengbi", percentW, percentH);
                break;
            case "2":
                SetScale(target, "6", hitPoint, "dengbi", percentW, percentH);
                break;
            case "4":
                SetScale(target, "0", hitPoint, "dengbi", percentW, percentH);
                break;
            case "6":
                SetScale(target, "2", hitPoint, "dengbi", percentW, percentH);
                break;
        }
    }

    /// <summary>
    /// Returns the world position of handle i with the same layout as SetPointPosition but without
    /// the small lift; an index outside 0 to 7 returns the world origin.
    /// </summary>
    static Vector3 mGetWorldPos(GameObject target, int i)
    {
        Vector3 p_world0 = Vector3.zero;
        Vector3 center = target.GetComponent<BoxCollider>().center;
        Vector3 a = target.GetComponent<BoxCollider>().size / 2;
        switch (i)
        {
            case 0: p_world0 = target.transform.TransformPoint(new Vector3(center.x - a.x, center.y + a.y, center.z + a.z)); break;
            case 4: p_world0 = target.transform.TransformPoint(new Vector3(center.x + a.x, center.y + a.y, center.z - a.z)); break;
            case 2: p_world0 = target.transform.TransformPoint(new Vector3(center.x + a.x, center.y + a.y, center.z + a.z)); break;
            case 6: p_world0 = target.transform.TransformPoint(new Vector3(center.x - a.x, center.y + a.y, center.z - a.z)); break;
            case 1: p_world0 = target.transform.TransformPoint(new Vector3(center.x, center.y + a.y, center.z + a.z)); break;
            case 3: p_world0 = target.transform.TransformPoint(new Vector3(center.x + a.x, center.y + a.y, center.z)); break;
            case 5: p_world0 = target.transform.TransformPoint(new Vector3(center.x, center.y + a.y, center.z - a.z)); break;
            case 7: p_world0 = target.transform.TransformPoint(new Vector3(center.x - a.x, center.y + a.y, center.z)); break;
        }
        return p_world0;
    }

    /// <summary>
    /// 设置物体宽度或长度缩放，以及物体的位置
    /// </summary>
    /// <param name="name">单个拖动点不能进行缩放，另外两个点未知</param>
    /// <param name="pos">当前拖动的拖动小球位置</param>
    /// <param name="driction">拖动方向</param>
    static void SetScale(GameObject target, string name, Vector3 pos, string driction, float db0, float db1)
    {
        // The new span is the horizontal distance from the dragged point to the opposite handle,
        // and its midpoint becomes the new position. This keeps the opposite side in place when
        // the collider's center lies at the object's origin.
        Vector3 localScale = target.transform.localScale;
        Vector3 p_world1 = mGetWorldPos(target, int.Parse(name));
        p_world1.y = pos.y;
        float distance = Vector3.Distance(pos, p_world1);
        Vector3 hitPoint = (pos + p_world1) / 2;
        Vector3 size = target.GetComponent<BoxCollider>().size;
        switch (driction)
        {
            case "forward":
                // Example: with size.z 2 and a span of 6, scale.z becomes 3, and x is untouched.
                localScale = new Vector3(localScale.x, localScale.y, distance / size.z);
                break;
            case "right":
                localScale = new Vector3(distance / size.x, localScale.y, localScale.z);
                break;
            // dis2 is the new diagonal length, split by the stored fractions. Example: fractions
            // 0.6 and 0.8, a diagonal of 10 and a collider size of 1 give x and z scales of 6 and
            // 8.
            case "dengbi":
                float dis2 = Vector3.Distance(pos, p_world1);
                localScale = new Vector3(db0 * dis2 / size.x, localScale.y, db1 * dis2 / size.z);
                break;
        }
        // The x and z scales are floored at 0.1, so dragging a handle onto its opposite cannot
        // shrink the piece to nothing; y is never changed here.
        float minsize = 0.1f;
        if (localScale.x <= minsize) localScale.x = minsize;
        if (localScale.z <= minsize) localScale.z = minsize;
        target.transform.localScale = localScale;
        target.transform.position = hitPoint;
    }

    /// <summary>
    /// 隐藏或显示 8个拖动小球
    /// </summary>
    public static void HideShowPoints(bool bl)
    {
        if (pointsParent != null)
            pointsParent.SetActive(bl);
    }

    public static void HildPoints()
    {
        HideShowPoints(false);
        Debug.Log("隐藏");
    }

    /// <summary>
    /// Moves obj to the floor point under the cursor plus the grab offset recorded in
    /// ObjectDrag.OnMouseDown, so the piece keeps its place relative to the cursor. Nothing happens
    /// when the ray misses the floor layer. The piece keeps its height, and AttachMgr.AttachCtr then
    /// runs against the wall layer.
    /// </summary>
    public static void SetPosition(GameObject obj, Vector3 offset)
    {
        Ray r = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit rInfo;
        if (Physics.Raycast(r, out rInfo, Mathf.Infinity, (1 << LayerMask.NameToLayer("FloorLayer"))))
        {
            Vector3 point = rInfo.point + offset;
            point.y = obj.transform.position.y;
            obj.transform.position = point;
            AttachMgr.AttachCtr(obj, 1 << LayerMask.NameToLayer("WallLayer"), obj.transform.forward, true, 0.3f);
        }
    }
}
