/*
 * Keeps a static table of cabinet records keyed by name and answers queries on it: ground offset,
 * datum corner, size clamping, placement type, auto-adapt axes and advanced parameters. Every
 * accessor first checks that the name is a key, so a missing cabinet never throws here. For a
 * missing cabinet, setters do nothing and getters fall back to 0, None, null or the caller's own
 * arguments. Nothing here adds entries; the dictionary is public, and RemoveValue is the only way
 * shown to delete one. GetDatumPoint and GetAutoAdaptAxis turn the integer codes stored in
 * CabinetInfo into enum values.
 */
using System.Collections.Generic;
using UnityEngine;
using static Global.GEnum;
using MessageDef;
using Global;
/// <summary>
/// 此脚本用于储存柜体的所有信息
/// </summary>
public class CabinetData
{
    //柜体信息字典
    public static Dictionary<string, CabinetInfo> CabinetObjsDic = new Dictionary<string, CabinetInfo>();

    /// <summary>
    /// 清除字典中指定柜体的信息
    /// </summary>
    /// <param name="name"></param>
    public static void RemoveValue(string name)
    {
        // The check makes removing an unknown name a silent no-op.
        if (CabinetObjsDic.ContainsKey(name))
        {
            CabinetObjsDic.Remove(name);
        }
    }
    public CabinetData()
    {
    }
    /// <summary>
    /// 设置柜体离地的偏移量
    /// </summary>
    /// <param name="name"></param>
    /// <param name="og"></param>
    public static void SetOffGround(string name, float og)
    {
        // Unknown names are ignored, so an offset is only stored for cabinets already in the
        // table.
        if (CabinetObjsDic.ContainsKey(name))
        {
            CabinetObjsDic[name].offground = og;
        }
    }
    /// <summary>
    /// 获取柜体的离地偏移量
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public static float GetOffground(string name)
    {
        // A missing cabinet reads as 0, which cannot be told apart from a stored offset of 0.
        if (CabinetObjsDic.ContainsKey(name))
        {
            return CabinetObjsDic[name].offground;
        }
        return 0.0f;
    }
    /// <summary>
    /// 设置柜体的基点
    /// </summary>
    /// <param name="name"></param>
    /// <param name="index"></param>
    /// <param name="m_index"></param>
    public static void SetDatumPoint(string name, int index, int m_index)
    {
        // index picks the field: 0 writes LRdatum, 1 FBdatum and 2 UDdatum, and any other index
        // changes nothing. m_index is stored as given, but GetDatumPoint only recognises 0 and 1
        // in each field.
        if (CabinetObjsDic.ContainsKey(name))
        {
            var _cbniInfo = CabinetObjsDic[name];
            if (index == 0)
            {
                _cbniInfo.LRdatum = m_index;
            }
            else if (index == 1)
            {
                _cbniInfo.FBdatum = m_index;
            }
            else if (index == 2)
            {
                _cbniInfo.UDdatum = m_index;
            }
        }
        else
        {
            Debug.Log("当前柜体不存在");
        }
    }
    /// <summary>
    /// 获取柜体的基点的组合结果
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public static DatumPoint GetDatumPoint(string name)
    {
        if (CabinetObjsDic.ContainsKey(name))
        {
            var _cbniInfo = CabinetObjsDic[name];
            var point = DatumPoint.None;
            // Each of the eight 0/1 combinations of UDdatum, LRdatum and FBdatum maps to one
            // corner; for example UD=1, LR=0, FB=1 gives UpLeftForward. A field holding anything
            // other than 0 or 1 falls through every branch, and the result stays None.
            if (_cbniInfo.UDdatum == 0 && _cbniInfo.LRdatum == 0 && _cbniInfo.FBdatum == 0)
            {
                point = DatumPoint.DownLeftBack;
            }
            else if (_cbniInfo.UDdatum == 1 && _cbniInfo.LRdatum == 0 && _cbniInfo.FBdatum == 0)
            {
                point = DatumPoint.UpLeftBack;
            }
            else if (_cbniInfo.UDdatum == 0 && _cbniInfo.LRdatum == 1 && _cbniInfo.FBdatum == 0)
            {
                point = DatumPoint.DownRightBack;
            }
            else if (_cbniInfo.UDdatum == 1 && _cbniInfo.LRdatum == 1 && _cbniInfo.FBdatum == 0)
            {
                point = DatumPoint.UpRightBack;
            }
            else if (_cbniInfo.UDdatum == 0 && _cbniInfo.LRdatum == 0 && _cbniInfo.FBdatum == 1)
            {
                point = DatumPoint.DownLeftForward;
            }
            else if (_cbniInfo.UDdatum == 0 && _cbniInfo.LRdatum == 1 && _cbniInfo.FBdatum == 1)
            {
                point = DatumPoint.DownRihtForward;
            }
            else if (_cbniInfo.UDdatum == 1 && _cbniInfo.LRdatum == 0 && _cbniInfo.FBdatum == 1)
            {
                point = DatumPoint.UpLeftForward;
            }
            else if (_cbniInfo.UDdatum == 1 && _cbniInfo.LRdatum == 1 && _cbniInfo.FBdatum == 1)
            {
                point = DatumPoint.UpRightForward;
            }
            return point;
        }
        else
        {
            Debug.Log("当前柜体不存在");
            // None comes back both for an unknown cabinet and for an unmapped combination, so None
            // alone does not say which case occurred.
            return DatumPoint.None;
        }
    }
    /// <summary>
    /// 获取比例限制
    /// </summary>
    /// <param name="name"></param>
    /// <param name="width"></param>
    /// <param name="depth"></param>
    /// <param name="height"></param>
    /// <returns></returns>
    public static List<float> GetCabinetScaleLimit(string name,float width=0.0f, float depth = 0.0f, float height =0.0f)
    {
        // Returns the list [width, depth, height] in that order. With no matching cabinet the
        // arguments come back unchanged, so any omitted ones are 0.
        var _scale = new List<float>();
        if (CabinetObjsDic.ContainsKey(name))
        {
            var _cbniInfo = CabinetObjsDic[name];
            // Equal bounds mean a fixed size: the stored value wins whatever was passed. Otherwise
            // the value is clamped into [wMin, wMax]; with 300 and 900, an input of 1000 becomes
            // 900, 200 becomes 300 and 600 stays.
            if (_cbniInfo.wMin == _cbniInfo.wMax)
            {
                width = _cbniInfo.wMin;
            }
            else
            {
                if (width < _cbniInfo.wMin)
                {
                    width = _cbniInfo.wMin;

                }
                if (width > _cbniInfo.wMax)
                {
                    width = _cbniInfo.wMax;
                }
            }
            // Depth and height follow the same fixed-or-clamp rule, each with its own bounds.
            if (_cbniInfo.dMin == _cbniInfo.dMax)
            {
                depth = _cbniInfo.dMin;
            }
            else
            {
                if (depth < _cbniInfo.dMin)
                {
                    depth = _cbniInfo.dMin;
                }
                if (depth > _cbniInfo.dMax)
                {
                    depth = _cbniInfo.dMax;
                }
            }
            if (_cbniInfo.hMin == _cbniInfo.hMax)
            {
                height = _cbniInfo.hMin;
            }
            else
            {
                if (height < _cbniInfo.hMin)
                {
                    height = _cbniInfo.hMin;
                }
                if (height > _cbniInfo.hMax)
                {
                    height = _cbniInfo.hMax;
                }
            }
        }
        _scale.Add(width);
        _scale.Add(depth);
        _scale.Add(height);
        return _scale;
    }
    /// <summary>
    /// 获取柜体落地类型
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public static int GetPlaceMethod(string name)
    {
        // 0 is returned both for an unknown cabinet and for a stored placeMethod of 0.
        var result = 0;
        if (CabinetObjsDic.ContainsKey(name))
        {
            result = CabinetObjsDic[name].placeMethod;
        }
        return result;
    }
    /// <summary>
    /// 获取柜体自动适配的各个轴
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public static AutoAdaptAxis GetAutoAdaptAxis(string name)
    {
        var result = AutoAdaptAxis.None;
        if (CabinetObjsDic.ContainsKey(name))
        {
            var boolList = CabinetObjsDic[name];
            // Each axis has its own "on" value: wAdapt 1 for x, hAdapt 3 for y and dAdapt 2 for z,
            // with 0 meaning off. For example, w 1, d 2, h 0 gives xz_Axis. All zeros, or any
            // other value such as dAdapt 1, leaves None.
            if(boolList.wAdapt==1 &&boolList.dAdapt==0 && boolList.hAdapt == 0)
            {
                result = AutoAdaptAxis.x_Axis;
            }
            else if (boolList.wAdapt == 0 && boolList.dAdapt == 0 && boolList.hAdapt == 3)
            {
                result = AutoAdaptAxis.y_Axis;
            }
            else if (boolList.wAdapt == 0 && boolList.dAdapt == 2 && boolList.hAdapt == 0)
            {
                result = AutoAdaptAxis.z_Axis;
            }
            else if (boolList.wAdapt == 1 && boolList.dAdapt == 0 && boolList.hAdapt == 3)
            {
                result = AutoAdaptAxis.xy_Axis;
            }
            else if (boolList.wAdapt == 1 && boolList.dAdapt == 2 && boolList.hAdapt == 0)
            {
                result = AutoAdaptAxis.xz_Axis;
            }
            else if (boolList.wAdapt == 0 && boolList.dAdapt == 2 && boolList.hAdapt == 3)
            {
                result = AutoAdaptAxis.yz_Axis;
            }
            else if (boolList.wAdapt == 1 && boolList.dAdapt == 2 && boolList.hAdapt == 3)
            {
                result = AutoAdaptAxis.xyz_Axis;
            }
        }
        return result;
    }
    /// <summary>
    /// 设置参数列表的参数
    /// </summary>
    /// <param name="name"></param>
    /// <param name="advPara"></param>
    /// <param name="value"></param>
    public static void SetCabAdvParameter(string name, AdvParameters advPara, int value)
    {
        if (CabinetObjsDic.ContainsKey(name))
        {
            // Walks the whole attribute dictionary and writes arg_value on the entry whose key
            // equals advPara. If no key matches, nothing changes. The entry's value object is
            // modified in place rather than replaced.
            foreach (var item in CabinetObjsDic[name].paraAttribute.attrDic)
            {
                if (item.Key == advPara)
                {
                    item.Value.arg_value = value;
                }
            }
        }
    }
    /// <summary>
    /// 获取参数列表
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public static ParaAttr GetCabAdvParameter(string name)
    {
        if (CabinetObjsDic.ContainsKey(name))
        {
            // The stored ParaAttr object itself is returned, so changes made through it show up in
            // later lookups; null means the cabinet is unknown.
            return CabinetObjsDic[name].paraAttribute;
        }
        return null;
    }
}
/// <summary>
/// 柜体信息类
/// </summary>
public class CabinetInfo
{
    public DatumPoint datumPoint;
    public GameObject thisObj;
    public Vector3 bc_size;//bounding包围盒大小
    public Vector3 bc_center;//bounding包围盒中心
    public bool isAutoFixed;
    /// <summary>
    /// SetDatumPoint writes these three fields, and GetDatumPoint reads them as 0/1 flags to pick a
    /// corner.
    /// </summary>
    public int FBdatum;
    public int LRdatum;
    public int UDdatum;
    /// <summary>
    /// GetAutoAdaptAxis reads these flags; each uses a different "on" value (w 1, d 2, h 3) and 0
    /// for off.
    /// </summary>
    public int wAdapt;
    public int dAdapt;
    public int hAdapt;
    public int layer;
    /// <summary>
    /// Returned as-is by GetPlaceMethod.
    /// </summary>
    public int placeMethod;
    public int fixedScale;
    public float xScale;
    public float yScale;
    public float zScale;
    public float angle;
    public float height;
    /// <summary>
    /// Read and written through GetOffground and SetOffGround.
    /// </summary>
    public float offground;
    /// <summary>
    /// Paired bounds used by GetCabinetScaleLimit; an equal min and max pins that dimension to one
    /// size.
    /// </summary>
    public float wMin;
    public float wMax;
    public float dMin;
    public float dMax;
    public float hMin;
    public float hMax;
    /// <summary>
    /// Both collections are created with the instance, so they are not null on a freshly
    /// constructed CabinetInfo.
    /// </summary>
    public Dictionary<int, Vector3> childScale = new Dictionary<int, Vector3>();
    public ParaAttr paraAttribute = new ParaAttr();

}
