/*
 * Resolves each project layer name to its Unity index once, during type initialization, and
 * combines those indices into int bit masks for the 2D, top, 3D and other views, texture picking,
 * replacement and capture. Callers then read the cached values instead of looking names up again.
 */
using UnityEngine;

/// <summary>
/// 类型名称：层级管理器
/// 内容摘要：内置常用层级的引用缓存，高效访问；以及Unity3D引擎层级剔除遮罩的组合管理
/// </summary>
public class LyMgr
{
	/// <summary>
	/// Unity3D引擎 层级索引号 可以使用LayerMask.NameToLayer转换获得
	/// </summary>
	public static readonly int		L_Default = LayerMask.NameToLayer("Default");
	/// <summary>
	/// NameToLayer gives -1 for a name missing from the layer settings; in a mask, 1 &lt;&lt; -1
	/// becomes 1 &lt;&lt; 31, because C# uses only the low five bits of the shift count, so the
	/// sign bit is set.
	/// </summary>
	public static readonly int		L_WallLayer = LayerMask.NameToLayer("WallLayer");
	public static readonly int		L_FloorLayer = LayerMask.NameToLayer("FloorLayer");
	public static readonly int		L_RoofLayer = LayerMask.NameToLayer("RoofLayer");
	public static readonly int		L_Jiaju_wall = LayerMask.NameToLayer("Jiaju_wall");
	public static readonly int		L_Jiaju_floor = LayerMask.NameToLayer("Jiaju_floor");
	public static readonly int		L_Jiaju_roof = LayerMask.NameToLayer("Jiaju_roof");
	public static readonly int		L_Tihuan_material = LayerMask.NameToLayer("Tihuan_material");
	public static readonly int		L_DiMianLayer = LayerMask.NameToLayer("DiMianLayer");
	public static readonly int		L_Tool = LayerMask.NameToLayer("Tool");
	public static readonly int		L_Closet = LayerMask.NameToLayer("Closet");
	public static readonly int		L_Frame = LayerMask.NameToLayer("Frame");
	public static readonly int		L_Board = LayerMask.NameToLayer("Board");
	public static readonly int		L_JiaoXian = LayerMask.NameToLayer("JiaoXian");
	public static readonly int		L_JieGou = LayerMask.NameToLayer("JieGou");
	public static readonly int		L_Point = LayerMask.NameToLayer("Point");
	public static readonly int		L_EditRegion = LayerMask.NameToLayer("EditRegion");
	


    /// <summary>
    /// Static initializers run in textual order, so these masks must stay below the L_ fields;
    /// moved above them they would read 0 and every term would become the Default bit. Mask_2D is
    /// Mask_3D without JiaoXian, plus Point and DiMianLayer.
    /// </summary>
    public static int Mask_2D = (1 << L_Point | 1 << L_WallLayer | 1 << L_FloorLayer | 1 << L_DiMianLayer | 1 << L_Default | 1 << L_Tool | 1 << L_JieGou | 1 << L_Jiaju_floor | 1 << L_Jiaju_wall | 1 << L_Closet | 1 << L_Frame | 1 << L_Board);   
    public static int Mask_Top = (1 << LayerMask.NameToLayer("Point") | 1 << L_WallLayer | 1 << L_RoofLayer | 1 << L_DiMianLayer | 1 << L_Tool | 1 << L_Jiaju_roof); 
    public static int Mask_3D = (1 << L_Default | 1 << L_JieGou | 1 << L_WallLayer | 1 << L_Jiaju_wall | 1 << L_FloorLayer | 1 << L_Jiaju_floor | 1 << L_Tool | 1 << L_Closet | 1 << L_Frame | 1 << L_Board | 1 << L_JiaoXian);
    /// <summary>
    /// Equals Mask_3D plus RoofLayer and Jiaju_roof.
    /// </summary>
    public static int Mask_My = (1 << L_Default | 1 << L_JieGou | 1 << L_WallLayer | 1 << L_RoofLayer | 1 << L_Jiaju_wall | 1 << L_FloorLayer | 1 << L_Jiaju_floor | 1 << L_Jiaju_roof| 1 << L_Tool | 1 << L_Closet | 1 << L_Frame | 1 << L_Board | 1 << L_JiaoXian); 
	public static int Mask_YingZhuang = (1 << L_WallLayer | 1 << L_FloorLayer | 1 << L_JiaoXian | 1 << L_EditRegion);
    public static int Mask_TextureLayer = (1 << L_WallLayer | 1 << L_FloorLayer | 1 << L_RoofLayer | 1 << L_JieGou);
	public static int Mask_TiHuan = (1 << L_Tihuan_material);
	/// <summary>
	/// Because &lt;&lt; binds tighter than |, each term adds one bit: with WallLayer at 8 and
	/// FloorLayer at 9 this would be 256 | 512 = 768.
	/// </summary>
	public static int Mask_Guid = 1 << L_WallLayer | 1 << L_FloorLayer;

    public static int Mask_Capture = (1 << L_Default | 1 << L_WallLayer | 1 << L_FloorLayer | 1 << L_JieGou);
}
