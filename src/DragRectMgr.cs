/*
 * Shows two draggable screen handles at the left and right ends of a cabinet's box collider, and
 * rescales the cabinet along its local x as a handle is dragged. GetTwoBoundPos computes the end
 * points in the cabinet's local space. CreateUIBtn then either builds the handles or moves them,
 * projecting each point through the main camera into canvas coordinates. The handle list is the
 * one held by MBaseEvent.Instane. BoundTwo works on MBaseEvent.Instane.CubeObj and tells the
 * handles apart by the names "Move0" and "Move1".
 */
using System.Collections.Generic;
using UnityEngine;
using script.common;
using UnityEngine.UI;

public class DragRectMgr
{
    public static List<GameObject> BoundList;

    /// <summary>
    /// 获取橱柜边界点
    /// </summary>
    /// <param name="obj"></param>
    public static void GetTwoBoundPos(GameObject obj)
    {
        Vector3 v3 = obj.GetComponent<BoxCollider>().bounds.center;
        Vector3 size = obj.GetComponent<BoxCollider>().size/2;
        BoundList = MBaseEvent.Instane.BoundList;
        // Collider size is in local units while the bounds centre is in world space, so the centre
        // is converted to local before half the width is added or subtracted.
        v3 = obj.transform.InverseTransformPoint(v3);

        Vector3 Temp1 = new Vector3(v3.x - size.x, v3.y, v3.z);
        Vector3 Temp2 = new Vector3(v3.x + size.x, v3.y, v3.z);

        CreateUIBtn(new Vector3[] { Temp1, Temp2 },obj);
    }

    static void CreateUIBtn(Vector3[] v,GameObject obj)
    {
        //切换场景重新创建UI
        if (BoundList.Count != v.Length)
        {
            Sprite sp = Resources.Load<Sprite>("png/m_render/m_know");
            Resources.UnloadUnusedAssets();
            for (int i = 0; i < v.Length; i++)
            {              
                Vector3 v3 = v[i];
                v3 = obj.transform.TransformPoint(v3);
                Vector3 v2 = Camera.main.WorldToScreenPoint(v3);
                // Each local point goes to world space, then screen space, then canvas coordinates
                // before being set as the handle's local position.
                Vector2 v1 = ShareFunction.TurnToUGUI(v2);
                CreateUI(i, sp).transform.localPosition = v1;
            }
        }
        //拖动橱柜更新ui位置
        else if (BoundList.Count == v.Length)
        {
            for (int i = 0; i < v.Length; i++)
            {
                Vector3 v3 = v[i];
                v3 = obj.transform.TransformPoint(v3);
                Vector3 v2 = Camera.main.WorldToScreenPoint(v3);
                Vector2 v1 = ShareFunction.TurnToUGUI(v2);
                BoundList[i].transform.localPosition = v1;
            }
        }
    }
    /// <summary>
    /// 控制箭头显示隐藏
    /// </summary>
    /// <param name="bl"></param>
    public static void VisibleCtr(bool bl)
    {
        if (BoundList == null)
            return;
        for (int i = 0; i < BoundList.Count; i++)
        {
            if (BoundList[i])
            {
                BoundList[i].SetActive(bl);
            }
        }
    }
    static GameObject CreateUI(int index, Sprite sp)
    {

        // BoundTwo uses the "Move" + index name to tell the left handle (Move0) from the right one
        // (Move1).
        GameObject o = new GameObject("Move" + index);
        o.transform.SetParent(CommonUtils.SetCanvas());

        o.AddComponent<Image>().sprite = sp;
        o.GetComponent<Image>().color = new Color32(206, 231, 255, 128);
        o.GetComponent<RectTransform>().sizeDelta = new Vector2(28f, 28f);
        o.transform.localScale = Vector3.one;
        // Handles start hidden; VisibleCtr shows or hides them.
        o.SetActive(false);


        UIEventTriggerListener.Get(o).onEnter = new UIEventTriggerListener.VoidDelegate(OnEnter);
        UIEventTriggerListener.Get(o).onExit = new UIEventTriggerListener.VoidDelegate(OnExit);
        UIEventTriggerListener.Get(o).onDrag = new UIEventTriggerListener.VoidDelegate(OnDrag);
        UIEventTriggerListener.Get(o).onDown = new UIEventTriggerListener.VoidDelegate(OnMouseDown);
        UIEventTriggerListener.Get(o).onUp = new UIEventTriggerListener.VoidDelegate(OnMouseUp);


        BoundList.Add(o);

        return o;        
    }

    #region UI事件
    static void OnEnter(GameObject obj)
    {
        obj.GetComponent<Image>().color = new Color32(111, 184, 255, 255);
    }

    static void OnExit(GameObject obj)
    {
        obj.GetComponent<Image>().color = new Color32(206, 231, 255, 128);
    }

    static void OnDrag(GameObject obj)
    {
        // Width dragging is handled only when exactly two handles exist.
        switch (BoundList.Count)
        {
            case 2:
                BoundTwo(obj);
                break;
            default:
                break;
        }
    }
    static void OnMouseDown(GameObject obj)
    {
        ShareFunction.SetTarget(0, obj);
    }
    static void OnMouseUp(GameObject obj)
    {
        ShareFunction.SetTarget(2,null);
    }
    /// <summary>
    /// 双箭头拖动修改宽度
    /// </summary>
    /// <param name="obj"></param>
    public static void BoundTwo(GameObject obj)
    {
        GameObject _gameObj = ShareFunction.SetTarget(1, null);
        // The drag applies only when ShareFunction.SetTarget(1, null) returns this same handle.
        if (_gameObj != obj) return;

        // The mouse is projected 100 units in front of the camera and moved into cube-local space.
        // Its y is zeroed and its z is put on the collider centre, so only its x counts.
        Vector3 MPos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 100));
        MPos.y = 0.1f;
        Vector3 v3 = MBaseEvent.Instane.CubeObj.GetComponent<BoxCollider>().bounds.center;
        Vector3 size = MBaseEvent.Instane.CubeObj.GetComponent<BoxCollider>().size / 2;
        v3 = MBaseEvent.Instane.CubeObj.transform.InverseTransformPoint(v3);
        Vector3 Temp1 = Vector3.zero;
        Vector3 Temp2 = Vector3.zero;
        Vector3 MTmp = MBaseEvent.Instane.CubeObj.transform.InverseTransformPoint(MPos);
        MTmp.z = v3.z;
        MTmp.y = 0;

        // The dragged end follows the mouse x while the opposite end stays fixed.
        if (obj.name == "Move1")
        {
            Temp1 = new Vector3(v3.x - size.x, v3.y, v3.z);
            Temp2 = new Vector3(MTmp.x, v3.y, v3.z);
        }
        else if(obj.name == "Move0")
        {
            Temp1 = new Vector3(MTmp.x, v3.y, v3.z);
            Temp2 = new Vector3(v3.x + size.x, v3.y, v3.z);
        }
        float NewDis = size.x * 2;
        Vector3 scale = MBaseEvent.Instane.CubeObj.transform.localScale;
        Vector3 pos = MBaseEvent.Instane.CubeObj.transform.position;
        Vector3 Temp11 = MBaseEvent.Instane.CubeObj.transform.TransformPoint(Temp1);
        Vector3 Temp22 = MBaseEvent.Instane.CubeObj.transform.TransformPoint(Temp2);
        float dis = Vector3.Distance(Temp11, Temp22);
        // The new x scale is the world distance between the ends divided by the collider's local
        // width. Example: local width 2 at scale 1, centre 0, right handle dragged to local x 1.5.
        // The ends -1 and 1.5 give 2.5 / 2 = 1.25, and the cube moves to their midpoint at x 0.25.
        float scaleTmp = dis / NewDis;

        Vector3 centTmp = (Temp11 + Temp22)/2;
        centTmp.y = pos.y;

        // Scale cannot fall below 0.2, and at that limit the cube keeps its current position.
        if (scaleTmp <= 0.2f)
        {
            scaleTmp = 0.2f;
        }
        else
        {
            MBaseEvent.Instane.CubeObj.transform.position = centTmp;
        }
        MBaseEvent.Instane.CubeObj.transform.localScale = new Vector3(scaleTmp, scale.y, scale.z);
        CreateUIBtn(new Vector3[] { Temp1, Temp2 }, MBaseEvent.Instane.CubeObj);
    }
    #endregion
}
