/*
 * Holds the plan data. DHPoint adds to Point a drag flag, the edges that meet at the point, its
 * marker and an attached edge. DHEdge models one wall with a width, a half height, a centre, a
 * normal, an owning DrawHouseUnit and a set of door and window entries. CreateWall builds a
 * GameObject at the centre, raised by halfHeight, with mesh vertices relative to that centre.
 * ReMesh adds or removes an opening, rebuilds the mesh and destroys the replaced one.
 */
using AnalyticGeometry2D;
using script.common;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DHPoint : Point
{
    public bool isDrag = false;

    public List<Edge> linkedEdges = new List<Edge>();

    public PointUnit pInfo;

    public Edge attachEdge;

    public DHPoint(Point point) : base(point)
    { }

    public DHPoint(float x, float y) : base(x, y)
    { }
}

public class DHEdge : Edge
{
    public bool isDrag = false;

    public GameObject instanceObj;

    public List<DHEdge> wallEdges = new List<DHEdge>();

    /// <summary>
    /// The mesh spans ±halfHeight around the object, which CreateWall raises by halfHeight, so the
    /// wall base sits at y=0.
    /// </summary>
    public float halfHeight = DHConfig.wallHeight / 2;

    public float width = 0;

    /// <summary>
    /// These are set to the midpoint in the constructor. CreateWallMesh builds vertices as offsets
    /// from them.
    /// </summary>
    public float xCenter;
    public float zCenter;

    public Vector2 normal;

    public readonly DrawHouseUnit drawHouseUnit;

    public HashSet<DWinfo> dws = new HashSet<DWinfo>();

    public DHEdge(DHPoint _p1, DHPoint _p2, float width, DrawHouseUnit region) : base(_p1, _p2)
    {
        this.width = width;
        this.xCenter = (p1.x + p2.x) / 2;
        this.zCenter = (p1.y + p2.y) / 2;
        normal = Normal();
        drawHouseUnit = region;
    }

    /// <summary> An edge between two existing points (wall offset outlines): no width, no region. </summary>
    public DHEdge(Point _p1, Point _p2) : base(_p1, _p2)
    {
        this.xCenter = (p1.x + p2.x) / 2;
        this.zCenter = (p1.y + p2.y) / 2;
        normal = Normal();
    }

    public GameObject CreateWall(string name, Material mat)
    {
        instanceObj = new GameObject(name);

        // Translate from the origin places the object at (xCenter, halfHeight, zCenter).
        instanceObj.transform.Translate(xCenter, halfHeight, zCenter);

        List<Vector3> polygon;
        Mesh mesh = CreateWallMesh(out polygon);
        instanceObj.AddComponent<MeshFilter>().sharedMesh = mesh;
        instanceObj.AddComponent<MeshCollider>().sharedMesh = mesh;
        instanceObj.AddComponent<MeshRenderer>().material = mat;
        instanceObj.AddComponent<PolygonInfo>();
        instanceObj.GetComponent<PolygonInfo>().polygon = polygon;
        // polyNormal takes the normal of the first vertex after RecalculateNormals.
        instanceObj.GetComponent<PolygonInfo>().polyNormal = mesh.normals[0];
        return instanceObj;
    }

    public override bool Chamfer(Edge e)
    {
        // Edges that already share an end return true unchanged. Parallel edges, whose cross
        // product is under 1e-5, return false. Otherwise the crossing point replaces the nearer
        // end of both edges, so both hold one DHPoint instance. For example, take (0,0)-(2,0)
        // against (3,-1)-(3,1). The crossing is (3,0), which replaces this p2. The other edge's
        // ends are equally far, so its p2 is replaced.
        if (p1.Equals(e.p1) || p1.Equals(e.p2) || p2.Equals(e.p1) || p2.Equals(e.p2))
        {
            return true;
        }
        if (Math.Abs(CrossProduct(new Point(p2.x - p1.x, p2.y - p1.y), new Point(e.p2.x - e.p1.x, e.p2.y - e.p1.y))) < 0.00001f)
        {
            return false;
        }
        DHPoint p = new DHPoint(Edge.CrossPoint(this, e));
        if (p1.Distance(p) < p2.Distance(p))
        {
            p1 = p;
        }
        else
        {
            p2 = p;
        }
        if (e.p1.Distance(p) < e.p2.Distance(p))
        {
            e.p1 = p;
        }
        else
        {
            e.p2 = p;
        }
        return true;
    }

    public void ReMesh(DWinfo dwInfo, bool add)
    {
        // Without an instance, the method returns before dws changes.
        if (instanceObj == null) return;
        if (add)
        {
            dws.Add(dwInfo);
        }
        else
        {
            dws.Remove(dwInfo);
        }
        List<Vector3> polygon;
        Mesh mesh = CreateWallMesh(out polygon);
        Mesh oldMesh = instanceObj.GetComponent<MeshFilter>().sharedMesh;
        instanceObj.GetComponent<MeshFilter>().sharedMesh = mesh;
        instanceObj.GetComponent<MeshCollider>().sharedMesh = mesh;
        // The old mesh is destroyed only when it differs from the new one.
        if (oldMesh != null && oldMesh != mesh) UnityEngine.Object.Destroy(oldMesh);
        var v = instanceObj.GetComponent<PolygonInfo>();
        if (v == null)
        {
            v = instanceObj.AddComponent<PolygonInfo>();
        }
        v.polygon = polygon;
        v.polyNormal = mesh.normals[0];
    }

    public static Vector3[] GetSizeLine(Point p1, Point p2, float height = 0)
    {
        // Rotating by 90° about z turns (x,y) into (-y,x), the perpendicular in plan. For p1 (0,0)
        // and p2 (2,0) the points are two ticks from 0.2 to 0.6 at each end, a line at 0.4 from
        // (0,h,0.4) to (2,h,0.4), and its midpoint (1,h,0.4).
        var up = Quaternion.Euler(0, 0, 90) * new Vector3(p2.x - p1.x, p2.y - p1.y);
        Vector3[] poly = new Vector3[]
        {
            new Vector3(p1.x+up.normalized.x*0.2f,height,p1.y+up.normalized.y*0.2f),
            new Vector3(p1.x+up.normalized.x*0.6f,height,p1.y+up.normalized.y*0.6f),
            new Vector3(p2.x+up.normalized.x*0.2f,height,p2.y+up.normalized.y*0.2f),
            new Vector3(p2.x+up.normalized.x*0.6f,height,p2.y+up.normalized.y*0.6f),
            new Vector3(p1.x+up.normalized.x*0.4f,height,p1.y+up.normalized.y*0.4f),
            new Vector3(p2.x+up.normalized.x*0.4f,height,p2.y+up.normalized.y*0.4f),
            new Vector3((p1.x+p2.x)/2+up.normalized.x*0.4f,height,(p1.y+p2.y)/2+up.normalized.y*0.4f),
        };
        return poly;
    }

    private Mesh CreateWallMesh(out List<Vector3> poly)
    {
        List<Vector3> _poly = new List<Vector3>();

        // The corners run bottom p1, top p1, top p2, bottom p2, relative to the centre. Without
        // openings, triangles 2,1,0 and 3,2,0 cover the quad.
        _poly.Add(new Vector3(p1.x - xCenter, -halfHeight, p1.y - zCenter));
        _poly.Add(new Vector3(p1.x - xCenter, halfHeight, p1.y - zCenter));
        _poly.Add(new Vector3(p2.x - xCenter, halfHeight, p2.y - zCenter));
        _poly.Add(new Vector3(p2.x - xCenter, -halfHeight, p2.y - zCenter));

        poly = _poly;

        int[] indices = null;
        if (dws.Count == 0)
        {
            indices = new int[6] { 2, 1, 0, 3, 2, 0 };
        }
        else
        {
            var groundWs = new List<DWinfo>();

            // Openings at height 0 are keyed by their distance from poly[3], so their outlines are
            // appended in that order. Two doors at exactly the same distance make SortedList.Add
            // throw.
            SortedList<float, DWinfo> groundDoors = new SortedList<float, DWinfo>();
            var e = dws.GetEnumerator();
            while (e.MoveNext())
            {
                if (e.Current.heightFromGround == 0)
                {
                    groundDoors.Add(Vector3.Distance(poly[3], e.Current.transform.parent.position), e.Current);
                }
                else
                {
                    groundWs.Add(e.Current);
                }
            }

            var eer = groundDoors.GetEnumerator();
            float angle = AngleToX();
            while (eer.MoveNext())
            {
                //具体门口尺寸会有不同，但是我们需要默认四个点的所在全集
                //需要提取门框数据才能确定具体的点位
                poly.AddRange(eer.Current.Value.GetPoly(this));
            }

            if (groundWs.Count == 0)
            {
                // The projection plane is chosen from the wall angle. Below 45° it is XY; above
                // 135° it is XY flipped. Within 45° of 90° it is YZ, and otherwise YZ flipped. For
                // example, an angle of -π/2 falls to the flipped YZ case.
                if (Mathf.Abs(angle) < Mathf.PI / 4)
                {
                    indices = MeshGenerator.Triangulate(poly, AxisPlane.XY);
                }
                else if (Mathf.Abs(angle) > Mathf.PI / 4 * 3)
                {
                    indices = MeshGenerator.Triangulate(poly, AxisPlane.XY, true);
                }
                else if (Mathf.Abs(angle - Mathf.PI / 2) < Mathf.PI / 4)
                {
                    indices = MeshGenerator.Triangulate(poly, AxisPlane.YZ);
                }
                else
                {
                    indices = MeshGenerator.Triangulate(poly, AxisPlane.YZ, true);
                }
            }
            else
            {
                //连嵌窗一起扣
                List<List<Vector3>> holes = new List<List<Vector3>>();
                var eee = groundWs.GetEnumerator();
                while (eee.MoveNext())
                {
                    holes.Add(new List<Vector3>(eee.Current.GetPoly(this)));
                }
                // Openings above the ground become holes. Poly2Mesh replaces poly with its own
                // vertex list, and the reversed indices flip the winding.
                var tmp = new List<int>(Poly2Mesh.Triangulate(poly, holes, out poly));
                tmp.Reverse();
                indices = tmp.ToArray();
            }
        }



        Mesh wallMesh = new Mesh
        {
            //设置顶点
            vertices = poly.ToArray(),
            //设置图元集合
            triangles = indices
        };
        //重新计算边界
        wallMesh.RecalculateBounds();
        //重新计算法线
        wallMesh.RecalculateNormals();
        wallMesh.RecalculateTangents();
        // UVs are built with unit scales on all three axes.
        wallMesh.uv = MeshGenerator.T_BuildUVW(wallMesh, 1, 1, 1);

        return wallMesh;
    }
}
