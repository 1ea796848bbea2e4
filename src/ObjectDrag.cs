/*
 * Makes a piece selectable and draggable. A press selects it and builds handles for the mode
 * matching its layer, and a drag moves floor-painting regions and keeps the handles on the piece.
 * A release shows the handles and hands OnDel to CommonUtils.SetDel for deletion (a structure's delete is JieGouDrag's).
 */
using System;
using UnityEngine;

public class ObjectDrag : MonoBehaviour
{
    /// <summary>
    /// Only objects on one of these layer numbers react to a press.
    /// </summary>
    int[] layers = new int[3] { 31, 21, 13 };
    private static Action del;
    Vector3 offset = Vector3.zero;

    void Start()
    {

    }

    void OnMouseDown()
    {
        if (script.common.ShareFunction.CheckGuiRaycastObjects() || EnumList.mType != EnumList.ViewType.TwoD)
            return;
        CameraCtr._DragCanvas = CameraCtr.DragCanvas.no;
        for (int i = 0; i < layers.Length; i++)
        {
            if (gameObject.layer == layers[i])
            {
                MergeDrag.targetObject = this.gameObject;
                if (gameObject.layer == LayerMask.NameToLayer("Jiaju_roof"))
                {
                    MergeDrag.CreateParentTran(ClickModeType.DiaoDing);
                    MergeDrag.CreateEightPoints(ClickModeType.DiaoDing, gameObject);
                }
                else if (gameObject.layer == LayerMask.NameToLayer("EditRegion"))
                {
                    MergeDrag.CreateParentTran(ClickModeType.ShuiMoDao);
                    MergeDrag.CreateEightPoints(ClickModeType.ShuiMoDao, gameObject);
                }
                else if (gameObject.layer == LayerMask.NameToLayer("JieGou"))
                {
                    MergeDrag.CreateParentTran(ClickModeType.JieGou);
                    MergeDrag.CreateEightPoints(ClickModeType.JieGou, gameObject);
                }
                // For floor-painting regions, the offset from the floor hit to the piece's
                // position is stored, so SetPosition keeps the grab point under the cursor instead
                // of snapping the piece's center there.
                if (MergeDrag.currClickType == ClickModeType.ShuiMoDao)
                {
                    Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                    if (Physics.Raycast(ray, out RaycastHit hit, Mathf.Infinity, (1 << LayerMask.NameToLayer("FloorLayer"))))
                    {
                        offset = transform.position - hit.point;
                    }
                }
            }
        }
    }

    void OnMouseDrag()
    {
        // Only the last pressed piece reacts, since all pieces share MergeDrag's static state.
        if (MergeDrag.targetObject != this.gameObject)
            return;
        if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject() || EnumList.mType != EnumList.ViewType.TwoD)
            return;
        if (MergeDrag.currClickType == ClickModeType.ShuiMoDao)
        {
            MergeDrag.SetPosition(this.gameObject, offset);
        }
        MergeDrag.DragCubeObj(gameObject);
    }

    void OnMouseUp()
    {
        if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject() || EnumList.mType != EnumList.ViewType.TwoD)
            return;
        if (gameObject.layer != LayerMask.NameToLayer("JieGou"))
            CommonUtils.SetDel(true, OnDel, EnumList.IsDel.yingzhuan_del);
        CameraCtr._DragCanvas = CameraCtr.DragCanvas.yes;
        MergeDrag.HideShowPoints(true);
    }

    void OnDel()
    {
        // allParent also holds the handle container, so more than two children means another piece
        // remains and only this one is destroyed. Example: container, this piece and one other
        // give three. Otherwise the whole container goes, and MergeDrag's state is reset and
        // unsubscribed.
        if (MergeDrag.allParent.transform.childCount > 2)
        {
            Destroy(gameObject);
            MergeDrag.HideShowPoints(false);
        }
        else
        {
            GameObject.Destroy(MergeDrag.allParent);
            MergeDrag.pointsParent = null;
            MergeDrag.allParent = null;
            MergeDrag.dragPoints.Clear();
            script.common.SystemEvt.updateEvt -= MergeDrag.MergeDragUpdate;
        }
        GameTool.GameToolCtr.ActiveTool(null);
    }
}
