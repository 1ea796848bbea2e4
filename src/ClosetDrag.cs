/*
 * ClosetDrag moves a selected wardrobe or kitchen cabinet part with the mouse and places it
 * against the cabinets, walls or floor it points at. The constructor listens for edit-mode
 * messages, and ModeSwitch hooks UpdateHdl, DestroyEvtHdl and SelectingObjEvtHdl to the UFrame and
 * SelectionMgr events only while the YiGui or ChuGui mode is on. SelectingObjEvtHdl records the
 * dragged object and its grab offsets. UpdateHdl then places that object each frame by its BoxType
 * and by Define.selectModel, falling back to NormalMoving when nothing fitting lies under the
 * cursor. On mouse release, PointUpEvtHdl reparents the part under whatever it rests on, and a
 * part flagged as too large is pushed aside by a coroutine. hitObjTrans, moveAction and isAttached
 * are static, so every instance shares them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Alchemy;
using script.common;
using static Global.GEnum;


/// <summary>
/// 拖拽放置
/// </summary>
public class ClosetDrag
{
    /// <summary>
    /// The object being dragged. SelectingObjEvtHdl sets it, and it is cleared on the frame the
    /// left button is released.
    /// </summary>
    private GameObject dragObj;
    /// <summary>
    /// The point where the ceiling/floor ray hit. The downward Closet-layer ray in the
    /// ClosetCeil/ClosetFloor case is cast from it.
    /// </summary>
    private Vector3 hitTrans = Vector3.zero;
    private Vector3 relativePosGround;  //拖动物体和鼠标点击位置相对位置  (射线碰撞地面或墙体偏移值)
    private Vector3 relativePosBoard;   //拖动物体和鼠标点击层板位置相对位置(射线碰撞层板偏移值)
    private Vector3 initialHitObjPos;   //射线碰撞对象的初始位置（上次）
    private RaycastHit firstHit;    //首次射线碰撞对象的
    /// <summary>
    /// The closet or board under the cursor at the last press. Its position is compared with
    /// initialHitObjPos to tell when the drag has really started moving something.
    /// </summary>
    private static Transform hitObjTrans;

    private static bool moveAction;     //移动动作下，只执行响应一次高亮

    /// <summary>
    /// Set in the GroupBoards case when the piece is taller than the space and cannot adapt on all
    /// axes. The release block reads it and clears it.
    /// </summary>
    private bool sizeTooLarge;          //橱柜的橱柜门大小是否大于剩余的空间
    public static bool isAttached = false;     //上挂/下挂
    /// <summary>
    /// The group-boards piece that the release block pushes aside when sizeTooLarge is set.
    /// </summary>
    private GameObject objToMove;
    /// <summary>
    /// The layer of the last wall/floor hit in NormalMoving. It starts at 0, so the first hit on
    /// any other layer re-takes the grab offset.
    /// </summary>
    private int layer;

    //橱柜板块碰到门射线层级屏蔽
    private int closet_board_mask = (1 << LayerMask.NameToLayer("Closet") | 1 << LayerMask.NameToLayer("Board"));
    
    /// <summary>
    /// Only ModeSwitch is subscribed here. The per-frame and selection listeners come on and off
    /// through ModeSwitch.
    /// </summary>
    public ClosetDrag()
    {
        GameMessage<MessageDef.OnEditeDefine>.msgHandler += ModeSwitch;
    }

    private void ModeSwitch(MessageDef.OnEditeDefine define)
    {
        switch (define.arg_type)
        {
            //衣柜，橱柜则开启事件监听
            case Define.DefaultType.YiGui:
            case Define.DefaultType.ChuGui:
                // Removing before adding keeps exactly one subscription of each handler, even when
                // the wardrobe/cabinet mode is entered twice in a row. C# event removal of an
                // absent handler does nothing.
                EvtListenerStatus(false);
                EvtListenerStatus(true);
                CommonUtils.SetLog("进入 衣柜&橱柜");
                SelectionMgr.Instance.InitialSelectionMgr();
                break;
            // YiZhuang leaves the listeners and SelectionMgr as they are.
            case Define.DefaultType.YiZhuang:
                break;
            //关闭事件监听
            default:
                // Every other mode turns the listeners off and uninitialises SelectionMgr.
                EvtListenerStatus(false);
                CommonUtils.SetLog("退出 衣柜&橱柜");
                SelectionMgr.Instance.UnInitialSelectionMgr();
                break;
        }
    }


    /// <summary>
    /// 事件监听状态
    /// </summary>
    /// <param name="start"></param>
    void EvtListenerStatus(bool start)
    {
        // The same three handlers are added or removed together, so the update, destroy and
        // selection callbacks are always in the same state after this call.
        if (start)
        {
            UFrame.UpdateEvt += UpdateHdl;
            UFrame.DestroyEvt += DestroyEvtHdl;
            SelectionMgr.SelectingObjEvt += SelectingObjEvtHdl;
        }
        else
        {
            UFrame.UpdateEvt -= UpdateHdl;
            UFrame.DestroyEvt -= DestroyEvtHdl;
            SelectionMgr.SelectingObjEvt -= SelectingObjEvtHdl;
        }
    }

    //选中对象回调
    void SelectingObjEvtHdl(GameObject obj)
    {
        // Called when SelectionMgr picks an object. It fixes where on the object the user grabbed,
        // so later moves keep that point under the cursor.
        dragObj = obj;
        // NormalMoving places the object at mouse point minus this offset. Example: mouse at
        // (2,0,3) and object at (1.5,0.4,3) give (0.5,-0.4,0); with the mouse at (4,0,3) the
        // object goes to (3.5,0.4,3) before its height is reset.
        relativePosGround = SelectionMgr.GetMouse3DPos() - dragObj.transform.position;
        // Only boards in Board select mode get a second offset, taken from the Closet-layer hit.
        // The Board-mode cases use it to keep the grab point on the board.
        if (Define.selectModel == Define.SelectStatus.Board)
        {
            if (ClosetTools.GetData(dragObj).type == BoxType.Board)
            {
                RaycastHit hit = SelectionMgr.GetHitFromMouse("Closet");
                if (hit.collider)
                {
                    this.relativePosBoard = hit.point - dragObj.transform.position;
                }
            }
        }
    }



    void UpdateHdl()
    {
        //判断衣柜是否是异常装状态下不能移动
        if ((YiGuiViewCtr.dragAble == YiGuiViewCtr.DragAble.close) && YiGui_BanJianDownLoad.isMove == true)
        {
            // A drag that is not allowed restores the select model saved before the move and
            // clears the move flag, once per such move.
            Define.selectModel = YiGui_BanJianDownLoad.OldModel;
            YiGui_BanJianDownLoad.isMove = false;
        }



        // Because && binds tighter than ||, this returns when the pointer is over UI, or when the
        // project is neither ChuGui nor YiGui. The release handling below is skipped too in either
        // case.
        if (EventSystem.current.IsPointerOverGameObject() || EnumList.payProject != EnumList.PayProjec.ChuGui && EnumList.payProject != EnumList.PayProjec.YiGui ) return;
        // On release the part is reparented and dragObj is cleared. The drag block below is
        // therefore skipped on this frame, and only the push-aside block at the end acts.
        if (Input.GetKeyUp(KeyCode.Mouse0))
        {
            if (dragObj)
            {
                PointUpEvtHdl(dragObj);
            }
            dragObj = null;
        }

        // On press, moveAction is reset and the closet or board under the cursor is noted with its
        // position. This lets the highlight below fire once per drag.
        if (new QuickKeyCtr().KeyDown(KeyCode.Mouse0))
        {
            moveAction = false;
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out firstHit, float.MaxValue, closet_board_mask))
            {
                initialHitObjPos = firstHit.transform.position;
                hitObjTrans = firstHit.transform;
            }
        }
        if (dragObj)
        {
            if (ClosetTools.isCouldDrag == false)
            {
                return;
            }
            // The highlight is drawn once, after the pressed closet or board has moved more than
            // 0.01 from where it was at the press. It is drawn only when
            // Message_Deal.m_selectModel is on.
            if (hitObjTrans != null)
            {
                if (Vector3.Distance(hitObjTrans.position, initialHitObjPos) > 0.01f)
                {
                    if (moveAction == false)
                    {
                        moveAction = true;
                        if (Message_Deal.m_selectModel == true)
                        {
                            BoundsLine.CancelAllDraw();
                            BoundsLine.DrawLine(dragObj, Color.blue);
                        }
                    }
                }
            }
            BoxData boxData = ClosetTools.GetData(dragObj);
            // Boards are unlocked every frame, so the lockSizePos check after this only stops
            // other part types.
            if (boxData.type == BoxType.Board)
            {
                boxData.lockSizePos = false;
            }
            // A part locked in size and position does not follow the mouse at all.
            if (boxData.lockSizePos == true)
            {
                return;
            }
            Vector3 screenPos = Input.mousePosition;
            Ray ray = Camera.main.ScreenPointToRay(screenPos);
            RaycastHit hit;
            // Board mode places boards, doors and drawers inside the cabinet (Closet layer) under
            // the cursor. When there is none, the part moves freely over the floor and walls.
            if (Define.selectModel == Define.SelectStatus.Board)
            {
                CommonUtils.SetLog("这里" + Define.selectModel);
                if (!Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer("Closet")))
                {
                    NormalMoving(boxData.type);
                    return;
                }
                // The hit cabinet must carry a BoxCollider; its half size and scale set the door's
                // depth offset.
                BoxCollider hitCol = hit.transform.GetComponent<BoxCollider>();  //如果射线碰到家具的碰撞器
                Vector3 halfsize = hitCol.size * 0.5f;
                Vector3 hitscale = hit.transform.localScale;
                // With no range data the part stays where it is this frame. SpaceAlgrim.SAS is
                // read after this call in the cases below.
                CheckData cd = SpaceAlgrim.RangeCalculate(dragObj);
                if (cd == null) return;
                dragObj.transform.rotation = hit.transform.rotation;
                // The thinnest axis of the board's original size picks how it slides. A board thin
                // in x moves sideways, and a board thin in y moves up and down.
                MinAxis minAxis = ClosetTools.GetMinAxisOfBoard(boxData.oriSize);
                RaycastHit hitLeft = cd.lHit;
                RaycastHit hitRight = cd.rHit;
                switch (boxData.type)
                {
                    case BoxType.Board:
                        if (minAxis == MinAxis.XAxis)
                        {
                            Quaternion rotation = hit.transform.rotation;
                            // The three points go through RoByMtx with the flag true, and the
                            // result comes back without it, so only x is changed in the cabinet's
                            // rotated frame. Example: hit x 1.20 and board offset x 0.05 put the
                            // board at x 1.15 in that frame.
                            Vector3 mes1 = SpaceAlgrim.RoByMtx(SpaceAlgrim.SAS.pos, rotation, true);
                            Vector3 mes2 = SpaceAlgrim.RoByMtx(hit.point, rotation, true);
                            Vector3 mes3 = SpaceAlgrim.RoByMtx(relativePosBoard, rotation, true);
                            mes1.x = mes2.x - mes3.x;
                            dragObj.transform.position = SpaceAlgrim.RoByMtx(mes1, rotation);
                        }
                        else if (minAxis == MinAxis.YAxis)
                        {
                            // A horizontal board keeps its parent's position, or the hit cabinet's
                            // when it has no parent, and takes only the height. Example: hit y
                            // 1.00 and board offset y 0.02 give y 0.98.
                            Vector3 mes1 = dragObj.transform.parent != null ? dragObj.transform.parent.transform.position : hit.transform.position;
                            mes1.y = hit.point.y - relativePosBoard.y;
                            dragObj.transform.position = mes1;
                        }
                        // The board is resized to the gap it now sits in, using the range data
                        // taken before this frame's move.
                        SpaceAlgrim.Resize(cd, cd.box.transform.rotation);
                        return;
                    case BoxType.Door:
                        {
                            //旋转物体
                            dragObj.transform.rotation = hit.transform.rotation;
                            // A door goes to the cabinet's front face: the centre plus half the
                            // collider depth along forward. Example: collider z 0.6 at scale 1
                            // puts it 0.3 in front of the centre.
                            Vector3 mes1 = hit.transform.position;
                            mes1 += hit.transform.forward * halfsize.z * hitscale.z;
                            mes1.y = hit.point.y;
                            dragObj.transform.position = mes1;
                            // The range is taken again at the new spot, and the door's height is
                            // then set to the height of the space found there.
                            CheckData cdm = SpaceAlgrim.RangeCalculate(dragObj);
                            SpaceAndSize sasm = SpaceAlgrim.SAS;
                            //层板吸附调整到衣柜板
                            mes1.y = sasm.pos.y;
                            dragObj.transform.position = mes1;
                            SpaceAlgrim.Resize(cd, cd.box.transform.rotation);
                            return;
                        }
                    // A drawer is centred between the left and right range hits. Example: left x
                    // 0.2 and right x 1.0 give x 0.6. The drawer takes the cabinet's z and the
                    // cursor's height.
                    case BoxType.Drawer:
                        {
                            float yPos = hit.point.y;
                            float xPos = hitLeft.point.x + (hitRight.point.x - hitLeft.point.x) / 2;
                            float zPos = hit.transform.position.z;
                            Vector3 size = dragObj.GetComponent<BoxCollider>().bounds.size;
                            // Within the limits the drawer is resized. Outside them, a miss of up
                            // to 0.15 is clamped to the limit, and a bigger miss clears maxLock
                            // and keeps the height. Example: upLimit 1.5 turns y 1.6 into 1.5,
                            // while y 1.7 stays 1.7. In either outside case x stays where it was.
                            if (yPos < boxData.upLimit && yPos > boxData.downLimt)
                            {
                                SpaceAlgrim.Resize(cd, hit.transform.rotation);
                            }
                            else  //位置异常调整
                            {
                                float tore = 0.15f;
                                if (yPos > boxData.upLimit)
                                {
                                    if (Mathf.Abs(yPos - boxData.upLimit) > tore)
                                    {
                                        boxData.maxLock = false;
                                    }
                                    else
                                    {
                                        yPos = boxData.upLimit;
                                    }
                                }
                                if (yPos < boxData.downLimt)
                                {
                                    if (Mathf.Abs(yPos - boxData.downLimt) > tore)
                                    {
                                        boxData.maxLock = false;
                                    }
                                    else
                                    {
                                        yPos = boxData.downLimt;
                                    }
                                }
                                xPos = dragObj.transform.position.x;
                            }

                            dragObj.transform.position = new Vector3(xPos, yPos, zPos);
                            return;
                        }
                }
            }
            else if (Define.selectModel == Define.SelectStatus.Closet)
            {
                switch (boxData.type)
                {
                    case BoxType.ClosetCeil://橱顶
                    case BoxType.ClosetFloor:   //底边
                        {
                            CommonUtils.SetLog("这里" + boxData.type);
                            // A floor strip aims only at base frames, while a ceiling strip may
                            // also land on Closet-layer parts.
                            int mask = boxData.type == BoxType.ClosetFloor ? 1 << ClosetTools.NTL("Frame") : 1 << ClosetTools.NTL("Frame") | 1 << ClosetTools.NTL("Closet");
                            // Over empty space the strip gets its stored scale back and moves
                            // freely.
                            if (!Physics.Raycast(ray, out hit, Mathf.Infinity, mask))
                            {
                                ReturnOrigionScale(dragObj);
                                NormalMoving(boxData.type);
                                return;
                            }
                            //获取当前射线碰撞到了物体的大小
                            dragObj.transform.rotation = hit.transform.rotation;    //旋转
                            Quaternion rotation = dragObj.transform.rotation;

                            Vector3 _hSc = dragObj.GetComponent<BoxCollider>().transform.localScale;
                            Vector3 _hSize = dragObj.GetComponent<BoxCollider>().size;
                            // _hitPor is the hit point and _hitPo the hit object's centre, both
                            // turned into the strip's rotated frame. The later x limits and final
                            // z are read in that frame.
                            Vector3 _hitPor = SpaceAlgrim.RoByMtx(hit.point, rotation, true);
                            Vector3 _hitPo = SpaceAlgrim.RoByMtx(hit.transform.position, rotation, true);
                            Vector3 _point = hit.point;
                            _point.y = hit.transform.position.y;
                            // The hit point is brought to the hit object's height and pulled back
                            // by half its scaled depth. Example: depth 0.6 at scale 1 moves it 0.3
                            // back.
                            _point -= hit.transform.forward * hit.transform.localScale.z * ((hit.collider as BoxCollider).size.z) * 0.5f;      //碰撞到顶点就是中心点
                                                                                                                                                 //3、调整位置
                            if (boxData.type != BoxType.ClosetCeil)     //底边
                            {
                                dragObj.transform.position = _point;
                            }
                            else   //顶
                            {
                                Vector3 pos = dragObj.transform.position;
                                pos.y = hit.transform.position.y;
                                dragObj.transform.position = pos;
                            }
                            //als板靠墙
                            bool resize = true;
                            RaycastHit rHit;
                            hitTrans = hit.point;
                            int layer = 1 << LayerMask.NameToLayer("Closet");
                            if (Physics.Raycast(hitTrans, Vector3.down, out rHit, Mathf.Infinity, layer))
                            {
                                BoxData hitData = ClosetTools.GetData(rHit.collider.gameObject);
                                if (hitData.type == BoxType.ClosetFloor)
                                {
                                    if (boxData.type != BoxType.ClosetCeil)
                                    {
                                        dragObj.transform.position = rHit.transform.position;
                                    }
                                    resize = false;
                                }
                            }
                            if (Physics.Raycast(ray, out rHit, Mathf.Infinity, layer))
                            {
                                BoxData hitData = ClosetTools.GetData(rHit.collider.gameObject);
                                if (hitData.type == BoxType.ClosetFloor)
                                {
                                    if (boxData.type != BoxType.ClosetCeil)
                                    {
                                        dragObj.transform.position = rHit.transform.position;
                                    }
                                }
                                resize = false;
                            }
                            CheckData cd = SpaceAlgrim.RangeCalculate(dragObj);
                            // Inside the limits nothing changes here. Outside them, a miss of up
                            // to 0.30 is clamped to the limit, and a bigger miss clears maxLock
                            // and keeps x. Example: leftLimit -1.0 turns x -1.2 into -1.0, while x
                            // -1.5 stays.
                            if (_hitPor.x < boxData.rightLimit && _hitPor.x > boxData.leftLimit)    //没有超过两边范围
                            {
                                //方便后面 对柜子大小进行调整
                            }
                            else  //超过两边的范围调整
                            {
                                float tore = 0.30f;
                                if (_hitPor.x < boxData.leftLimit)
                                {
                                    if (Mathf.Abs(_hitPor.x - boxData.leftLimit) > tore)
                                    {
                                        boxData.maxLock = false;
                                    }
                                    else
                                    {
                                        _hitPor.x = boxData.leftLimit;
                                    }
                                }
                                if (_hitPor.x > boxData.rightLimit)
                                {
                                    if (Mathf.Abs(_hitPor.x - boxData.rightLimit) > tore)
                                    {
                                        boxData.maxLock = false;
                                    }
                                    else
                                    {
                                        _hitPor.x = boxData.rightLimit;
                                    }
                                }
                            }
                            float hitY = dragObj.transform.position.y;
                            float hitZ = _hitPo.z;
                            BoxData data = ClosetTools.GetData(hit.collider.gameObject); // 碰撞到的物体
                            Transform difengban = hit.collider.transform.Find("difengban");   //碰撞到物体的底层板
                            Vector3 topscal = Vector3.one;
                            Vector3 topsize = Vector3.zero;
                            Vector3 difengscal = Vector3.one;
                            Vector3 difengsize = Vector3.zero;
                            Vector3 hitfatherscal = hit.transform.localScale;
                            // The hit collider's name must be a key of CabinetData.CabinetObjsDic,
                            // or the lookup throws.
                            CabinetInfo hitinfo = CabinetData.CabinetObjsDic[hit.collider.name];
                            switch (boxData.type)
                            {
                                case BoxType.ClosetFloor:   //底边
                                    // A floor strip ends at height 0 in the rotated frame unless
                                    // it is on a base frame.
                                    hitY = 0;
                                    if (data.type == BoxType.Frame)    //碰到的是底柜
                                    {
                                        if (difengban != null)
                                        {
                                            difengscal = difengban.localScale;
                                            difengsize = difengban.GetComponent<BoxCollider>().size;
                                        }
                                        //父级为空
                                        if (dragObj.transform.parent == null)
                                        {
                                            // On a base frame with no parent, the height is half
                                            // the strip's height plus both offsets divided by
                                            // 1000. Example: height 0.1 at scale 1,
                                            // ClosetScale.offGround 100 and hitinfo.offground 0
                                            // give 0.05 + 0.1 = 0.15.
                                            hitY = _hSize.y * _hSc.y * 0.5f + (ClosetScale.offGround / 1000f) + (hitinfo.offground / 1000f);
                                        }
                                        else
                                        {
                                            //找出父级距离地面的距
                                            float offGround = 0;
                                            offGround = CabinetData.GetOffground(dragObj.transform.parent.name) / 1000f;
                                            // With a parent, the parent's own offground from
                                            // CabinetData is used, and the half height is also
                                            // scaled by the hit frame's y scale.
                                            hitY = _hSize.y * _hSc.y * 0.5f * hitfatherscal.y + (ClosetScale.offGround / 1000f) + offGround;
                                        }

                                        // z moves back by half the scaled depth of the frame's
                                        // "difengban" child, and stays as it is when there is no
                                        // such child.
                                        hitZ = hitZ - difengsize.z * difengscal.z * 0.5f * hitfatherscal.z;
                                    }
                                    break;
                                case BoxType.ClosetCeil:    //顶柜
                                    Transform con = hit.collider.transform.Find("top");
                                    if (data.type == BoxType.Frame)    //碰到的是底柜
                                    {
                                        hitY = 0;
                                        if (con != null)
                                        {
                                            topscal = con.localScale;
                                            topsize = con.GetComponent<BoxCollider>().size;
                                        }

                                        if (difengban != null)
                                        {
                                            difengscal = difengban.localScale;
                                            difengsize = difengban.GetComponent<BoxCollider>().size;
                                        }
                                        //判断当前是否在底部的位置
                                        if (_hitPor.y < hit.transform.position.y * 2)
                                        {
                                            int closetMask = 1 << LayerMask.NameToLayer("Closet");
                                            bool _r = Physics.Raycast(dragObj.transform.position, Vector3.down, out rHit, Mathf.Infinity, closetMask);
                                            Vector3 _rloacl = Vector3.one;
                                            Vector3 _fatherLocal = Vector3.one;
                                            if (dragObj.transform.parent != null)
                                            {
                                                _fatherLocal = dragObj.transform.parent.localScale;
                                            }
                                            // When a Closet-layer part lies below the strip, the
                                            // strip sits on that part's top. Example: part at y
                                            // 0.4, collider y 0.8, all scales 1, strip height 0.1
                                            // give 0.4 + 0.4 + 0.05 = 0.85.
                                            if (_r)    //并且碰到了底柜
                                            {
                                                if (rHit.transform.parent != null)
                                                {
                                                    _rloacl = rHit.transform.parent.localScale;
                                                }
                                                CabinetInfo rInfo = CabinetData.CabinetObjsDic[rHit.collider.name];
                                                float parentScoleY = rHit.transform.localScale.y;
                                                //判断当前是否存在父级 添加此功能 严格检查
                                                if (dragObj.transform.parent == null)
                                                {
                                                    hitY = rHit.transform.position.y + (rHit.collider as BoxCollider).size.y * 0.5f * (rHit.transform.localScale.y) * _rloacl.y + ((_hSize.y * _hSc.y) * 0.5f);
                                                }
                                                else
                                                {
                                                    hitY = rHit.transform.position.y + (rHit.collider as BoxCollider).size.y * 0.5f * (rHit.transform.localScale.y) * _rloacl.y + ((_hSize.y * _hSc.y) * 0.5f * _fatherLocal.y);
                                                }
                                                hitZ = hitZ - difengsize.z * difengscal.z * 0.5f * hitfatherscal.z;

                                            }
                                            else
                                            {
                                                // Without such a part, the strip sits on the hit
                                                // frame's top. With no parent, the height of the
                                                // frame's "top" child is added as well.
                                                if (dragObj.transform.parent == null)
                                                {
                                                    hitY = hit.transform.position.y + (hit.collider as BoxCollider).size.y * 0.5f * hitfatherscal.y + topsize.y * topscal.y * hitfatherscal.y + ((_hSize.y * _hSc.y) * 0.5f);
                                                }
                                                else
                                                {
                                                    hitY = hit.transform.position.y + (hit.collider as BoxCollider).size.y * 0.5f * hitfatherscal.y + ((_hSize.y * _hSc.y) * 0.5f * _fatherLocal.y);
                                                }
                                                hitZ = hitZ - difengsize.z * difengscal.z * 0.5f * hitfatherscal.z;
                                            }
                                        }
                                    }

                                    // A ceiling strip aimed at a floor strip sits on that strip's
                                    // top, scaled by the floor strip's parent scale.
                                    if (data.type == BoxType.ClosetFloor)
                                    {
                                        Vector3 scal = hitfatherscal;
                                        Vector3 _centerFatherScal = Vector3.one;
                                        if (hit.transform.parent != null)
                                        {
                                            _centerFatherScal = hit.collider.transform.parent.localScale;
                                        }
                                        hitY = hit.transform.position.y + (hit.collider as BoxCollider).size.y * 0.5f * hitfatherscal.y * _centerFatherScal.y + ((_hSize.y * _hSc.y) * 0.5f);
                                        hitZ = hitZ - difengsize.z * difengscal.z * 0.5f * hitfatherscal.z;
                                    }
                                    break;
                            }
                            // The x, height and depth worked out in the rotated frame are turned
                            // back into world space.
                            dragObj.transform.position = SpaceAlgrim.RoByMtx(new Vector3(_hitPor.x, hitY, hitZ), rotation, false);
                            CabinetInfo info = CabinetData.CabinetObjsDic[dragObj.name];
                            // Only non-ceiling strips with fixedScale 0 and isAutoFixed are
                            // resized, and only when no floor strip or Closet part turned resizing
                            // off above.
                            if (boxData.type != BoxType.ClosetCeil && info.fixedScale == 0 && info.isAutoFixed)
                            {
                                if (resize == true)
                                {
                                    SpaceAlgrim.Resize(cd, cd.box.transform.rotation);
                                }
                            }
                            return;
                        }
                    case BoxType.GroupBoards:
                        {
                            // Without a cabinet under the cursor, doors are shown again, the piece
                            // is outlined red, its scale is restored and it moves freely.
                            if (!Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer("Closet")))
                            {
                                sizeTooLarge = false;
                                ClosetTools.ShowDoor();
                                BoundsLine.DrawLine(dragObj, Color.red);
                                ReturnOrigionScale(dragObj);
                                NormalMoving(boxData.type);
                                return;
                            }

                            // The door of the cabinet being filled is hidden so the piece can be
                            // seen inside it.
                            ClosetTools.HideDoor(hit.transform.gameObject);
                            //获取当前射线碰撞到了物体的大小
                            Quaternion rotation = hit.transform.rotation;
                            //旋转
                            dragObj.transform.rotation = rotation;
                            // The piece keeps the cabinet's depth in the rotated frame and takes
                            // the cursor's x and height.
                            Vector3 mes1 = SpaceAlgrim.RoByMtx(hit.transform.position, rotation, true);
                            Vector3 mes2 = SpaceAlgrim.RoByMtx(hit.point, rotation, true);
                            Vector3 mes3 = mes1;
                            mes3.x = mes2.x;
                            mes3.y = mes2.y;
                            float halfybord = (hit.collider as BoxCollider).size.y * 0.5f;
                            // The height is capped 0.1 below the cabinet's scaled top.
                            float offy = hit.transform.position.y + halfybord * hit.transform.localScale.y - 0.1f;

                            if (mes2.y >= offy)
                            {
                                mes3.y = offy;
                            }
                            //3、调整位置
                            dragObj.transform.position = SpaceAlgrim.RoByMtx(mes3, rotation);

                            // The range is taken at the new spot, and mes3 becomes the centre of
                            // the space found there.
                            CheckData cd = SpaceAlgrim.RangeCalculate(dragObj);
                            mes3 = SpaceAlgrim.SAS.pos;
                            //判断当前物体能超越柜子的长和宽吗
                            Vector3 siz = dragObj.GetComponent<BoxCollider>().size;

                            Vector3 gaiNeiSize = SpaceAlgrim.SAS.space;

                            {
                                float size_y = siz.y;
                                SpaceAndSize sas6 = SpaceAlgrim.SAS;
                                // A piece taller than the space (unscaled collider height) is
                                // outlined blue when it adapts on all three axes. Otherwise it is
                                // outlined red and marked for pushing aside on release.
                                if (size_y > sas6.space.y)
                                {
                                    objToMove = dragObj;
                                    AutoAdaptAxis aApot = CabinetData.GetAutoAdaptAxis(dragObj.name);
                                    if (aApot == AutoAdaptAxis.xyz_Axis)
                                    {
                                        BoundsLine.DrawLine(dragObj, Color.blue);
                                        sizeTooLarge = false;
                                    }
                                    else
                                    {
                                        BoundsLine.DrawLine(dragObj, Color.red);
                                        sizeTooLarge = true;
                                    }
                                }
                                else
                                {
                                    float size_y_2 = siz.y;
                                    SpaceAndSize sas = SpaceAlgrim.SAS;
                                    if (size_y_2 <= sas.space.y)
                                    {
                                        // A piece within 0.02 of the space height snaps to the
                                        // space centre. Example: space 0.40 and piece 0.39 give
                                        // 0.41 > 0.40, so it snaps, while a 0.30 piece does not.
                                        float size_y_3 = 0.02f + siz.y;
                                        SpaceAndSize sas2 = SpaceAlgrim.SAS;
                                        if (size_y_3 > sas2.space.y)
                                        {
                                            dragObj.transform.position = SpaceAlgrim.SAS.pos;
                                            BoundsLine.DrawLine(dragObj, Color.blue);
                                            sizeTooLarge = false;
                                        }
                                        else
                                        {
                                            BoundsLine.DrawLine(dragObj, Color.blue);
                                            sizeTooLarge = false;
                                        }
                                    }
                                    else
                                    {
                                        BoundsLine.DrawLine(dragObj, Color.blue);
                                        sizeTooLarge = false;
                                    }
                                }
                            }

                            // Horizontal boards take the cursor height, clamped to the limits. The
                            // clamp checks the current position rather than the new height, and
                            // mes3 is set without turning it back from the rotated frame.
                            if (boxData.name.Contains("层板"))
                            {
                                mes3.y = mes2.y;
                                #region 位置限制有上下限
                                if (dragObj.transform.position.y > boxData.upLimit)
                                {
                                    mes3.y = boxData.upLimit;
                                }
                                else if (dragObj.transform.position.y < boxData.downLimt)
                                {
                                    mes3.y = boxData.downLimt;
                                }

                                dragObj.transform.position = mes3;
                                #endregion
                            }
                            else if (boxData.name.Contains("中立板"))
                            {
                                // Vertical dividers take the cursor's x and the cabinet's depth in
                                // the rotated frame, then are turned back to world space.
                                mes3.x = mes2.x;
                                mes3.z = mes1.z;
                                dragObj.transform.position = SpaceAlgrim.RoByMtx(mes3, rotation);
                            }
                            else
                            {
                                mes3.y = mes2.y;

                                if (dragObj.transform.position.y > boxData.upLimit)
                                {
                                    mes3.y = boxData.upLimit;
                                }
                                else if (dragObj.transform.position.y < boxData.downLimt)
                                {
                                    mes3.y = boxData.downLimt;
                                }

                                dragObj.transform.position = mes3;

                            }
                            //判断当前是否碰到的是区域 
                            bool isCostR = CheckIsResizeByRegion(ray);
                            RaycastHit hitCab;
                            if (Physics.Raycast(ray, out hitCab, Mathf.Infinity, 1 << LayerMask.NameToLayer("Closet")))
                            {
                                BoxData data = ClosetTools.GetData(hitCab.transform.gameObject);
                                if (data.type == BoxType.GroupBoards)
                                {
                                    isCostR = false;
                                }
                            }

                            BoxData hitbd = ClosetTools.GetData(hit.collider.gameObject);
                            if (hitbd.type == BoxType.Frame)
                            {
                                isCostR = false;
                            }

                            //碰到的是区域不调整大小
                            if (isCostR == true)
                            {
                                SpaceAlgrim.Resize(cd, cd.box.transform.rotation);
                            }
                            return;
                        }
                    case BoxType.Lintel:
                        {
                            int mask = 1 << LayerMask.NameToLayer("Closet");
                            if (!Physics.Raycast(ray, out hit, Mathf.Infinity, mask))
                            {
                                sizeTooLarge = false;
                                BoundsLine.DrawLine(dragObj, Color.red);
                                ReturnOrigionScale(dragObj);
                                NormalMoving(boxData.type);
                                return;
                            }

                            //获取当前射线碰撞到了物体的大小
                            dragObj.transform.rotation = hit.transform.rotation;    //旋转
                            BoxCollider hitBox = hit.collider as BoxCollider;
                            Vector3 hitScale = hit.transform.localScale;    //射线碰撞体的大小
                            Vector3 hitSize = hitBox.size;
                            BoxCollider selectBox = dragObj.GetComponent<BoxCollider>();
                            Vector3 selectSize = selectBox.size;
                            Vector3 selectScale = dragObj.transform.localScale;     //选中物体大小
                            Vector3 hitFatherScal = Vector3.one;
                            if (dragObj.transform.parent != null)
                            {
                                // The lintel's size is scaled by the hit cabinet's scale only when
                                // the lintel has a parent.
                                hitFatherScal = hitScale;
                            }
                            // The target sits in front of the cabinet by half of both depths, with
                            // its top flush with the cabinet's top. Example: cabinet depth 0.6,
                            // lintel depth 0.02, cabinet half height 1.0 and lintel half height
                            // 0.1, all at scale 1, give 0.31 forward and 0.9 up.
                            Vector3 mes3 = hit.transform.position +
                                hit.transform.forward * ((hitScale.z * hitSize.z * 0.5f) + (hitFatherScal.z * selectScale.z * selectSize.z * 0.5f)) +
                                hit.transform.up * ((hitScale.y * hitSize.y * 0.5f) - hitFatherScal.y * selectScale.y * selectSize.y * 0.5f);

                            //3、调整位置
                            dragObj.transform.position = hit.transform.position;
                            CheckData cd = SpaceAlgrim.RangeCalculate(dragObj);
                            float baishiHitY = 0;
                            mask = 1 << LayerMask.NameToLayer("Board");

                            RaycastHit bsHit;
                            // A board above the target raises the lintel by that board's scaled
                            // height.
                            if (Physics.Raycast(mes3, Vector3.up, out bsHit, Mathf.Infinity, mask))
                            {
                                baishiHitY = (bsHit.collider as BoxCollider).size.y * bsHit.transform.localScale.y;
                            }
                            RaycastHit rayHit;
                            // A board to the right makes the lintel's right side touch it: the hit
                            // point minus half the lintel's scaled width.
                            if (Physics.Raycast(mes3, hit.transform.right, out rayHit, Mathf.Infinity, mask))
                            {
                                mes3 = rayHit.point - hit.transform.right * (hitFatherScal.x * selectScale.x * selectSize.x * 0.5f);
                            }
                            mes3.y = mes3.y + baishiHitY;
                            dragObj.transform.position = mes3;
                            bool isCostR = CheckIsResizeByRegion(ray);
                            if (isCostR == true)
                            {
                                SpaceAlgrim.Resize(cd, cd.box.transform.rotation);
                            }
                            break;
                        }
                    // Base frames, pillars and kitchen marker boxes in Closet mode only move
                    // freely along the floor and walls.
                    case BoxType.Frame:          //底柜
                    case BoxType.Pillar:         //柱子
                    case BoxType.KitchenBox:     //厨房示意框
                    case BoxType.KitchenCeil:    //厨房示意顶
                        {
                            CommonUtils.SetLog("这里" + boxData.type);
                            NormalMoving(boxData.type);
                            break;
                        }
                }
            }
        }
      
        // This acts on the release frame, when dragObj has just been cleared above.
        if (Input.GetKeyUp(KeyCode.Mouse0))
        {
            if (sizeTooLarge)
            {
                sizeTooLarge = false;
                if (objToMove != null)
                {
                    Vector3 bound = SpaceAlgrim.GetBoundSize(objToMove, objToMove.transform.rotation);
                    // The push goes along z by the bounds depth divided by 1.2, turned around up
                    // by a random whole angle from -30 to 29 degrees. Example: depth 0.6 gives a
                    // push of 0.5.
                    Vector3 pushOffset = new Vector3(0, 0, bound.z / 1.2f);
                    Matrix4x4 matrix = Matrix4x4.Rotate(Quaternion.AngleAxis(new System.Random().Next(-30, 30), Vector3.up));
                    pushOffset = matrix * pushOffset;
                    BoxCollider boxColider = objToMove.GetComponent<BoxCollider>();
                    Vector3 currentPos = objToMove.transform.position;

                    if (objToMove.transform.parent != null)
                    {
                        // Before the push, a piece lower than half its scaled height is lifted to
                        // rest at half its height.
                        if (objToMove.transform.position.y < boxColider.size.y * 0.5f * objToMove.transform.localScale.y * objToMove.transform.parent.localScale.y) //当前碰撞框的高度（邻近衣柜移开不在同一高度）
                        {
                            currentPos.y = boxColider.size.y * 0.5f * objToMove.transform.localScale.y;
                            objToMove.transform.position = currentPos;
                        }
                    }
                    else if (objToMove.transform.position.y < boxColider.size.y * 0.5f * objToMove.transform.localScale.y)
                    {
                        currentPos.y = boxColider.size.y * 0.5f * objToMove.transform.localScale.y;
                        objToMove.transform.position = currentPos;
                    }
                    // The push is applied to localPosition over about 0.05 seconds, so it is
                    // measured in the parent's space when there is a parent.
                    SystemEvt.StartCoroutineAction(SmoothMoveTo(objToMove, pushOffset, 0.05f));
                }
            }
        }
    }


    /// <summary>
    /// 有尺寸限制的同一类物体还原其大小
    /// </summary>
    private void ReturnOrigionScale(GameObject dragObj)
    {
        // Only parts listed in CabinetObjsDic with isAutoFixed get their stored x, y and z scales
        // back. Others keep the size they were stretched to.
        if (CabinetData.CabinetObjsDic.ContainsKey(dragObj.name))
        {
            CabinetInfo info = CabinetData.CabinetObjsDic[dragObj.name];
            if (info.isAutoFixed)
            {
                dragObj.transform.localScale = new Vector3(info.xScale, info.yScale, info.zScale);
            }
        }
    }


    /// <summary>
    /// 1、判断当前射线这个点碰撞的是左右橱柜范围区域内
    /// 2、是的返回TRUE
    /// 3、不是返回FALSE
    /// </summary>
    /// <param name="ray"></param>
    /// <returns></returns>
    private bool CheckIsResizeByRegion(Ray ray)
    {
        // The result is true when nothing is hit. It is false only when the hit lies within 0.01
        // of either side end of the hit part, in its local space.
        bool isResize = true;
        RaycastHit hitCab;
        if (Physics.Raycast(ray, out hitCab, Mathf.Infinity, 1 << LayerMask.NameToLayer("Closet")))
        {
            BoxData data = ClosetTools.GetData(hitCab.transform.gameObject);
            BoxCollider hitcollider = hitCab.collider as BoxCollider;
            Vector3 _local = hitCab.transform.localScale;
            // The two ends lie half the scaled width along right on either side of the centre. In
            // local space they become plus and minus half the collider width. Example: width 1.0
            // gives ends at ±0.5, so a local hit at 0.495 (> 0.49) returns false, and one at 0.2
            // returns true.
            Vector3 _lPot = hitCab.transform.position + hitCab.transform.right * (hitcollider.size.x * _local.x * 0.5f);
            Vector3 _rPot = hitCab.transform.position - hitCab.transform.right * (hitcollider.size.x * _local.x * 0.5f);
            _lPot = hitCab.transform.InverseTransformPoint(_lPot);
            _rPot = hitCab.transform.InverseTransformPoint(_rPot);
            hitCab.point = hitCab.transform.InverseTransformPoint(hitCab.point);
            if ((hitCab.point.x > _lPot.x - 0.01f) || (hitCab.point.x < _rPot.x + 0.01f))
            {
                isResize = false;
            }
        }
        return isResize;
    }

    /// <summary>
    /// 移动对象
    /// </summary>
    IEnumerator SmoothMoveTo(GameObject obj, Vector3 offset, float time)
    {
        // Each frame after yielding adds speed times the frame time to localPosition and subtracts
        // that length from what is left. A zero offset moves nothing. The last step can overshoot:
        // offset 0.5 over 0.05 s is 10 per second, so at 0.02 s frames three steps of 0.2 move
        // 0.6.
        Vector3 speed = offset / time;
        float f = offset.magnitude;
        while (f > 0)
        {
            yield return null;
            Vector3 delta = speed * Time.deltaTime;
            obj.transform.localPosition += delta;
            f -= delta.magnitude;
        }
    }

    /// <summary>
    /// 常规移动（吸附，靠墙）
    /// </summary>
    private void NormalMoving(BoxType dragObjType)
    {
        RaycastHit hit;
        // Only walls and floor count here, so the part slides over the room and not over other
        // cabinets. With no such hit the part stays put.
        int mask = 1 << LayerMask.NameToLayer("WallLayer") | 1 << LayerMask.NameToLayer("FloorLayer");   // 除了橱柜之外的地面
        if (!Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, float.MaxValue, mask)) return;
        
        //检测Layer变化，若变化做相对位置修正
        if (layer != hit.collider.gameObject.layer)
        {
            layer = hit.collider.gameObject.layer;
            relativePosGround = SelectionMgr.GetMouse3DPos() - dragObj.transform.position;
        }
        //测试 碰到是地面
        if (hit.collider.gameObject.layer == 9)
        {
            // The root object "earth" is used only for the ceiling-strip height below.
            GameObject earth = GameObject.Find("/earth");
            Vector3 pos = SelectionMgr.GetMouse3DPos();
            Vector3 tmp = pos - relativePosGround;

            //在Y方向上反弹高度
            float tempOtherHeight = 0;
            // A base frame's height includes its "top" child, so the whole unit rests on the
            // floor.
            if (dragObjType == BoxType.Frame)
            {
                Transform chu = dragObj.transform.Find("top");
                if (chu)
                {
                    tempOtherHeight = SpaceAlgrim.GetBoundSize(chu.gameObject, Quaternion.identity).y;
                }
            }

            //当前物体的高度
            float boxObjHeight = dragObj.GetComponent<BoxCollider>().size.y * dragObj.transform.localScale.y;
            // The centre is raised by half the total height above the mouse point. Example: mouse
            // y 0, body 0.8 and top 0.04 give 0.42, before the offGround term is added.
            float result = pos.y + (boxObjHeight + tempOtherHeight) / 2;
            //按照经验修正反弹高度
            tmp.y = result + (ClosetScale.offGround / 1000);
            // Ceiling strips keep their current height while sliding.
            if (dragObjType == BoxType.ClosetCeil)
            {
                tmp.y = dragObj.transform.position.y;
            }
            dragObj.transform.position = tmp;
            //吸附到衣柜或者墙上，靠墙，和对象同步
            int closet_wall = 1 << ClosetTools.NTL("Closet") | 1 << ClosetTools.NTL("Frame") | 1 << ClosetTools.NTL("WallLayer");
            switch (dragObjType)
            {
                case BoxType.ClosetCeil:    //橱顶
                case BoxType.ClosetFloor:   //底边
                case BoxType.Frame:         //底柜
                case BoxType.Pillar:        //柱子
                case BoxType.KitchenBox:    //厨房示意框
                case BoxType.KitchenCeil:   //厨房示意顶
                    if (dragObjType == BoxType.ClosetCeil)
                    {
                        // A ceiling strip below one unit above "earth" is raised to that height.
                        // When ClosetScale.offGround is 650 or less, it takes the raised floor
                        // height instead.
                        float y1 = earth.transform.position.y + 1;
                        if (dragObj.transform.position.y < y1)
                        {
                            tmp.y = y1;//衣柜吸顶处理
                            if (ClosetScale.offGround <= 650)
                            {
                                tmp.y = result + (ClosetScale.offGround / 1000);
                            }
                            dragObj.transform.position = tmp;
                        }
                        else
                        {
                            dragObj.transform.position = tmp;
                        }
                    }
                    // All these types are then handed to AttachMgr.AttachCtr2 with the Closet,
                    // Frame and Wall mask and 0.2. Handles and types not listed only get the
                    // position set above.
                    script.common.AttachMgr.AttachCtr2(dragObj, closet_wall, 0.2f);
                    break;

                case BoxType.Handle:        //拉手
                    break;
            }
        }
        //碰撞橱柜检测
        else if (hit.collider.gameObject.layer == 8)
        {
            // Here the part's height is reset to zero, then raised along its own up by half its
            // scaled height plus the offGround term.
            Vector3 pos = SelectionMgr.GetMouse3DPos();
            Vector3 tmp = pos - relativePosGround;
            tmp.y = 0;
            BoxCollider box = dragObj.GetComponent<BoxCollider>();
            dragObj.transform.position = tmp + dragObj.transform.up * (box.size.y * 0.5f * dragObj.transform.localScale.y + (ClosetScale.offGround / 1000));
            int box_frame = 1 << ClosetTools.NTL("Closet") | 1 << ClosetTools.NTL("Frame") | 1 << ClosetTools.NTL("WallLayer");
            script.common.AttachMgr.AttachCtr2(dragObj, box_frame, 0.2f);
        }
    }

    /// <summary>
    /// 鼠标抬起事件响应
    /// 并对碰撞上下添加判断  并确定自身据缝，上下板横坐标，上下限制位置
    /// </summary>
    public static void PointUpEvtHdl(GameObject obj, GameObject attachObj = null)
    {
        #region 重置移动位置的碰撞上下位置
        // Locked parts keep their parent. UpdateHdl calls this with no attachObj, so the attach
        // branch below acts only for callers that pass one.
        BoxData dragBoxData = ClosetTools.GetData(obj);
        if (dragBoxData.lockSizePos == true)
        {
            return;
        }
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        switch (dragBoxData.type)
        {
            case BoxType.ClosetCeil:    //橱顶
            case BoxType.ClosetFloor:   //底边
                // Ceiling and floor strips become children of the base frame under the cursor, or
                // are detached. SetParent with a Transform keeps the world position.
                if (Physics.Raycast(ray, out RaycastHit hit, Mathf.Infinity, 1 << LayerMask.NameToLayer("Frame")))
                {
                    //将射线碰撞到的父物体
                    obj.transform.SetParent(hit.collider.transform);
                }
                else
                {
                    obj.transform.SetParent(null);
                }
                break;
            case BoxType.Board:     //层板
            case BoxType.Drawer:    //抽屉
            case BoxType.Door:      //门
            case BoxType.GroupBoards:      //组合板
            case BoxType.Lintel:    //门头
            case BoxType.Pillar:    //柱子
                //判断吸附物
                if (isAttached && attachObj != null)
                {
                    obj.transform.SetParent(attachObj.transform);
                    break;
                }
                if (!isAttached)
                {
                    obj.transform.SetParent(null);
                }

                // Otherwise the part goes under the Closet-layer part under the cursor, or ends up
                // with no parent. Types not listed, such as Frame, keep their parent.
                if (Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer("Closet")))
                {
                    //将射线碰撞到的父物体
                    obj.transform.SetParent(hit.collider.transform);
                }
                else
                {
                    obj.transform.SetParent(null);
                }
                break;
        }
        #endregion
    }

    /// <summary>
    /// 注销事件
    /// </summary>
    void DestroyEvtHdl()
    {
        // Only the update and destroy handlers are removed here; the selection handler is turned
        // off through ModeSwitch.
        UFrame.UpdateEvt -= UpdateHdl;
        UFrame.DestroyEvt -= DestroyEvtHdl;
    }
}
