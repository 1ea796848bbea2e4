/*
 * Unity component holding a polygon's Vector3 points and a normal that defaults to zero.
 */
using UnityEngine;
using System.Collections.Generic;

public class PolygonInfo : MonoBehaviour
{
    //可以是多边形的本地原始几何数据 也要可能是世界数据
    public List<Vector3> polygon;
    public Vector3 polyNormal = Vector3.zero;
    public PolygonInfo()
    {

    }
}
