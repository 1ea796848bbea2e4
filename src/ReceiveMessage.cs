/*
 * Gives downloaded goods a Unity layer and a drag component based on their layer code, and caches
 * the canvas size. SetCompont calls SetLayer first, so the layer is already set before a drag
 * component is added. Codes "2" and "61" get the roof layer but no drag component. Unknown codes
 * change nothing. m_CanvasSizeDelta is shared by all callers and is replaced only when a canvas is
 * found.
 */
using script.common;
using UnityEngine;

/// <summary>
/// 消息模块：记录画布尺寸(屏幕点转UI点)；按商品layer给下载的物体设置层级和拖拽组件
/// layer: 1/63 地面 2/61 顶面 3/62 墙面 41-43 门 51-53 窗
/// </summary>
public class ReceiveMessage
{
    /// <summary>
    /// Holds the screen size until SetRectCanvasInit finds the UI canvas.
    /// </summary>
    public static Vector2 m_CanvasSizeDelta = new Vector2(Screen.width, Screen.height);

    public void Initialize()
    {
        SetRectCanvasInit();
    }

    /// <summary> 记录画布尺寸 </summary>
    public static void SetRectCanvasInit()
    {
        RectTransform rect = Singleton<UIManager>.Instance.RectCanvas;
        // With no canvas the previous value stays, which is the screen size at first.
        if (rect != null)
        {
            m_CanvasSizeDelta = rect.sizeDelta;
        }
    }

    /// <summary> 按商品layer设置物体及子物体的层级 </summary>
    public static void SetLayer(GameObject obj, string layerCode)
    {
        int layer = LayerOf(layerCode);
        // LayerOf returns -1 for unknown codes, and then the object keeps its current layers.
        if (layer >= 0)
        {
            ShareFunction.SetLayer(obj, layer);
        }
    }

    /// <summary> 设置层级并加上对应的拖拽组件 </summary>
    public static void SetCompont(GameObject obj, string layerCode)
    {
        SetLayer(obj, layerCode);
        switch (layerCode)
        {
            case "1":
            case "63":
                // The GetComponent checks stop a repeated call from adding a second drag component
                // of the same kind.
                if (!obj.GetComponent<TuoDongFloor>()) obj.AddComponent<TuoDongFloor>();
                break;
            case "3":
            case "62":
                if (!obj.GetComponent<TuoDongQiangMian>()) obj.AddComponent<TuoDongQiangMian>();
                break;
            case "41":
            case "42":
            case "43":
            case "51":
            case "52":
            case "53":
                if (!obj.GetComponent<TuoDongWindow>()) obj.AddComponent<TuoDongWindow>();
                break;
        }
    }

    /// <summary>
    /// Door and window codes (41-43, 51-53) share the wall layer. Codes are matched as exact
    /// strings, so a code such as "01" returns -1.
    /// </summary>
    static int LayerOf(string layerCode)
    {
        switch (layerCode)
        {
            case "1":
            case "63":
                return LyMgr.L_Jiaju_floor;
            case "2":
            case "61":
                return LyMgr.L_Jiaju_roof;
            case "3":
            case "62":
            case "41":
            case "42":
            case "43":
            case "51":
            case "52":
            case "53":
                return LyMgr.L_Jiaju_wall;
        }
        return -1;
    }
}
