/*
 * Provides static 3D helpers: a Plane holding a point and normal, line–plane intersection in two
 * argument forms, and the centre of a point set's bounding box. Both intersection methods solve
 * the same parametric line equation in double precision and, when the line direction is
 * perpendicular to the normal, log an error and throw.
 */
using System;
using UnityEngine;

public class AnalyticGeometry3D
{
    /// <summary>
    /// 平面
    /// </summary>
    public class Plane
    {
        /// <summary>
        /// a, b, c and d are the coefficients of a·x+b·y+c·z+d = 0, with d chosen so that the given
        /// point satisfies it.
        /// </summary>
        private double a;
        private double b;
        private double c;
        private double d;


        private Vector3 _point;
        private Vector3 _normal;

        public Plane(Vector3 point, Vector3 normal)
        {
            _point = point;
            _normal = normal;
            this.a = normal.x;
            this.b = normal.y;
            this.c = normal.z;
            this.d = -(normal.x * point.x + normal.y * point.y + normal.z * point.z);
        }

        public Vector3 Point
        {
            get { return _point; }
        }

        public Vector3 Normal
        {
            get { return _normal; }
        }
    }

    /// <summary>
    /// 求取直线与平面交点
    /// </summary>
    /// <param name="plane">平面</param>
    /// <param name="lineP1">直线上点1</param>
    /// <param name="lineP2">直线上点2</param>
    /// <returns></returns>
    public static Vector3 CrossPointOfPlaneAndLine(Plane plane, Vector3 lineP1, Vector3 lineP2)
    {
        // The line is infinite: u is not limited to [0,1], so the result can lie beyond lineP1 and
        // lineP2.
        Vector3 lDir = lineP2 - lineP1;
        double x, y, z, u;
        double denom = ((double)plane.Normal.x * (double)lDir.x + (double)plane.Normal.y * (double)lDir.y + (double)plane.Normal.z * (double)lDir.z);
        // Only an exact zero throws; a nearly parallel line gives a very large u and a distant
        // point.
        if (denom == 0)
        {
            CommonUtils.SetErrorLog("直线与平面平行,无法得到交点");
            throw new System.Exception("直线与平面平行，无法得到交点");
        }
        // u = n·(P0-P1) / n·dir. Plane at origin with normal (0,1,0) and line (0,2,0)-(0,1,0):
        // denom = -1, u = -2/-1 = 2, giving (0,0,0).
        u = (plane.Normal.x * ((double)plane.Point.x - (double)lineP1.x) + plane.Normal.y * ((double)plane.Point.y - (double)lineP1.y) + plane.Normal.z * ((double)plane.Point.z - (double)lineP1.z)) / denom;
        x = lineP1.x + lDir.x * u;
        y = lineP1.y + lDir.y * u;
        z = lineP1.z + lDir.z * u;
        Vector3 vecCrossed = new Vector3((float)x, (float)y, (float)z);
        return vecCrossed;
    }

    /// <summary>
    /// 求取直线与平面交点
    /// </summary>
    /// <param name="planePoint">平面点</param>
    /// <param name="planeNormal">平面法向量</param>
    /// <param name="lineP1">直线上点1</param>
    /// <param name="lineP2">直线上点2</param>
    /// <returns></returns>
    public static Vector3 CrossPointOfPlaneAndLine(Vector3 planePoint, Vector3 planeNormal, Vector3 lineP1, Vector3 lineP2)
    {
        Vector3 lDir = lineP2 - lineP1;
        double x, y, z, u;
        double denom = ((double)planeNormal.x * (double)lDir.x + (double)planeNormal.y * (double)lDir.y + (double)planeNormal.z * (double)lDir.z);
        // A zero normal also makes denom zero and ends here.
        if (denom == 0)
        {
            CommonUtils.SetErrorLog("直线与点平行，无法得到交点");
            throw new System.Exception("直线与点平行，无法得到交点");
        }
        u = (planeNormal.x * ((double)planePoint.x - (double)lineP1.x) + planeNormal.y * ((double)planePoint.y - (double)lineP1.y) + planeNormal.z * ((double)planePoint.z - (double)lineP1.z)) / denom;
        x = lineP1.x + lDir.x * u;
        y = lineP1.y + lDir.y * u;
        z = lineP1.z + lDir.z * u;
        Vector3 vecCrossed = new Vector3((float)x, (float)y, (float)z);
        return vecCrossed;
    }

    /// <summary>
    /// 计算长方形中点
    /// </summary>
    /// <param name="vector3s">长方形点位</param>
    /// <returns></returns>
    public static Vector3 CalcCenter(Vector3[] vector3s)
    {
        // Null or empty input yields the zero vector instead of throwing.
        if (vector3s == null || vector3s.Length == 0)
        {
            return new Vector3(0, 0, 0);
        }
        var xMax = vector3s[0].x;
        float xMin = vector3s[0].x;
        // Despite the variable names, each axis pair tracks its own component, so the result keeps
        // x, y and z in their own slots.
        float zMax = vector3s[0].y;
        float zMin = vector3s[0].y;
        float yMax = vector3s[0].z;
        float yMin = vector3s[0].z;
        for (var i = 1; i < vector3s.Length; i++)
        {
            xMax = Mathf.Max(xMax, vector3s[i].x);
            xMin = Mathf.Min(xMin, vector3s[i].x);
            zMax = Mathf.Max(zMax, vector3s[i].y);
            zMin = Mathf.Min(zMin, vector3s[i].y);
            yMax = Mathf.Max(yMax, vector3s[i].z);
            yMin = Mathf.Min(yMin, vector3s[i].z);
        }
        // Works for any point set; corners (0,0,0) and (4,0,2) give (2,0,1).
        return new Vector3((xMax + xMin) / 2, (zMax + zMin) / 2, (yMax + yMin) / 2);
    }
}
