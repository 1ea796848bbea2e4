/*
 * Handles one plan point's marker in the 2D view when no drawing tool is active. Pressing hides
 * the linked wall objects and installs a GL callback that draws their quads instead. Dragging
 * moves the point, snapping it through DHUnit.Attach. On release, the meshes are rebuilt. If
 * allPoints holds a matching point, its edges are merged onto this one and it is deleted, and then
 * the hash table, regions and house are recalculated. The colours show hover and whether only one
 * edge meets the point.
 */
using Alchemy;
using LitJson;
using System;
using UnityEngine;

public class PointUnit : MonoBehaviour
{
    public DHPoint p;

    public DrawHouseUnit DHUnit;

    /// <summary>
    /// A copy of the position at press time. It is passed to Attach and compared against the
    /// current position to detect movement.
    /// </summary>
    private DHPoint op;

    private Vector3 offset = new Vector3();

    /// <summary>
    /// Slots 0 to 2 are tinted, and each slot only when its material is non-null.
    /// </summary>
    private Material[] mats;

    private bool moved;

    private void Awake()
    {
        mats = GetComponent<MeshRenderer>().materials;
    }

    void OnMouseEnter()
    {
        if (EnumList.mType != EnumList.ViewType.TwoD)
        {
            return;
        }
        if (mats[0])
        {
            mats[0].color = new Color32(255, 255, 255, 255);
        }
        if (mats[1])
        {
            mats[1].color = new Color32(150, 165, 200, 255);
        }
        if (mats[2])
        {
            mats[2].color = new Color32(150, 165, 200, 255);
        }
    }


    private void OnMouseExit()
    {
        CheckColor();
    }

    void OnMouseDown()
    {
        if (EnumList.mType != EnumList.ViewType.TwoD
            || DrawHouseUnit.drawType != NDrawType.None
            )
        {
            return;
        }
        op = new DHPoint(p.x, p.y);
        moved = false;

        // Keeps the grab offset between the cursor and the marker throughout the drag.
        offset = Camera.main.ScreenToWorldPoint(Input.mousePosition) - transform.position;
        for (int i = 0; i < p.linkedEdges.Count; i++)
        {
            var obj = (p.linkedEdges[i] as DHEdge).instanceObj;
            if (obj == null)
            {
                continue;
            }
            obj.SetActive(false);
        }

        // Set on press and cleared on release, so the wall outlines are drawn only while a drag is
        // in progress.
        UFrame.EdgeQuadsEvt = DrawGLline;
        UFrame.AttachHltEvt = DHUnit.DrawHight;
    }

    private void OnMouseUp()
    {
        if (EnumList.mType != EnumList.ViewType.TwoD
            || DrawHouseUnit.drawType != NDrawType.None
            )
        {
            return;
        }
        if (moved)
        {
            for (int i = 0; i < p.linkedEdges.Count; i++)
            {
                var edgeObj = (p.linkedEdges[i] as DHEdge).instanceObj;
                if (edgeObj == null)
                {
                    continue;
                }
                edgeObj.GetComponent<EdgeUnit>().ReBuildMesh();
                edgeObj.SetActive(true);
            }
            // When allPoints holds an entry matching the moved p, that entry's edges are
            // re-pointed to p at whichever end equals it and appended to p.linkedEdges. The old
            // point is then removed through DelPoint.
            if (DHUnit.allPoints.ContainsKey(p))
            {
                for (int i = 0; i < (DHUnit.allPoints[p] as DHPoint).linkedEdges.Count; i++)
                {
                    if ((DHUnit.allPoints[p] as DHPoint).linkedEdges[i].p1.Equals(p))
                    {
                        (DHUnit.allPoints[p] as DHPoint).linkedEdges[i].p1 = p;
                    }
                    else
                    {
                        (DHUnit.allPoints[p] as DHPoint).linkedEdges[i].p2 = p;
                    }
                    p.linkedEdges.Add((DHUnit.allPoints[p] as DHPoint).linkedEdges[i]);
                }
                DHUnit.DelPoint(p);
                DHUnit.RefreshHashTable();
                DHUnit.ReCalcRegion();
                DHUnit.CalcHouse();
            }
            else
            {
                DHUnit.RefreshHashTable();
                DHUnit.ReCalcRegion();
                DHUnit.CalcHouse();
            }
        }
        else
        {
            for (int i = 0; i < p.linkedEdges.Count; i++)
            {
                var edgeObj = (p.linkedEdges[i] as DHEdge).instanceObj;
                if (edgeObj == null)
                {
                    continue;
                }
                edgeObj.SetActive(true);
            }
        }

        UFrame.EdgeQuadsEvt = null;
        UFrame.AttachHltEvt = null;
    }

    void OnMouseDrag()
    {
        if (EnumList.mType != EnumList.ViewType.TwoD
            || DrawHouseUnit.drawType != NDrawType.None
            )
        {
            return;
        }
        CameraCtr._DragCanvas = CameraCtr.DragCanvas.no;
        Vector3 currentWorldPos = Camera.main.ScreenToWorldPoint(Input.mousePosition) - offset;
        // The drag flags on the point and its edges are set only for the duration of the Attach
        // call.
        p.isDrag = true;
        for (int i = 0; i < p.linkedEdges.Count; i++)
        {
            (p.linkedEdges[i] as DHEdge).isDrag = true;
        }
        DHUnit.attachPoint = DHUnit.Attach(new DHPoint(currentWorldPos.x, currentWorldPos.z), DrawHouseUnit.axiskValue, DrawHouseUnit.pointValue, null, op); 
        p.isDrag = false;
        for (int i = 0; i < p.linkedEdges.Count; i++)
        {
            (p.linkedEdges[i] as DHEdge).isDrag = false;
        }
        // A snap result supplies the position; with no result, the raw cursor x and z are used.
        if (DHUnit.attachPoint != null)
        {
            p.x = DHUnit.attachPoint.p.x;
            p.y = DHUnit.attachPoint.p.y;
            transform.position = new Vector3(p.x, currentWorldPos.y, p.y);
        }
        else
        {
            p.x = currentWorldPos.x;
            p.y = currentWorldPos.z;
            transform.position = new Vector3(p.x, currentWorldPos.y, p.y);
        }

        // Dragging back to the start counts as not moved, so the release then only shows the walls
        // again.
        if (op.Equals(p))
        {
            this.moved = false;
        }
        else
        {
            this.moved = true;
        }
    }

    void DrawGLline()
    {
        // Quads for all linked edges are drawn at the configured wall width with pass 0 of the
        // drag-line material.
        var quad = AnalyticGeometry2D.Edge.GetQuads(p.linkedEdges, DHConfig.wallWidth);
        DHConfig.matDragLine.SetPass(0);
        GL.PushMatrix();
        GL.Begin(GL.QUADS);
        for (int i = 0; i < quad.Count; i++)
        {
            for (int j = 0; j < quad[i].Length; j++)
            {
                GL.Vertex(quad[i][j]);
            }
        }

        GL.End();
        GL.PopMatrix();
    }

    public void CheckColor()
    {
        // A point with only one edge gets the warning colour in any view. Other points are reset
        // only in the 2D view, where slot 0 becomes transparent.
        if (p.linkedEdges.Count == 1)
        {
            if (mats[0])
            {
                mats[0].color = new Color32(95, 95, 95, 220);
            }
            if (mats[1])
            {
                mats[1].color = DHConfig.pointWarrning;
            }
            if (mats[2])
            {
                mats[2].color = new Color32(95, 95, 95, 220);
            }
        }
        else
        {
            if (EnumList.mType != EnumList.ViewType.TwoD)
            {
                return;
            }
            if (mats[0])
            {
                mats[0].color = new Color32(255, 255, 255, 0);
            }
            if (mats[1])
            {
                mats[1].color = DHConfig.pointMat.color;
            }
            if (mats[2])
            {
                mats[2].color = DHConfig.pointMat.color;
            }
        }
    }
}
