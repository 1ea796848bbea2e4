/*
 * Places a resizable object on a wall edge and cuts a matching hole in that wall's meshes. Init
 * caches the child transforms, corner dummies, renderer and base color, so it has to run before
 * the other methods. CalcHole adds or removes the object in the edge's dws set and asks each wall
 * edge to ReMesh with or without it, based on the spacing test in ChecklLegal. SetWidth, SetLength
 * and InitialHole resize the object and build the hole box and frame. Mouse press starts
 * DWMng.FixDW, and mouse release toggles a single static selection that shows the end handles,
 * tints the mesh and opens a rotate/delete menu.
 */
using AnalyticGeometry2D;
using System.Collections.Generic;
using UnityEngine;

public class DWinfo : MonoBehaviour
{
    /// <summary>
    /// Extra clearance that ChecklLegal adds to half-lengths when testing against edge ends and
    /// against other objects.
    /// </summary>
    public static readonly float gap = 0.02f;
    /// <summary>
    /// Vertical extent used by GetPoly and by the frame in InitialHole; the hole box itself is
    /// extruded a fixed 2.4.
    /// </summary>
    public float height = 2.4f;

    /// <summary>
    /// When set, GetPoly takes its width, InitialHole recalculates the hole on it, and
    /// OnDel/OnDestroy detach this object from it.
    /// </summary>
    public DHEdge wall;
    /// <summary>
    /// OpenUI opens the menu only while this is set; OnDestroy removes this object from its dws
    /// set.
    /// </summary>
    public DHEdge curAttach;
    public GameObject dwOBJ;

    /// <summary>
    /// End handles: their midpoint is the object's center and their distance is twice HalfLentgh.
    /// Start adds a DWPointDrag to each, and selection shows or hides them.
    /// </summary>
    public Transform p0;
    public Transform p1;

    /// <summary>
    /// Corner dummies that SetWidth places: v1/v4 at p0 and v2/v3 at p1, on opposite sides of the
    /// edge normal.
    /// </summary>
    public Transform v1;
    public Transform v2;
    public Transform v3;
    public Transform v4;
    /// <summary>
    /// Base offset added to every y value in GetPoly and in the frame points.
    /// </summary>
    public float heightFromGround;
    /// <summary>
    /// Half of the p0–p1 distance, set in Init and in SetLength; every spacing test uses it.
    /// </summary>
    public float HalfLentgh { get; private set; }
    public float width;
    /// <summary>类型名称 源文件名</summary>
    public string name0;
    public int goodID;
    public string type;
    /// <summary>
    /// Passed into the menu's TipsData when OpenUI runs.
    /// </summary>
    public LitJson.JsonData json;
    private GameObject holeObj;
    private GameObject holeFrame;//CreateFrame
    private GameObject plane1;
    /// <summary>
    /// Material index 1 carries the state color: oriCol normally, red when placement fails, light
    /// blue when selected.
    /// </summary>
    private SkinnedMeshRenderer meshRenderer;
    private Color32 oriCol;
    
    /// <summary>
    /// Shared by all instances, so at most one is selected at a time.
    /// </summary>
    private static DWinfo selected;
    
    /// <summary>
    /// Expects the hierarchy joint_parent/p0 and p1 with CL0/CL1 dummies under them; width starts
    /// as the v2–v3 distance. Returns this so the call can be chained.
    /// </summary>
    public DWinfo Init()
    {
        p0 = transform.Find("joint_parent/p0").transform;
        p1 = transform.Find("joint_parent/p1").transform;
        v1 = p0.Find("CL0/Dummy001");
        v2 = p1.Find("CL1/Dummy002");
        v3 = p1.Find("CL1/Dummy003");
        v4 = p0.Find("CL0/Dummy004");
        plane1 = transform.GetChild(0).gameObject;
        meshRenderer = plane1.GetComponent<SkinnedMeshRenderer>();
        oriCol = (Color32)meshRenderer.materials[1].color;
        HalfLentgh = Vector3.Distance(p0.position, p1.position) / 2;
        width = Vector3.Distance(v2.position, v3.position);
        return this;
    }
    /// <summary>
    /// Null checks let an instance that never ran Init start without adding handles.
    /// </summary>
    private void Start()
    {
        if (p0)
            p0.gameObject.AddComponent<DWPointDrag>().dWinfo = this;
        if (p1)
            p1.gameObject.AddComponent<DWPointDrag>().dWinfo = this;
    }
    /// <summary>return 合不合法</summary>
    public bool CalcHole(DHEdge lastEdge, DHEdge curEdge)
    {
        if (curEdge == null || lastEdge != curEdge)
        {
            lastEdge.dws.Remove(this);
            for (int i = 0; i < lastEdge.wallEdges.Count; i++)
            {
                lastEdge.wallEdges[i].ReMesh(this, false);
            }
            return true;
        }
        if (ChecklLegal(lastEdge))
        {
            lastEdge.dws.Add(this);
            for (int i = 0; i < lastEdge.wallEdges.Count; i++)
            {
                lastEdge.wallEdges[i].ReMesh(this, true);
            }
            return true;
        }
        else
        {
            lastEdge.dws.Remove(this);
            for (int i = 0; i < lastEdge.wallEdges.Count; i++)
            {
                lastEdge.wallEdges[i].ReMesh(this, false);
            }
            return false;
        }
    }
    /// <summary>
    /// Fails when the XZ center is closer to either end of e than HalfLentgh + gap + half the wall
    /// width. For example, with HalfLentgh 0.45 and a wall width of 0.24 the limit is
    /// 0.45+0.02+0.12 = 0.59. It also fails when the center is closer to any other member than the
    /// sum of both half-lengths plus gap. The mesh is tinted red on failure and restored on
    /// success.
    /// </summary>
    private bool ChecklLegal(DHEdge e)
    {
        if (e.p1.Distance(transform.position.x, transform.position.z) < HalfLentgh + gap + DHConfig.wallWidth / 2
            ||
            e.p2.Distance(transform.position.x, transform.position.z) < HalfLentgh + gap + DHConfig.wallWidth / 2)
        {
            meshRenderer.materials[1].color = new Color32(250, 0, 0, 255);
            return false;
        }
        // This object may already be in the set, so it skips itself.
        HashSet<DWinfo>.Enumerator enumerator = e.dws.GetEnumerator();
        while (enumerator.MoveNext())
        {
            if (!enumerator.Current.Equals(this))
            {
                if (Vector3.Distance(transform.position, enumerator.Current.transform.position) < HalfLentgh + enumerator.Current.HalfLentgh + gap)
                {
                    meshRenderer.materials[1].color = new Color32(250, 0, 0, 255);
                    return false;
                }
            }
        }
        meshRenderer.materials[1].color = oriCol;
        return true;
    }
    /// <summary> 获取门=>墙 的局部坐标 </summary>
    public Vector3[] GetPoly(DHEdge edge)
    {
        float w = 0;
        if (wall == null)
        {
            w = width / 2;
        }
        else
        {
            w = wall.width / 2;
        }
        Vector3 mid = (p1.position + p0.position) / 2;
        Vector3 p0t = new Vector3(mid.x + edge.normal.normalized.x * w - edge.xCenter, -edge.halfHeight + heightFromGround, mid.z + edge.normal.normalized.y * w - edge.zCenter);
        Vector3 p1t = new Vector3(mid.x + edge.normal.normalized.x * w - edge.xCenter, height - edge.halfHeight + heightFromGround, mid.z + edge.normal.normalized.y * w - edge.zCenter);
        Vector3 dir = new Vector3(edge.p2.x - edge.p1.x, 0, edge.p2.y - edge.p1.y);
        return new Vector3[] { p0t + dir.normalized * HalfLentgh, p1t + dir.normalized * HalfLentgh, p1t - dir.normalized * HalfLentgh, p0t - dir.normalized * HalfLentgh };
    }
    /// <summary> 缩放 修改门的位置和大小 localScale.z </summary>
    public void SetWidth(DHEdge e)
    {
        width = e.width;
        Vector3 dir = new Vector3(e.normal.normalized.x * width / 2, 0, e.normal.normalized.y * width / 2);
        if (name0 == "pw")
        {
            return;
        }
        v1.transform.position = p0.position - dir;
        v2.transform.position = p1.position - dir;
        v3.transform.position = p1.position + dir;
        v4.transform.position = p0.position + dir;
        
        if (dwOBJ == null)
        {
            return;
        }
        Vector3 size = GetComponent<BoxCollider>().size;
        dwOBJ.transform.localScale = new Vector3(dwOBJ.transform.localScale.x, dwOBJ.transform.localScale.y, dwOBJ.transform.localScale.z * width / (dwOBJ.transform.localScale.z * size.z));
    }
    /// <summary> 修改mesh长度 为拉伸服务 会改变scale和colidersize和半长 </summary>
    public void SetLength(float l, GameObject obj = null)
    {
        Vector3 size = GetComponent<BoxCollider>().size;
        GetComponent<BoxCollider>().size = new Vector3(l, size.y, size.z);
        if (dwOBJ != null)
        {
            Vector3 scale = dwOBJ.transform.localScale;
            dwOBJ.transform.localScale = new Vector3(scale.x * l / (HalfLentgh * 2), scale.y, scale.z);
        }
        HalfLentgh = l / 2;
        Vector3 midPos = (p0.position + p1.position) / 2;
        p0.position = midPos + (p0.position - midPos).normalized * HalfLentgh;
        p1.position = midPos + (p1.position - midPos).normalized * HalfLentgh;
    }
    /// <summary>
    /// 生成洞
    /// </summary>
    /// <param name="_width">洞的宽度</param>
    public GameObject InitialHole(float _width, string name)
    {
        if (wall != null)
        {
            CalcHole(wall, wall);
        }
        Vector2 pos = new Vector2(p0.position.x, p0.position.z), pos1 = new Vector2(p1.position.x, p1.position.z);
        // Rotating the unit direction 90° about Z gives the in-plane perpendicular, which is then
        // scaled to half the width.
        Vector2 normal = Quaternion.Euler(0, 0, 90) * (pos1 - pos).normalized * _width / 2;
        Vector2[] holePoints = new Vector2[] { pos + normal, pos1 + normal, pos1 - normal, pos - normal };
        holeObj = MeshGenerator.O_Extrude(holePoints, 2.4f, DHConfig.wallMat3D, "holeBox");
        holeObj.SetActive(false);
        holeObj.transform.SetParent(transform);

        // Four groups of four: floor, top, the side at the p0 end (points 0/3), and the side at
        // the p1 end (points 1/2).
        Vector3[] frmePoints = new Vector3[]
        {
            new Vector3(holePoints[0].x,heightFromGround,holePoints[0].y),
            new Vector3(holePoints[1].x,heightFromGround,holePoints[1].y),
            new Vector3(holePoints[2].x,heightFromGround,holePoints[2].y),
            new Vector3(holePoints[3].x,heightFromGround,holePoints[3].y),

            new Vector3(holePoints[0].x,heightFromGround+ height,holePoints[0].y),
            new Vector3(holePoints[1].x,heightFromGround+ height,holePoints[1].y),
            new Vector3(holePoints[2].x,heightFromGround+ height,holePoints[2].y),
            new Vector3(holePoints[3].x,heightFromGround+ height,holePoints[3].y),

            new Vector3(holePoints[0].x,heightFromGround,holePoints[0].y),
            new Vector3(holePoints[3].x,heightFromGround,holePoints[3].y),
            new Vector3(holePoints[3].x,heightFromGround+ height,holePoints[3].y),
            new Vector3(holePoints[0].x,heightFromGround+ height,holePoints[0].y),

            new Vector3(holePoints[1].x,heightFromGround,holePoints[1].y),
            new Vector3(holePoints[2].x,heightFromGround,holePoints[2].y),
            new Vector3(holePoints[2].x,heightFromGround+ height,holePoints[2].y),
            new Vector3(holePoints[1].x,heightFromGround+ height,holePoints[1].y)
        };

        holeFrame = CreateFrame(frmePoints, name + "holeFrame");
        holeFrame.transform.SetParent(dwOBJ.transform);
        holeFrame.layer = LyMgr.L_WallLayer;
        return holeFrame;
    }
    /// <summary>
    /// 生成洞框
    /// </summary>
    /// <param name="points">底面4点 顶面4点 前侧4点 后侧4点</param>
    private GameObject CreateFrame(Vector3[] points, string name)
    {
        GameObject ob = new GameObject(name);
        GameObject bottom = new GameObject(name + 0);
        GameObject top = new GameObject(name + 1);
        GameObject frontPanel = new GameObject(name + 2);
        GameObject bakPanel = new GameObject(name + 3);
        Vector3 cen = AnalyticGeometry3D.CalcCenter(points);
        for (int i = 0; i < points.Length; i++)
        {
            points[i] = points[i] - cen;
        }

        Mesh bottomMesh = new Mesh()
        {
            vertices = new Vector3[] { points[0], points[1], points[2], points[3] },
            triangles = new int[] { 0, 1, 2, 0, 2, 3 }
        };

        bottomMesh.RecalculateBounds();
        bottomMesh.RecalculateNormals();
        bottomMesh.RecalculateTangents();
        bottom.AddComponent<MeshFilter>().sharedMesh = bottomMesh;
        bottom.AddComponent<MeshCollider>().sharedMesh = bottomMesh;
        bottom.AddComponent<MeshRenderer>().material = DHConfig.wallMat3D;
        bottom.transform.SetParent(ob.transform);
        bottom.tag = "FLOOR";

        Mesh topMesh = new Mesh()
        {
            vertices = new Vector3[] { points[4], points[5], points[6], points[7] },
            triangles = new int[] { 2, 1, 0, 3, 2, 0 }
        };

        topMesh.RecalculateBounds();
        topMesh.RecalculateNormals();
        topMesh.RecalculateTangents();
        top.AddComponent<MeshFilter>().sharedMesh = topMesh;
        top.AddComponent<MeshCollider>().sharedMesh = topMesh;
        top.AddComponent<MeshRenderer>().material = DHConfig.wallMat3D;
        top.transform.SetParent(ob.transform);
        top.tag = "WALL";

        Mesh fpMesh = new Mesh()
        {
            vertices = new Vector3[] { points[8], points[9], points[10], points[11] },
            triangles = new int[] { 0, 1, 2, 0, 2, 3 }
        };

        fpMesh.RecalculateBounds();
        fpMesh.RecalculateNormals();
        fpMesh.RecalculateTangents();

        frontPanel.AddComponent<MeshFilter>().sharedMesh = fpMesh;
        frontPanel.AddComponent<MeshCollider>().sharedMesh = fpMesh;
        frontPanel.AddComponent<MeshRenderer>().material = DHConfig.wallMat3D;
        frontPanel.transform.SetParent(ob.transform);
        frontPanel.tag = "WALL";

        Mesh roofMesh = new Mesh()
        {
            vertices = new Vector3[] { points[12], points[13], points[14], points[15] },
            triangles = new int[] { 2, 1, 0, 3, 2, 0 }
        };

        roofMesh.RecalculateBounds();
        roofMesh.RecalculateNormals();
        roofMesh.RecalculateTangents();
        bakPanel.AddComponent<MeshFilter>().sharedMesh = roofMesh;
        bakPanel.AddComponent<MeshCollider>().sharedMesh = roofMesh;
        bakPanel.AddComponent<MeshRenderer>().material = DHConfig.wallMat3D;
        bakPanel.transform.SetParent(ob.transform);
        bakPanel.tag = "roof";

        ob.transform.Translate(cen);
        return ob;
    }
    /// <summary>
    /// Ignored over UI. Passes FixDW the XZ offset from the parent's position to the raycast hit.
    /// </summary>
    private void OnMouseDown()
    {
        if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
            return;
        RaycastHit hit;
        Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, float.PositiveInfinity);
        script.common.SystemEvt.StartCoroutineAction(DWMng.FixDW(this, new Point(this.transform.parent.position.x - hit.point.x, this.transform.parent.position.z - hit.point.z)));
    }
    private void OnMouseUp()
    {
        if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
            return;
        Selecte();
    }

    /// <summary>
    /// Clicking the selected object deselects it. Otherwise the previous selection is cleared
    /// before this one opens its menu and shows its handles.
    /// </summary>
    private void Selecte()
    {
        if (this == selected)
        {
            UnSelecte();
            return;
        }
        if (selected != null)
        {
            selected.UnSelecte();
        }
        OpenUI();
        selected = this;
        p0.gameObject.SetActive(true);
        p1.gameObject.SetActive(true);
        meshRenderer.materials[1].color = new Color32(178, 194, 234, 255);
    }
    /// <summary>
    /// 取消选定
    /// </summary>
    public void UnSelecte()
    {
        if (selected != this)
            return;
        selected = null;
        p0.gameObject.SetActive(false);
        p1.gameObject.SetActive(false);
        meshRenderer.materials[1].color = oriCol;
        CloseUI();
    }
    /// <summary>
    /// Skipped while DWMng.drag is set. The menu is placed 100/30 pixels off the mouse and calls
    /// OnRotate and OnDel.
    /// </summary>
    private void OpenUI()
    {
        if (DWMng.drag || curAttach == null)
            return;
        CommInter.OnOpenWindow(PanelName.UIMenu, new UIMenuData(new EnumList.TipsData(json), new UIMenuData.RotateFunc(OnRotate), new UIMenuData.DelFunc(OnDel), null,
            script.common.ShareFunction.TurnToUGUI(Input.mousePosition + new Vector3(100, 30))), true);
    }
    private void CloseUI()
    {
        CommInter.OnCloseWindow(PanelName.UIMenu);
    }
    /// <summary>
    /// CalcHole with a null current edge takes its detach branch, which restores the wall mesh
    /// before the parent object is destroyed.
    /// </summary>
    public void OnDel()
    {
        if (wall != null)
        {
            CalcHole(wall, null);
        }
        DWMng.dwObjs.Remove(this);
        DestroyImmediate(transform.parent.gameObject);
        CloseUI();
    }
    /// <summary>
    /// Turns the whole parent half a turn about Y.
    /// </summary>
    private void OnRotate()
    {
        gameObject.transform.parent.Rotate(0, 180, 0);
    }
    /// <summary>
    /// Runs for OnDel's destroy as well; it only removes the set entries and does not call ReMesh.
    /// </summary>
    private void OnDestroy()
    {
        CloseUI();
        if (wall != null)
            wall.dws.Remove(this);
        if (curAttach != null)
            curAttach.dws.Remove(this);
    }
}
