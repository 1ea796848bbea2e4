/*
 * Resizes a selected cabinet part from the millimetre dimensions in the attribute panel, then
 * re-anchors it and lays out its named child boards. Selecting one of several box types opens the
 * panel with the part's current size. Drag start and end messages go through ReadyScale, and each
 * attribute message goes through Scaling. Scaling sets localScale so that collider size times all
 * ancestor scales equals the entered size, keeps the datum corner fixed, snaps the part to the
 * floor by raycast and rebuilds the children. Advanced-parameter messages store new values and
 * rearrange the boards named "diban-qian", "diban" and "beiban". The static offGround carries the
 * height above the floor between calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Alchemy;
using static Global.GEnum;

public class ClosetScale
{
    /// <summary>
    /// Object taken from SelectionMgr each time ReadyScale runs, at drag start and at drag end.
    /// </summary>
    private GameObject selectObj;
    /// <summary>
    /// Scale parent returned by ClosetTools.SetScaleParent at drag start; set back to null at drag
    /// end.
    /// </summary>
    private GameObject selectObjParent;
    /// <summary>
    /// Base collider size. ReadyScale fills it from the data's box, Scaling overwrites it with the
    /// selected object's own collider size, and SetObjLocation reads whichever value was set last.
    /// </summary>
    private Vector3 obj_size;
    /// <summary>
    /// True from a drag-start message until the matching drag-end message; while it is false,
    /// slider-flagged attribute messages do not scale anything.
    /// </summary>
    private bool drag;
    public static bool isSliderChange = false;

    public const float FLOORHEIGH = 0;//距地面高度
    /// <summary>
    /// Height above the floor in millimetres, shared by all instances. Selection shows it in the
    /// panel, and Scaling replaces it with the value ResetPosByDatumPoint returns.
    /// </summary>
    public static float offGround = 0;

    /// <summary>
    /// Sends resize values, drag start and end, and advanced parameters to ScaleChanged,
    /// SliderStatusEvtHdl and AdvParaSetting.
    /// </summary>
    public ClosetScale()
    {
        GameMessage<MessageDef.OnEditorAttribute>.msgHandler +=
            new GameMessage<MessageDef.OnEditorAttribute>.GameMessageHandle(ScaleChanged);
        GameMessage<MessageDef.OnEditorAttributeDrag>.msgHandler +=
            new GameMessage<MessageDef.OnEditorAttributeDrag>.GameMessageHandle(SliderStatusEvtHdl);
        GameMessage<MessageDef.ParaName>.msgHandler +=
            new GameMessage<MessageDef.ParaName>.GameMessageHandle(AdvParaSetting);


        // The same Selection handler is registered for nine box types, so selecting any of them
        // opens the attribute window.
        SelectionMgr.AddSelectionEvtListener(Selection, BoxType.Board);
        SelectionMgr.AddSelectionEvtListener(Selection, BoxType.ClosetCeil);
        SelectionMgr.AddSelectionEvtListener(Selection, BoxType.ClosetFloor);
        SelectionMgr.AddSelectionEvtListener(Selection, BoxType.Door);
        SelectionMgr.AddSelectionEvtListener(Selection, BoxType.DoorFrame);
        SelectionMgr.AddSelectionEvtListener(Selection, BoxType.Drawer);
        SelectionMgr.AddSelectionEvtListener(Selection, BoxType.Frame);
        SelectionMgr.AddSelectionEvtListener(Selection, BoxType.GroupBoards);
        SelectionMgr.AddSelectionEvtListener(Selection, BoxType.KitchenBox);
    }

    /// <summary>
    /// 打开属性弹窗
    /// </summary>
    ///
    private void Selection(GameObject obj)
    {
        //不能缩放的物体tag
        switch (obj.tag)
        {
            // Parts with these tags return before any window opens, so they cannot be resized
            // through this panel.
            case "ClosetQianDang": return;
            case "ClosetBoard": return;
            case "ClosetDingXian": return;
            case "ClosetJiaoXian": return;
            default: break;
        }

        // BoxData supplies the display name and the resizeable limits shown in the panel.
        BoxData data = ClosetTools.GetData(obj);

        var attr = new MessageDef.OnEditorAttribute();
        attr.angle = obj.transform.eulerAngles.y;
        Vector3 v = obj.GetComponent<BoxCollider>().size;
        Vector3 scale = obj.transform.localScale;
        // Only the immediate parent's scale is folded in here, while Scaling multiplies the whole
        // ancestor chain through GetParentScale.
        if (obj.transform.parent != null)
        {
            Vector3 parentScale = obj.transform.parent.localScale;
            scale.x *= parentScale.x;
            scale.y *= parentScale.y;
            scale.z *= parentScale.z;
        }
        // Panel values are world sizes in millimetres: collider size × combined scale × 1000.
        // Example: collider x 0.6, own x 1.5, parent x 1 gives width 900.
        attr.width = Convert.ToInt32(v.x * 1000 * scale.x);
        attr.depth = Convert.ToInt32(v.z * 1000 * scale.z);
        attr.hight = Convert.ToInt32(v.y * 1000 * scale.y);
        attr.offground = offGround;
        // Limits get the same ×1000 factor, so the panel compares them in the same unit as the
        // dimensions.
        attr.arg_width = data.resizeableX * 1000;
        attr.arg_depth = data.resizeableZ * 1000;
        attr.arg_hight = data.resizeableY * 1000;

        // Parameters are looked up by the name of SelectionMgr.selectedObj rather than obj, so
        // they match only when the selection manager already points at obj.
        MessageDef.ParaAttr para = CabinetData.GetCabAdvParameter(SelectionMgr.selectedObj.name);

        CommInter.OnOpenWindow(PanelName.UICommonAttribute,
            new UICommonAttributeData(false, data.name, false, attr, null, null, null, "0", para));
    }

    /// <summary>
    /// Slider drag start (true) and end (false) both go to ReadyScale.
    /// </summary>
    private void SliderStatusEvtHdl(MessageDef.OnEditorAttributeDrag dragStatus)
    {
        ReadyScale(dragStatus.arg_ison);
    }


    /// <summary>
    /// 准备缩放状态，开始缩放和完成缩放会调用
    /// </summary>
    private void ReadyScale(bool status)
    {
        selectObj = SelectionMgr.selectedObj;
        drag = status;

        // On drag end, the object's current parent is passed to SetScaleParent with false. If the
        // object has no parent at that point, reading .gameObject throws.
        if (!drag)
        {
            ClosetTools.SetScaleParent(selectObj.transform.parent.gameObject, false);
            selectObjParent = null;
            return;
        }
        // Order at drag start: record the position, then set the scale parent, then read the box's
        // collider size.
        ClosetTools.RecordPosBefScale(selectObj);
        selectObjParent = ClosetTools.SetScaleParent(selectObj, true);

        GameObject box = ClosetTools.GetData(selectObj).box;
        obj_size = box.GetComponent<BoxCollider>().size;//配置的原始大小，用来缩放后计算当前大小
    }

    private void ScaleChanged(MessageDef.OnEditorAttribute attr)
    {
        // Slider-driven messages (arg_ison) scale only during a drag; typed values scale at any
        // time.
        if (attr.arg_ison)
        {
            if (!drag) return;
            Scaling(attr);
            return;
        }
        Scaling(attr);
    }

    /// <summary>
    /// 根据属性面板的输入进行物体缩放
    /// </summary>
    /// <param name="attr"></param>
    private void Scaling(MessageDef.OnEditorAttribute attr)
    {
        // With nothing selected, the message is ignored.
        if (SelectionMgr.selectedObj == null) return;
        GameObject obj = SelectionMgr.selectedObj;
        BoxCollider bc = obj.GetComponent<BoxCollider>();//物体的可缩放信息
        Vector3 obj_Scale = obj.transform.localScale;
        Vector3 o_scale = Vector3.one;
        //得到物体特点轴的实际物理大小也就是 物体碰撞盒子的原始大小 * 物体缩放值 * 物体父类的缩放值 碰撞盒大小乘以缩放值，乘以物体本身的scale
        if (obj.transform.parent != null)
        {
            // o_scale is the product of every ancestor's localScale, starting at the parent; it
            // excludes obj's own scale.
            o_scale = GetParentScale(obj.transform.parent, obj.transform.parent.localScale);
        }
        obj_size = bc.size;
        // bound is the size before the change in the parent's space: old localScale × collider
        // size.
        var x = obj_Scale.x * obj_size.x;
        var y = obj_Scale.y * obj_size.y;
        var z = obj_Scale.z * obj_size.z;
        Vector3 bound = new Vector3(x, y, z);

        //拿到属性面板的输入值
        obj_Scale.y = (attr.hight / 1000f) / obj_size.y / o_scale.y;
        // New local scale = entered mm / 1000 / collider size / ancestor scale. Example: height
        // 720 mm, collider y 0.5, ancestors y 1.2 gives 0.72 / 0.5 / 1.2 = 1.2.
        obj_Scale.x = (attr.width / 1000f) / obj_size.x / o_scale.x;
        obj_Scale.z = (attr.depth / 1000f) / obj_size.z / o_scale.z;

        obj.transform.localScale = obj_Scale;

        // After the ancestor factor is applied, bound holds the old world size and localScale ×
        // obj_size the new one; ResetPosByDatumPoint compares the two to keep one corner still.
        Vector3 localScale = obj.transform.localScale;
        //缩放改变父物体的大小，父物体会改变子物体的position，而缩放不会改变物体本身的position;
        if (obj.transform.parent != null)
        {
            bound.x *= o_scale.x;
            bound.y *= o_scale.y;
            bound.z *= o_scale.z;
            localScale.x *= o_scale.x;
            localScale.y *= o_scale.y;
            localScale.z *= o_scale.z;
        }
        DatumPoint datumPoint = CabinetData.GetDatumPoint(obj.name);
        // Position is fixed before the children are laid out. The returned height becomes the
        // shared offGround and is also saved under the object's name.
        offGround = ResetPosByDatumPoint(datumPoint, obj, bound, localScale, obj_size, attr.offground);
        ChildScaleChange(obj, bc);
        CabinetData.SetOffGround(obj.name, offGround);
        // Parts known to CabinetData are marked as no longer auto-fixed after a manual resize.
        if (CabinetData.CabinetObjsDic.ContainsKey(obj.name))
            CabinetData.CabinetObjsDic[obj.name].isAutoFixed = false;
    }

    /// <summary>
    /// 子部件随父部件缩放
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="p_bc">子部件</param>
    public static void ChildScaleChange(GameObject obj, BoxCollider p_bc)
    {
        // Unlike in Scaling, this o_scale includes obj's own localScale as well as all its
        // ancestors.
        Vector3 o_scale = GetParentScale(obj.transform, obj.transform.localScale);
        //每次拿到最新的方案中的“root”信息，它会保存最新的自身的缩放信息 和子项的缩放信息；
        int ziWai = 0;
        // Instance IDs of "zuoceban", "diban" and "diban-qian", used as keys into the recorded
        // scales. If one of these children is absent its ID stays 0, and the formulas below that
        // index by it throw unless key 0 exists.
        int qianHou = 0;
        int ziNei = 0;
        foreach (Transform ch in obj.transform)
        {
            if (ch.name == "zuoceban") ziWai = ch.GetInstanceID();
            if (ch.name == "diban") ziNei = ch.GetInstanceID();
            if (ch.name == "diban-qian") qianHou = ch.GetInstanceID();
        }
        // Parts without an entry in CabinetObjsDic get no child layout.
        if (!CabinetData.CabinetObjsDic.ContainsKey(obj.name)) return;
        Dictionary<int, Vector3> childScaleRecode = CabinetData.CabinetObjsDic[obj.name].childScale;
        //循环这个字典把子部件的缩放信息记录下来（这个字典中装的是 物体InvID  和 子部件的缩放信息）
        foreach (Transform ch in obj.transform)
        {
            int iid = ch.GetInstanceID();
            // Only children with a recorded scale are moved or resized.
            if (!childScaleRecode.ContainsKey(iid)) continue;
            //每次拿到方案中原始缩放值
            Vector3 ch_scale = childScaleRecode[iid];
            //子部件碰撞盒大小
            Vector3 ch_size = ch.GetComponent<BoxCollider>().size;
            Vector3 ch_bound = Vector3.zero;
            ch_bound.x = ch_scale.x * ch_size.x * o_scale.x;
            ch_bound.y = ch_scale.y * ch_size.y * o_scale.y;
            ch_bound.z = ch_scale.z * ch_size.z * o_scale.z;
            // On the axis that GetMinAxisOfBoard picks from the child's world bound, the scale is
            // divided by o_scale, cancelling the parent's stretch so that dimension keeps its
            // world size. Example: recorded x 1 and parent x 2 give local x 0.5, so the world size
            // is unchanged.
            MinAxis childMinAxis = ClosetTools.GetMinAxisOfBoard(ch_bound);
            if (childMinAxis == MinAxis.XAxis)
            {
                //子部件自己的缩放值
                ch_scale.x = ch_scale.x / o_scale.x;
            }
            else if (childMinAxis == MinAxis.YAxis)
            {
                ch_scale.y = ch_scale.y / o_scale.y;
            }
            else if (childMinAxis == MinAxis.ZAxis)
            {
                ch_scale.z = ch_scale.z / o_scale.z;
            }
            //保证侧板挡板等的位置始终贴着方案的外表面
            //乘完再除以上父部件的缩放，是为了杜绝子部件随着多次拉伸父部件出现逐渐偏差的情况
            float o = p_bc.size.x * o_scale.x * 0.5f - ch_scale.x * ch_size.x * o_scale.x * 0.5f;
            //因为侧边板是方案的唯一一级子节点，每调用一次本方法必拉伸侧边板和子方案的两次，拉伸侧边板可以只按物体确切的拉伸值，因为物体的原始缩放值为1；而拉伸子方案，其每次的原始缩放值为上次改变的缩放值；这样子方案就会出现渐变的情况
            if (ch.name == "zuoceban")
            {
                // o is half the parent's world width minus half the child's world width.
                // "zuoceban" goes left and "youceban" right of obj's centre by o, shifted by the
                // collider centre. Example: parent x 1 × 0.8 and child 0.018 give o = 0.4 − 0.009
                // = 0.391.
                ch.transform.localScale = ch_scale;
                ch.transform.position = obj.transform.position - obj.transform.right * (o - p_bc.center.x * o_scale.x);
            }
            if (ch.name == "youceban")
            {
                ch.transform.localScale = ch_scale;
                ch.transform.position = obj.transform.position + obj.transform.right * (o + p_bc.center.x * o_scale.x);
            }

            // The x formula, shared with "dingban", "beiban", "diban-qian" and "diban", reduces to
            // recorded x + 2W(1 − 1/o), with W the "zuoceban" recorded x and o the scale factor.
            // Example: recorded 1, W 1, o 2 gives (2 + 4 − 2) / 2 = 2.
            if (ch.name == "difengban")
            {
                //顶部比上部宽20mm，所以方案缩放多少，这里底部要缩放方案缩放值加上底部自身缩放值多出的差值，实现始终比上部宽20mm
                ch_scale.x = (childScaleRecode[iid].x * o_scale.x + childScaleRecode[ziWai].x * o_scale.x * 2 -
                             childScaleRecode[ziWai].x / o_scale.x * o_scale.x * 2) / o_scale.x;
                ch_scale.z = ch_scale.z / o_scale.z;
                ch.transform.localScale = ch_scale;

                // Placed at the bottom front: moved down by half the parent's world height minus
                // half its own height plus the centre offset, and forward by half the parent's
                // depth.
                ch.transform.position = obj.transform.position -
                    obj.transform.up * (o_scale.y * p_bc.size.y * 0.5f - ch.transform.localScale.y * ch_size.y * 0.5f + p_bc.center.y * o_scale.y) +
                    obj.transform.forward * o_scale.z * p_bc.size.z * 0.5f;
            }
            if (ch.name == "dingban")
            {
                // Only width is recomputed for "dingban"; its position is left as it is.
                ch_scale.x = (childScaleRecode[iid].x * o_scale.x + childScaleRecode[ziWai].x * o_scale.x * 2 -
                             childScaleRecode[ziWai].x / o_scale.x * o_scale.x * 2) / o_scale.x;
                ch.transform.localScale = ch_scale;
            }
            if (ch.name == "beiban")
            {
                ch_scale.x = (childScaleRecode[iid].x * o_scale.x + childScaleRecode[ziWai].x * o_scale.x * 2 -
                             childScaleRecode[ziWai].x / o_scale.x * o_scale.x * 2) / o_scale.x;
                // Height reduces to recorded y + 2D(1 − 1/o) + Q(1 − 1/o), where D is the "diban"
                // recorded y and Q the "diban-qian" recorded y.
                ch_scale.y = (childScaleRecode[iid].y * o_scale.y + childScaleRecode[ziNei].y * o_scale.y * 2 -
                     childScaleRecode[ziNei].y / o_scale.y * o_scale.y * 2 + childScaleRecode[qianHou].y * o_scale.y -
                     childScaleRecode[qianHou].y / o_scale.y * o_scale.y) / o_scale.y;
                ch.transform.localScale = ch_scale;
                // The back board is set at the rear and lowered by half the parent height minus
                // half its own height, then raised by the "diban" and "diban-qian" terms, so it
                // starts above them.
                ch.transform.position = obj.transform.position -
                    obj.transform.up * (o_scale.y * p_bc.size.y * 0.5f - ch.transform.localScale.y * ch_size.y * o_scale.y * 0.5f  - childScaleRecode[ziNei].y / o_scale.y * ch_size.y * o_scale.y -
                    childScaleRecode[qianHou].y / o_scale.y * ch_size.y * o_scale.y) -
                    obj.transform.forward * (o_scale.z * p_bc.size.z * 0.5f - ch.transform.localScale.z * ch_size.z * 0.5f);
            }
            if (ch.name == "diban-qian")
            {
                ch_scale.x = (childScaleRecode[iid].x * o_scale.x + childScaleRecode[ziWai].x * o_scale.x * 2 -
                             childScaleRecode[ziWai].x / o_scale.x * o_scale.x * 2) / o_scale.x;
                // Height is divided by o_scale.y so the board keeps its world height while the
                // parent stretches.
                ch_scale.y = ch_scale.y / o_scale.y;
                ch.transform.localScale = ch_scale;

                // Placed at the bottom front corner using half the parent's height and depth minus
                // its own halves.
                ch.transform.position = obj.transform.position - obj.transform.up * (o_scale.y * p_bc.size.y * 0.5f - 
                    ch.transform.localScale.y * ch_size.y * o_scale.y * 0.5f + p_bc.center.y * o_scale.y) +
                    obj.transform.forward * (o_scale.z * p_bc.size.z * 0.5f - ch.transform.localScale.z * ch_size.z * o_scale.z * 0.5f);
            }
            if (ch.name == "diban")
            {
                ch_scale.x = (childScaleRecode[iid].x * o_scale.x + childScaleRecode[ziWai].x * o_scale.x * 2 -
                            childScaleRecode[ziWai].x / o_scale.x * o_scale.x * 2) / o_scale.x;
                ch.transform.localScale = ch_scale;

                // Sits at the bottom, raised by the "diban-qian" height term so it rests above
                // that board.
                ch.transform.position = obj.transform.position - obj.transform.up * (o_scale.y * p_bc.size.y * 0.5f -
                    ch.transform.localScale.y * ch_size.y * o_scale.y * 0.5f   + p_bc.center.y * o_scale.y - 
                    childScaleRecode[qianHou].y / o_scale.y * ch_size.y * o_scale.y);
            }
        }
    }

    /// <summary>
    /// 获取所有父物体的缩放值
    /// </summary>
    private static Vector3 GetParentScale(Transform obj_trans, Vector3 obj_scale)
    {
        // Multiplies the passed scale by each ancestor's localScale, up to the root. Passing a
        // transform with its own scale gives the full chain; passing the parent with the parent's
        // scale gives ancestors only. Example: 1 × 2 × 0.5 = 1.
        Vector3 parentScale = obj_scale;
        if (obj_trans.parent != null)
        {
            //加乘父物体，父物体有可能在不同旋转状态（第二象限，第三偶数象限，就需要判断正负处理）
            parentScale.x *= obj_trans.parent.localScale.x ;
            parentScale.y *= obj_trans.parent.localScale.y;
            parentScale.z *= obj_trans.parent.localScale.z;
            //递归，只到物体的顶层父物体的o_scale,即自己的缩放也包含了所有父物体的缩放值
            return GetParentScale(obj_trans.parent, parentScale);
        }
        else
        {
            return parentScale;
        }
    }

    /// <summary>
    /// 根据基准点重设位置
    /// </summary>
    private static float ResetPosByDatumPoint(DatumPoint datumPoint, GameObject obj, Vector3 o_scale, Vector3 obj_Scale, Vector3 obj_size, float offGround)
    {
        //两个结果都是一样的，同一个物体不论缩放多少，包括原始的碰撞盒的size都是一样的（碰撞盒的size是相对与父物体而言的，一个物体的碰撞盒的大小size不变，变的是碰撞盒的长宽高相对于父物体的缩放大小  碰撞盒的scale是会变的（因为碰撞盒的scale等于碰撞盒的size * 父物体的缩放大小）
        //bound代表的是物体缩放后的实际大小，如果有父物体的话，还需要乘以父物体的缩放值(计算出来物体的实际大小)
        float o_xHalf = o_scale.x * 0.5f;
        // o_scale here receives bound from Scaling, so the o_*Half values are the old half sizes;
        // xHalf, yHalf and zHalf are the new ones.
        float o_zHalf = o_scale.z * 0.5f;
        float o_yHalf = o_scale.y * 0.5f;
        float xHalf = obj_Scale.x * obj_size.x * 0.5f;
        float zHalf = obj_Scale.z * obj_size.z * 0.5f;
        float yHalf = obj_Scale.y * obj_size.y * 0.5f;
        Vector3 poz = Vector3.zero;
        // Each case steps from the centre to the chosen corner by the old half sizes, then back
        // inward by the new halves, so that corner stays fixed. Example on x for a Left case: old
        // 1, new 1.4 moves the centre right by 0.2. Any other DatumPoint leaves the position
        // unchanged.
        switch (datumPoint)
        {
            //obj的position，是物体的pivot点，即第一步求出pivot点的坐标
            //第二步求出物体最终的position值，即（pivot的position + 物体本身实际大小/2） 可正推，也可逆推！！！
            //（两步中，第一步中用到了obj的缩放值，第二部中只用物体的实际大小值）
            case DatumPoint.UpLeftForward: 
                poz = obj.transform.position + obj.transform.up * o_yHalf - obj.transform.right * o_xHalf + obj.transform.forward * o_zHalf; 
                obj.transform.position = poz - obj.transform.up * yHalf + obj.transform.right * xHalf - obj.transform.forward * zHalf;
                break;

            case DatumPoint.UpRightForward: poz = obj.transform.position + obj.transform.up * o_yHalf + obj.transform.right * o_xHalf + 
                    obj.transform.forward * o_zHalf; obj.transform.position = poz - obj.transform.up * yHalf - obj.transform.right * xHalf - 
                    obj.transform.forward * zHalf; break;

            case DatumPoint.UpLeftBack: poz = obj.transform.position + obj.transform.up * o_yHalf - obj.transform.right * o_xHalf - 
                    obj.transform.forward * o_zHalf; obj.transform.position = poz - obj.transform.up * yHalf + obj.transform.right * xHalf + 
                    obj.transform.forward * zHalf; break;

            case DatumPoint.UpRightBack: poz = obj.transform.position + obj.transform.up * o_yHalf + obj.transform.right * o_xHalf - 
                    obj.transform.forward * o_zHalf; obj.transform.position = poz - obj.transform.up * yHalf - obj.transform.right * xHalf + 
                    obj.transform.forward * zHalf; break;

            case DatumPoint.DownLeftForward: poz = obj.transform.position - obj.transform.up * o_yHalf - obj.transform.right * o_xHalf + 
                    obj.transform.forward * o_zHalf; obj.transform.position = poz + obj.transform.up * yHalf + obj.transform.right * xHalf - 
                    obj.transform.forward * zHalf; break;

            case DatumPoint.DownRihtForward: poz = obj.transform.position - obj.transform.up * o_yHalf + obj.transform.right * o_xHalf + 
                    obj.transform.forward * o_zHalf; obj.transform.position = poz + obj.transform.up * yHalf - obj.transform.right * xHalf - 
                    obj.transform.forward * zHalf; break;

            case DatumPoint.DownLeftBack: poz = obj.transform.position - obj.transform.up * o_yHalf - obj.transform.right * o_xHalf - 
                    obj.transform.forward * o_zHalf; obj.transform.position = poz + obj.transform.up * yHalf + obj.transform.right * xHalf + 
                    obj.transform.forward * zHalf; break;

            case DatumPoint.DownRightBack: poz = obj.transform.position - obj.transform.up * o_yHalf + obj.transform.right * o_xHalf - 
                    obj.transform.forward * o_zHalf; obj.transform.position = poz + obj.transform.up * yHalf - obj.transform.right * xHalf + 
                    obj.transform.forward * zHalf; break;
        }

        // The ray starts at the new centre and points along the object's own down axis, hitting
        // only FloorLayer. With no hit, the position is kept and offGround is returned unchanged.
        RaycastHit _hit;
        int layerMask = 1 << LayerMask.NameToLayer("FloorLayer");//指定基于图层隔离
        //发射一束穿透无限次的射线与地板检测，来自动吸附
        if (Physics.Raycast(obj.transform.position, -obj.transform.up, out _hit, Mathf.Infinity, layerMask))
        {
            //如果柜子的定位点近地，并且地板到物体的（可缩放项的一半）的距离小于0（地板超进了柜子里），则将柜子吸在地板上 
            //两个检测：1.柜子的定位是否近地  2.柜体可缩放的值的位置是否在地面以下
            //为什么设置地板高度小于-0.001，而不是0呢？是因为当地下有地垫和垃圾，盘子等物品时，可以让柜子定位在上表面；
            if (_hit.distance - yHalf < -0.001)
            {
                // A gap below −0.001 means the floor cuts into the part; offGround becomes 0 and
                // world y becomes yHalf. Example: distance 0.3, yHalf 0.36 gives −0.06, so y snaps
                // to 0.36.
                offGround = 0;
                Vector3 poz2 = obj.transform.position;
                poz2.y = yHalf + offGround / 1000;
                obj.transform.position = poz2;
            }
            else
            {
                // A given height places the centre at yHalf + height / 1000 in world y.
                if (offGround != -1)
                {
                    Vector3 poz3 = obj.transform.position;
                    poz3.y = yHalf + offGround / 1000;
                    obj.transform.position = poz3;
                }
                else
                {
                    // −1 keeps the position and measures the current gap in millimetres. Example:
                    // distance 0.46, yHalf 0.36 gives 100.
                    offGround = (_hit.distance - yHalf) * 1000;
                }
            }
        }
        return offGround;
    }

    private void AdvParaSetting(MessageDef.ParaName paraName)
    {
        if (SelectionMgr.selectedObj == null) return;
        GameObject obj = SelectionMgr.selectedObj;
        MessageDef.ParaAttr attr = CabinetData.GetCabAdvParameter(obj.name);
        MessageDef.AdvParameters para = paraName.arg_parame;
        int value = paraName.arg_value;
        // Assigning through pair.Value compiles only because ParaName is a class, so the new value
        // is written into the object held in attrDic.
        foreach (var pair in attr.attrDic)
            if (para == pair.Key)
            {
                pair.Value.arg_value = value;
                Debug.Log("para.value: " + value + " advPara: " + para);
            }

        AdjustCabAdvParaAttr(obj, para, paraName, attr.attrDic);
    }

    private void AdjustCabAdvParaAttr(GameObject obj, MessageDef.AdvParameters advPara, MessageDef.ParaName paraName, Dictionary<MessageDef.AdvParameters, MessageDef.ParaName> attrDic)
    {
        // kickingHeight shows the corner board and uses the new value as its height in
        // millimetres.
        if (advPara == MessageDef.AdvParameters.kickingHeight)
        {
            CornerBoardScaling(SelectionMgr.selectedObj, paraName.arg_value, true);
        }
        else if (advPara == MessageDef.AdvParameters.angularLine)
        {
            // angularLine: 0 hides the board and any other value shows it; the height comes from
            // the stored kickingHeight entry, or 0 if there is none.
            float yValue = 0;
            bool isShow = paraName.arg_value == 0 ? false : true;
            foreach (var pair in attrDic)
                if (pair.Key == MessageDef.AdvParameters.kickingHeight)
                    yValue = pair.Value.arg_value;
            CornerBoardScaling(SelectionMgr.selectedObj, yValue, isShow);
        }
    }

    private void CornerBoardScaling(GameObject obj,float yFix,bool isShowCornerBoard)
    {
        // Uses only obj's own localScale, not its ancestors. The children "dingban", "diban",
        // "beiban" and "diban-qian" must all exist, because GetComponent on a missing one throws.
        BoxCollider bc = obj.GetComponent<BoxCollider>();//物体的可缩放信息
        Vector3 obj_Scale = obj.transform.localScale;
        Vector3 tempScale = Vector3.one;
        Vector3 tempPos = Vector3.one;
        GameObject kickBoard = null,
            bottomBoard = null, 
            backBoard = null,
            topBoard = null;
        foreach (Transform ch in obj.transform)
        {
            if (ch.name == "dingban") topBoard = ch.gameObject;
            if (ch.name == "diban") bottomBoard = ch.gameObject;
            if (ch.name == "beiban") backBoard = ch.gameObject;
            if (ch.name == "diban-qian") kickBoard = ch.gameObject;
        }
        BoxCollider bc2 = kickBoard.GetComponent<BoxCollider>();
        if (isShowCornerBoard)
        {
            if(!kickBoard.activeSelf)
            {
                kickBoard.SetActive(true);
            }
            tempScale = kickBoard.transform.localScale;
            // Millimetres to local scale: yFix / 1000 / collider y / obj scale y. Example: 100 mm,
            // collider 0.1, scale 1 gives 1.0.
            tempScale.y = yFix / 1000 / bc2.size.y / obj_Scale.y;
            kickBoard.transform.localScale = tempScale;
            // Puts the corner board at the bottom front of obj.
            tempPos = obj.transform.position - obj.transform.up * (obj_Scale.y * bc.size.y * 0.5f - tempScale.y * bc2.size.y * 0.5f * obj_Scale.y )
                + obj.transform.forward * (obj_Scale.z * bc.size.z * 0.5f - tempScale.z * bc2.size.z * 0.5f * obj_Scale.z);
            kickBoard.transform.position = tempPos;
        }
        else
        {
            if (kickBoard.activeSelf)
            {
                kickBoard.SetActive(false);
            }
        }

        // When the corner board is shown, "diban" is raised by yFix / 1000 so it sits on top of
        // it.
        BoxCollider bc3 = bottomBoard.GetComponent<BoxCollider>();
        tempScale = bottomBoard.transform.localScale;
        if (isShowCornerBoard)
        {
            tempPos = obj.transform.position - obj.transform.up * (obj_Scale.y * bc.size.y * 0.5f - tempScale.y * bc3.size.y * 0.5f * obj_Scale.y - yFix / 1000);
        }
        else
        {
            tempPos = obj.transform.position - obj.transform.up * (obj_Scale.y * bc.size.y * 0.5f - tempScale.y * bc3.size.y * 0.5f * obj_Scale.y);
        }
        bottomBoard.transform.position = tempPos;

        BoxCollider bc4 = topBoard.GetComponent<BoxCollider>();
        BoxCollider bc5 = backBoard.GetComponent<BoxCollider>();
        tempScale = backBoard.transform.localScale;
        if (isShowCornerBoard)
        {
            // The back board's world height fills the parent height minus the corner, bottom and
            // top boards, then is converted back to local scale. Example: 0.72 − 0.1 − 0.018 −
            // 0.018 = 0.584.
            tempScale.y =
                (obj_Scale.y * bc.size.y -
                kickBoard.transform.localScale.y * bc2.size.y * obj_Scale.y -
                 bottomBoard.transform.localScale.y * bc3.size.y * obj_Scale.y -
                 topBoard.transform.localScale.y * bc4.size.y * obj_Scale.y)/
                bc5.size.y / obj_Scale.y;
            // Hung directly under the top board, against the back.
            tempPos = obj.transform.position + obj.transform.up * (obj_Scale.y * bc.size.y * 0.5f - tempScale.y *
                 bc5.size.y * 0.5f * obj_Scale.y - topBoard.transform.localScale.y * bc4.size.y *obj_Scale.y) -
                 obj.transform.forward * (obj_Scale.z * bc.size.z * 0.5f - tempScale.z * bc5.size.z * 0.5f * obj_Scale.z);
        }
        else
        {
            // The hidden case subtracts only the bottom and top boards.
            tempScale.y = 
                (obj_Scale.y * bc.size.y -
                bottomBoard.transform.localScale.y * bc3.size.y * obj_Scale.y -
                 topBoard.transform.localScale.y * bc4.size.y * obj_Scale.y) /
                bc5.size.y / obj_Scale.y;
            // Vertically centred on obj; this fits exactly between top and bottom only when those
            // two boards have equal height.
            tempPos = obj.transform.position -
                 obj.transform.forward * (obj_Scale.z * bc.size.z * 0.5f - tempScale.z * bc5.size.z * 0.5f * obj_Scale.z);
        }
        backBoard.transform.localScale = tempScale;
        backBoard.transform.position = tempPos;
    }

    /// <summary>
    /// 设置物体位置，保持离地
    /// 1.外框特殊处理
    /// </summary>
    /// <param name="attr"></param>
    private void SetObjLocation(GameObject obj, MessageDef.OnEditorAttribute attr, Vector3 scale)
    {
        // Sets world y so the centre sits at half of obj_size.y × scale.y plus attr.offground /
        // 1000.
        BoxData data = ClosetTools.GetData(obj);
        if (data.type == BoxType.Frame)
        {
            Transform topT = obj.transform.Find("top");
            BoxCollider topBc = null;
            Vector3 topScale = Vector3.one;
            Vector3 topSize = Vector3.zero;
            if (topT != null)
            {
                topBc = topT.GetComponent<BoxCollider>();
                topScale = topT.localScale;
                topSize = topBc.size;
            }

            Vector3 frameScale = obj.transform.localScale;

            // For frames, half the height of a "top" child, scaled by the frame, is added; with no
            // such child topSize stays zero and adds nothing.
            float floor = obj_size.y * scale.y * 0.5f + topSize.y * topScale.y * 0.5f * frameScale.y + attr.offground / 1000;
            obj.transform.position = new Vector3(obj.transform.position.x, floor, obj.transform.position.z);
        }
        else
        {
            obj.transform.position = new Vector3(obj.transform.position.x, obj_size.y * scale.y * 0.5f + attr.offground / 1000, obj.transform.position.z);
        }
    }

    private Transform FindParent(GameObject obj)
    {
        // Skips ancestors whose BoxData type is GroupBoards and returns the first one that is not.
        // Returns null when there is no parent or every ancestor is a GroupBoards.
        if (obj.transform.parent == null)
        {
            return null;
        }
        else
        {
            BoxData data = ClosetTools.GetData(obj.transform.parent.gameObject);
            if (data.type == BoxType.GroupBoards)
            {
                return FindParent(obj.transform.parent.gameObject);
            }
            else
            {
                return obj.transform.parent;
            }
        }
    }

    private static Vector3 GetCabinetScale(Vector3 obj_scale, Vector3 obj_size)
    {
        Vector3 cabinetScale = new Vector3(obj_scale.x * obj_size.x, obj_scale.y * obj_size.y, obj_scale.z * obj_size.z);
        return obj_scale;
    }
}
