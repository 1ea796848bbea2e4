using UnityEngine;

/// <summary>
/// 颜色
/// </summary>
public class ColorMgr
{
    /// <summary>
    /// 能分隔的橱柜的颜色
    /// </summary>
    public static Color32 inCubeColor = new Color32(81, 168, 255, 128);

    /// <summary>
    /// 不能分隔的橱柜的颜色
    /// </summary>
    public static Color32 outCubeColor = new Color32(135,135,135, 128);

    /// <summary>
    /// 照明圈颜色
    /// </summary>
    public static Color32 lightColor = new Color32(135, 135, 135, 128);

    /// <summary>
    /// 能分隔的隔点颜色
    /// </summary>
    public static Color32 inPointColor = new Color32(81, 233, 255, 255);

    /// <summary>
    /// 不能分隔的隔点颜色
    /// </summary>
    public static Color32 outPointColor = new Color32(139, 139, 139, 255);

    /// <summary>
    /// 能划线颜色
    /// </summary>
    public static Color32 drawColor = new Color32(81, 168, 255, 255);

    /// <summary>
    /// 参考线颜色
    /// </summary>
    public static Color32 cankaoColor = new Color32(59, 43, 255, 255);

    /// <summary>
    /// 放置橱柜前放置位置材质球的颜色
    /// </summary>
    public static Color32 over = new Color32(119, 133, 160, 255);

    /// <summary>
    /// 橱柜默认材质球的颜色
    /// </summary>
    public static Color32 normal = new Color32(255, 255, 255, 255);

    /// <summary>
    /// 橱柜描边颜色
    /// </summary>
    public static Color32 strokeColor = new Color32(0, 255, 0, 255);

    /// <summary>
    /// 橱柜描边颜色
    /// </summary>
    public static Color32 strokeColor_black = new Color32(0, 0, 0, 180);

    /// <summary>
    /// 字体颜色
    /// </summary>
    public static Color32 fontColor = new Color32(255, 255, 255, 255);

    /// <summary>
    /// 地图颜色
    /// </summary>
    public static Color32 terrianColor = new Color32(132, 132, 132, 255);

    /// <summary>
    /// 台面颜色
    /// </summary>
    public static Color32 capColor = new Color32(255, 255, 255, 255);

    /// <summary>
    /// 挡水条颜色
    /// </summary>
    public static Color32 tileColor = new Color32(228, 228, 228, 228);

    public static Color32 cubeColor = new Color32(220, 220, 220, 255);


    public static Color cu_color = new Color(0.3f, 0.3f, 0.3f, 1);
}
