/*
 * Mouse handling for structure pieces in the 2D view. A mouse-down that is not over UI, in a draw
 * mode or in tool mode selects the piece as MBaseEvent.CubeObj and sets the parallel axis from
 * JieGouInfo. It also stores the offset from the floor hit and requests attribute values by the
 * piece's name. OnMouseDrag then moves it with JieGouMgr.SetPosition while no drag point is
 * active. OnMouseUp activates the tool and registers OnDel as the delete action. SetPos,
 * subscribed in Start and removed in OnDestroy, adjusts column height on view changes.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using script.common;
using GameTool;

public class JieGouDrag : MonoBehaviour {

    /// <summary>
    /// 1 from a 2D mouse-down until mouse-up; OnMouseDrag moves the piece only while it is 1.
    /// </summary>
    int state = 0;
    /// <summary>
    /// Object position minus the floor hit at mouse-down, so the piece keeps its grab point: object
    /// (3,0.5,2) and hit (2.5,0,2) give (0.5,0.5,0).
    /// </summary>
    Vector3 offset = Vector3.zero;
    public static System.Action action;

    void Start()
    {
        GameMessage<MessageDef.OnViewState>.msgHandler += SetPos;
    }
    private void OnMouseDown()
    {
        if (EventSystem.current.IsPointerOverGameObject())
            return;
        if(EnumList._drawType != EnumList.DrawType.None)
        {
            return;
        }
        if (GameToolCtr.enterTool)
        {
            return;
        }

        // Subscribers to mNull run first, e.g. hiding the hole delete button through InitMgr.
        if (SystemEvt.mNull != null)
            SystemEvt.mNull();

        if (EnumList.mType == EnumList.ViewType.TwoD)
        {
            state = 1;
            if (MBaseEvent.Instane.CubeObj)
                MBaseEvent.Instane.CubeObj = null;

            CameraCtr._DragCanvas = CameraCtr.DragCanvas.no;
            EnumList.onHovel = EnumList.OnHovel.no;
            ////允许更新射线(解决展开拖拽时问题)
            JieGouRayline.cancleUpdate = JieGouRayline.CancleUpdate.open;
            MBaseEvent.Instane.CubeObj = this.transform.gameObject;
            MBaseEvent.Instane.mVisibleCtr(MEventType.EngineType.JIEGOU, true);

            ////移动家具
            ////柱子横梁地梯类型赋值
            string strax = this.GetComponent<JieGouInfo>().axis;
            // "z" selects the z axis and any other non-empty value, null included, selects x; an
            // empty axis keeps the previous setting.
            if (strax != string.Empty)
            {
                if (strax == "z")
                {
                    JieGouMgr._pingXingAxis = JieGouMgr.PingXingAxis.z;
                }
                else
                {
                    JieGouMgr._pingXingAxis = JieGouMgr.PingXingAxis.x;
                }
            }

            ///做鼠标点击家居表面和坐标偏移
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, float.PositiveInfinity, 1 << LayerMask.NameToLayer("FloorLayer")))
            {
                offset = this.transform.position - hit.point;
            }
            ////从后台获取尺寸
            if (this.gameObject.name.Contains("zhuzi"))
            {
                ModelAttribute_Struc.GetAttributevalue(AttrNameType.struct_zhuzi);
            }
            else if (this.gameObject.name.Contains("hengliang"))
            {
                ModelAttribute_Struc.GetAttributevalue(AttrNameType.struct_hengliang);
            }
            else if (this.gameObject.name.Contains("ditai"))
            {
                ModelAttribute_Struc.GetAttributevalue(AttrNameType.struct_ditai);
            }
        }
    }
    private void OnMouseDrag()
    {
        if (EventSystem.current.IsPointerOverGameObject())
            return;
        if (EnumList._drawType != EnumList.DrawType.None)
        {
            return;
        }
        if (EnumList.mType == EnumList.ViewType.TwoD && state == 1 && JieGouMgr.dragType == JieGouMgr.DragType.NONE)
        {
            CommonUtils.SetDel(false, null, EnumList.IsDel.none);
            JieGouMgr.SetPosition(this.transform.gameObject, offset);
        }
    }
    private void OnMouseUp()
    {
        // State is reset before the early returns so a release over UI still ends the drag.
        state = 0;

        if (ShareFunction.CheckGuiRaycastObjects() || EnumList._drawType != EnumList.DrawType.None)
        {
            return;
        }
        if (EnumList.mType == EnumList.ViewType.TwoD)
        {
            GameToolCtr.ActiveTool(this.transform);

            CameraCtr._DragCanvas = CameraCtr.DragCanvas.yes;
            EnumList.onHovel = EnumList.OnHovel.yes;
            // Registers OnDel as the delete action for structure pieces.
            CommonUtils.SetDel(true, OnDel, EnumList.IsDel.huxing_jiegou);
            this.GetComponent<OpenGLOutLine>().enabled = true;
        }
    }

    void OnDel()
    {
        JieGouMgr.DelObj();
        StrokeMgr.UnabelText();
        MergeDrag.HideShowPoints(false);
    }

    private void OnDestroy()
    {
        GameMessage<MessageDef.OnViewState>.msgHandler -= SetPos;
    }

    #region 视角改变
    /// <summary>
    /// Only "zhuzi" pieces move, resting at half the collider height plus 0.1, or half height × 1.1
    /// plus 0.1 in 2D. Height 2.8 gives y = 1.5 outside 2D and y = 1.64 in 2D.
    /// </summary>
    public void SetPos(MessageDef.OnViewState arg)
    {
        ////以防结构支柱y值变化  遮住地板
        Vector3 v3 = this.GetComponent<BoxCollider>().bounds.size;
        Vector3 pos = transform.position;
        if (arg.arg_viewTypee != EnumList.ViewType.TwoD)
        {
            if (this.transform.name.Contains("zhuzi"))
            {
                pos.y = v3.y / 2 + 0.1f;
                this.transform.position = pos;
            }

        }
        else
        {
            if (this.transform.name.Contains("zhuzi"))
            {
                pos.y = v3.y / 2 * 1.1f + 0.1f;
                this.transform.position = pos;
            }
        }
    }
    #endregion
}
