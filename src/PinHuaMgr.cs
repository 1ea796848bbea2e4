/*
 * Keeps the container of floor-painting regions, switches all of their layers together with the
 * canPinHua flag, and sets a region's painted texture.
 */
using UnityEngine;

public class PinHuaMgr
{
    public static GameObject pinHuaObjParent = null;

    /// <summary>  图层CanPinHua
    /// 水墨道 铺画图层   EditRegion
    /// 退出水墨道 铺画图层  Default
    /// </summary>
    public static CanPinHua canPinHua;

    public enum CanPinHua { Yes, No };
    /// <summary>
    /// 设置水墨道 铺画等图层
    /// </summary>
    /// <param name="LayerName">需要设置的图层</param>
    public static void SetLayer(string LayerName)
    {
        if (pinHuaObjParent == null)
            return;
        // Only direct children change layer, and nothing changes when no container exists.
        // canPinHua becomes Yes only for EditRegion, so any other layer name sets it to No.
        if (pinHuaObjParent.transform.childCount > 0)
        {
            for (int i = 0; i < pinHuaObjParent.transform.childCount; i++)
            {
                pinHuaObjParent.transform.GetChild(i).gameObject.layer = LayerMask.NameToLayer(LayerName);
            }
        }
        if (LayerName == "EditRegion")
        {
            canPinHua = CanPinHua.Yes;
        }
        else
        {
            canPinHua = CanPinHua.No;
        }

    }

    /// <summary>
    /// 设置铺画图片
    /// </summary>
    public static void SetPlaneTexture(GameObject go, Texture2D tex)
    {
        // Renderer.material gives this renderer its own material instance, so other objects
        // sharing the material keep their texture.
        go.GetComponent<Renderer>().material.SetTexture("_MainTex", tex);
    }
}
