/*
 * Holds only static state for rotation: the mesh and rotated object, three helper objects, cached
 * screen- and world-space vectors, a 0 to 3.3 distance range, and a three-state switch that starts
 * at open.
 */
using UnityEngine;
using Global;
using static Global.GEnum;

/// <summary>
/// 旋转管理类
/// </summary>
public class XuanZhuanMgr
{
    public static MeshRenderer m_rotationMesh;
    //旋转柜体
    public static GameObject m_rotationObj;
    //正向箭头
    public static GameObject m_upObj;
    //旋转圆圈
    public static GameObject m_quanObj;
    //弧度比例球
    public static GameObject m_radianObj;
    private static Vector3 _vec3TargetScreenSpace;
    private static Vector3 _vec3TargetWorldSpace;
    private static Vector3 _vec3MouseScreenSpace;
    private  static Vector3 _vec3Offset;
    private static float y;
    private static GameObject rayhitObj;

    private static float mixDistance = 0f;
    private static float maxDidstane = 3.3f;
    private static Vector3 offset = Vector3.zero;

    public enum SwichMgr
    {
        open, close, enter
    }
    public static SwichMgr swichMgr = SwichMgr.open;
}
