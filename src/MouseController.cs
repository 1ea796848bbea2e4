/*
 * Holds cursor state in static fields of CoordinateTrans. The constructor points CoordinateTrans
 * at the canvas RectTransform and the UI camera and loads three cursor textures into slots 0 to 2.
 * SetMouseCursor shows a texture and records it together with its style. The other three methods
 * reset the recorded texture, json, position and style to empty values; DefaultMouseCursor does
 * this only on a right-button release away from UI when the view type is not ThreeD.
 */
using script.common;
using UnityEngine;

public class MouseController
{
    public MouseController()
    {
        CoordinateTrans.rect = CommonUtils.SetCanvas().GetComponent<RectTransform>();
        CoordinateTrans.uiCamera = CommonUtils.GetUICamera();
        Texture2D wait = Resources.Load<Texture2D>(CommonUtils.SetPicName("m_wait", CommonUtils.ImageType.DefaultIcon));
        Texture2D draw = Resources.Load<Texture2D>(CommonUtils.SetPicName("m_draw", CommonUtils.ImageType.DefaultIcon));
        Texture2D drag = Resources.Load<Texture2D>(CommonUtils.SetPicName("m_drag", CommonUtils.ImageType.DefaultIcon));
        CommonUtils.SetLog("获取鼠标手势" + draw);
        Resources.UnloadUnusedAssets();
        CoordinateTrans.cursor[0] = wait;
        CoordinateTrans.cursor[1] = draw;
        CoordinateTrans.cursor[2] = drag;
    }

    public static void SetMouseCursor(Texture2D tex, EnumList.MouseStyle style)
    {
        // With style None the cursor still changes on screen, but the recorded style and texture
        // are left as they were.
        if (style != EnumList.MouseStyle.None)
        {
            CoordinateTrans.style = style;
            CoordinateTrans.mouseStyle = tex;
        }
        // Vector2.zero puts the hotspot at the texture's top-left corner.
        Cursor.SetCursor(tex, Vector2.zero, CursorMode.Auto);
    }

    public static void DefaultMouseCursor()
    {
        if (Input.GetMouseButtonUp(1) && script.common.ShareFunction.CheckGuiRaycastObjects() == false && (int)EnumList.mType != (int)EnumList.ViewType.ThreeD)
        {
            CoordinateTrans.mouseStyle = null;
            CoordinateTrans.json = null;
            CoordinateTrans.position = Vector2.zero;
            CoordinateTrans.style = EnumList.MouseStyle.None;
        }
    }

    public static void MouseCtr()
    {
        CoordinateTrans.mouseStyle = null;
        CoordinateTrans.json = null;
        CoordinateTrans.position = Vector2.zero;
        CoordinateTrans.style = EnumList.MouseStyle.None;
    }

    public static void FinishOperate()
    {
        CoordinateTrans.mouseStyle = null;
        CoordinateTrans.json = null;
        CoordinateTrans.position = Vector2.zero;
        CoordinateTrans.style = EnumList.MouseStyle.None;
    }

}
