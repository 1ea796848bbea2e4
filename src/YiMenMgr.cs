using System;

/// <summary>
/// 异型门(衣柜移门)：选中的材质商品ID、确定下载移门、选中门框时显示移门面板
/// </summary>
public static class YiMenMgr
{
    /// <summary> 移门商品ID, 门扇数 </summary>
    public static Action<int, EnumList.Shannumber> DownYiMen;
    /// <summary> 移门面板显隐 </summary>
    public static Action<bool> UImgr;
    /// <summary> 当前选中的移门材质商品ID </summary>
    public static int currentSelect;
}
