/*
 * Handle used to resize the selected structure piece. Mouse-down sets dragType to DRAG_POINT,
 * which blocks JieGouDrag's move. Each drag frame switches ModelAttribute_Struc to Scale and
 * requests the size for the type named by CubeObj, which must be set. Mouse-up restores NONE and
 * Slider and clears JieGouMgr.mState.
 */
using UnityEngine;

public class JieGouDragPointMgr : MonoBehaviour {

    void Start()
    {
    }

    #region 从后台获取
    public void OnMouseDown()
    {
        JieGouMgr.dragType = JieGouMgr.DragType.DRAG_POINT;
    }
    public void OnMouseDrag()
    {
        ///后台发送数据
        ModelAttribute_Struc.useFunc = ModelAttribute_Struc.UseFunc.Scale;
        if (MBaseEvent.Instane.CubeObj.name.Contains("zhuzi"))
        {
            ModelAttribute_Struc.GetModelSize(AttrNameType.struct_zhuzi);
        }
        else if (MBaseEvent.Instane.CubeObj.name.Contains("hengliang"))
        {
            ModelAttribute_Struc.GetModelSize(AttrNameType.struct_hengliang);
        }
        else if (MBaseEvent.Instane.CubeObj.name.Contains("ditai"))
        {
            ModelAttribute_Struc.GetModelSize(AttrNameType.struct_ditai);
        }
    }
    public void OnMouseUp()
    {
        JieGouMgr.mState = 0;
        JieGouMgr.dragType = JieGouMgr.DragType.NONE;
        ModelAttribute_Struc.useFunc = ModelAttribute_Struc.UseFunc.Slider;
    }
    #endregion

}
