/*
 * Makes a wall mesh clickable in the 2D plan. A click toggles one static selection shared by every
 * instance, tints the wall and opens the wall panels with its length, height and thickness in
 * thousandths. Panel edits come back through OnWallAttr, which rescales the selected wall, moves
 * its end point and rebuilds the linked wall meshes and the house. OpenUI must run before
 * OnWallAttr, because the handler reads selectedEdge. CloseUI removes the subscriptions again.
 */
using AnalyticGeometry2D;
using script.common;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class EdgeUnit : MonoBehaviour
{
    public DHEdge e;

    public RegionAlgorism.Region region;

    /// <summary>
    /// Shared by every EdgeUnit, so at most one wall is selected; null means none. Selecte, OpenUI
    /// and OnWallAttr all read it.
    /// </summary>
    public static DHEdge selectedEdge = null;

    private Material mat;
    private bool foucus;

    static Action qd;
    static Action qe;

    void OnMouseEnter()
    {
        if (DrawHouseUnit.drawType != NDrawType.None || EventSystem.current.IsPointerOverGameObject())
        {
            return;
        }
    }

    void OnMouseExit()
    {
        if (DrawHouseUnit.drawType != NDrawType.None || EventSystem.current.IsPointerOverGameObject())
        {
            return;
        }
    }

    void OnMouseUp()
    {
        if (EventSystem.current.IsPointerOverGameObject())
        {
            return;
        }
        // While a drawing tool is active, a click clears the selection instead of selecting.
        if (DrawHouseUnit.drawType != NDrawType.None)
        {

            selectedEdge = null;

            return;
        }
        Selecte();
    }

    void OnMouseDrag()
    { 
        if (DrawHouseUnit.drawType != NDrawType.None && EventSystem.current.IsPointerOverGameObject())
        {
            return;
        }
        // While the wall is dragged, the camera's canvas drag state is set to no.
        CameraCtr._DragCanvas = CameraCtr.DragCanvas.no;
    }

    /// <summary>
    /// 铺门窗调用
    /// </summary>
    public void ReBuildMesh()
    {
        // Only the first quad of the outline at the edge width is used, and only its x and z
        // become the 2D footprint that is extruded to wall height.
        var quad = Edge.GetQuad(e.p1, e.p2, e.width)[0];
        Vector2[] pos = new Vector2[quad.Length];
        for (int i = 0; i < quad.Length; i++)
        {
            pos[i] = new Vector2(quad[i].x, quad[i].z);
        }

        // Recentres the object on the midpoint of p1 and p2 and keeps its height.
        gameObject.transform.position = new Vector3((e.p1.x + e.p2.x) / 2, gameObject.transform.position.y, (e.p1.y + e.p2.y) / 2);

        gameObject.GetComponent<MeshFilter>().mesh = MeshGenerator.Ms_Extrude(pos, DHConfig.wallHeight, "t_mesh");
        // The collider takes the rebuilt mesh, so clicks hit the new shape.
        gameObject.GetComponent<MeshCollider>().sharedMesh = gameObject.GetComponent<MeshFilter>().sharedMesh;  //更新碰撞盒
    }

    /// <summary>
    /// 墙体被选中
    /// </summary>
    void Selecte()
    {
        // There are three cases. With nothing selected, this wall is selected. Clicking the
        // selected wall again clears the selection and restores the base colour, and the panels
        // stay open. Clicking a different wall restores the old wall's colour through its
        // instanceObj and selects this one.
        var mat = GetComponent<MeshRenderer>().material;
        if (selectedEdge == null)
        {
            selectedEdge = this.e;
            OpenUI();
            mat.color = new Color32(150, 165, 200, 220);
        }
        else if (selectedEdge.Equals(this.e))
        {
            selectedEdge = null;
            mat.color = DHConfig.wallMat2D.color;
        }
        else
        {
            selectedEdge.instanceObj.GetComponent<MeshRenderer>().material.color = DHConfig.wallMat2D.color;
            mat.color = new Color32(150, 165, 200, 220);
            selectedEdge = this.e;
            OpenUI();
        }
    }

    public static void DeleteEdge(DHEdge e)
    {
        // A null edge is ignored. Removal happens only while the 2D draft object is active.
        if (e == null)
        {
            return;
        }
        if (DrawHouseUnit.draft2D.gameObject.activeSelf == true)
        {
            e.drawHouseUnit.DelWall(e);
            selectedEdge = null;
            CloseUI();
        }
    }
    private static void OpenUI()
    {
        CommInter.OnOpenWindow(PanelName.UIEditorWall, null);
        // For a wall from (0,0) to (3,4) with width 0.24, the length is round(5·1000)=5000 and the
        // thickness is 240. The height is halfHeight·2000.
        CommInter.OnOpenWindow(PanelName.UIWall, new UIWallData(Mathf.RoundToInt(Point.Distance(selectedEdge.p1, selectedEdge.p2) * 1000),
            Mathf.RoundToInt(selectedEdge.halfHeight * 2000), Mathf.RoundToInt(selectedEdge.width * 1000), EnumList.IsWall.commWall));
        // Removing the handler before adding it keeps one OnWallAttr subscription across repeated
        // OpenUI calls.
        GameMessage<MessageDef.OnwallAttr>.msgHandler -= OnWallAttr;
        GameMessage<MessageDef.OnwallAttr>.msgHandler += OnWallAttr;
        SystemEvt.mNull += CloseUI;
    }

    private static void CloseUI()
    {
        CommInter.OnCloseWindow(PanelName.UIEditorWall);
        CommInter.OnCloseWindow(PanelName.UIWall);
        GameMessage<MessageDef.OnwallAttr>.msgHandler -= OnWallAttr;
        SystemEvt.mNull -= CloseUI;
    }

    /// <summary>
    /// The wall panel's values (mm): the selected wall takes its thickness and height, its end p2 moves
    /// along it to the length, and the walls and rooms rebuild as after a corner drag.
    /// </summary>
    private static void OnWallAttr(MessageDef.OnwallAttr arg)
    {
        DHEdge e = selectedEdge;
        e.width = arg.arg_depht / 1000f;
        e.halfHeight = arg.arg_hegiht / 2000f;
        // k is the ratio of the new length to the old one. With p1 (0,0), p2 (3,0) and a length of
        // 4500, k=1.5, so p2 becomes (4.5,0) and p1 stays fixed.
        float k = arg.arg_legth / 1000f / Point.Distance(e.p1, e.p2);
        e.p2.x = e.p1.x + (e.p2.x - e.p1.x) * k;
        e.p2.y = e.p1.y + (e.p2.y - e.p1.y) * k;
        DHPoint p = e.p2 as DHPoint;
        // p2 is cast to DHPoint so that its marker object can follow the new position.
        p.pInfo.transform.position = new Vector3(p.x, p.pInfo.transform.position.y, p.y);
        foreach (DHEdge linked in p.linkedEdges)
        {
            linked.instanceObj.GetComponent<EdgeUnit>().ReBuildMesh();
        }
        // The hash table, regions and house are recalculated in the same order a point drag uses.
        e.drawHouseUnit.RefreshHashTable();
        e.drawHouseUnit.ReCalcRegion();
        e.drawHouseUnit.CalcHouse();
    }

    void Focus(bool b)
    {
        // The material is fetched once and cached. Focus uses the same highlight colour as
        // selection.
        if (mat == null)
        {
            mat = GetComponent<MeshRenderer>().material;
        }
        foucus = b;
        if (foucus)
        {
            mat.color = new Color32(150, 165, 200, 220);
        }
        else
        {
            mat.color = DHConfig.wallMat2D.color;
        }
    }
}
