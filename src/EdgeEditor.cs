/*
 * Lets the user drag an axis-aligned edge of an edit region with the mouse, and draws a measuring
 * caliper from the edge to its nearest parallel neighbour. Start searches the region's edges for
 * that neighbour, builds the caliper quad, opens a length input through CommonUtils, and
 * subscribes DrawCaliper to UFrame's post-render event. Mouse handlers work in order: OnMouseDown
 * records offsets and picks an axis, OnMouseDrag moves the transform and fills preview endpoints,
 * and OnMouseUp writes those endpoints into the edge and recalculates the region. HighLight draws
 * the preview, and the static dragFlag and materials are shared by every editor.
 */
using Alchemy;
using AnalyticGeometry2D;
using UnityEngine;
using UnityEngine.UI;

public partial class EdgeEditor : MonoBehaviour
{
	/// <summary>
	/// The edited edge; its p1 and p2 change only in OnMouseUp, while a drag only fills movedP1 and
	/// movedP2.
	/// </summary>
	public EdEdge e;
    public EditRegion editRegion;
	/// <summary>
	/// Width of the caliper quad passed to Edge.GetQuad; static, so every editor uses the same
	/// value.
	/// </summary>
	public static float caliperWid = 0.008f;
    /// <summary>
    /// Both materials are static, so the first Start to run creates them and later editors reuse
    /// them.
    /// </summary>
    static Material highLtMat;
    static Material caliperMat;
    /// <summary>
    /// OnMouseDown only ever picks X_Only or Z_Only; Free is just the field's default value.
    /// </summary>
    enum MoveMode
    {
        Free,
        X_Only,
        Z_Only
    }
    /// <summary>
    /// Mouse world point minus transform position at press, so the object keeps its grab point
    /// instead of snapping to the cursor.
    /// </summary>
    Vector3 offset;
    /// <summary>
    /// Mouse (x, z) minus each endpoint at press; 2D y corresponds to world z.
    /// </summary>
    Vector2 offP1, offP2;
    /// <summary>
    /// Preview endpoints from the current drag; null means nothing has been dragged since the last
    /// commit.
    /// </summary>
    Point movedP1, movedP2;
    /// <summary>
    /// Caliper vertices, left null when no partner edge is found, which makes DrawCaliper draw
    /// nothing.
    /// </summary>
    public Vector3[] quad; //辅助线

    public EdgeDir edgeDir;
    MoveMode moveMode;
    /// <summary>
    /// Shared by all editors; true from the first drag event until mouse up.
    /// </summary>
    public static bool dragFlag = false;

    void Start()
    {
        if (highLtMat == null)
        {
            highLtMat = Instantiate(Resources.Load<Material>("Materials/Gizm"));
        }
        if (caliperMat == null)
        {
            caliperMat = Instantiate(Resources.Load<Material>("Materials/Gizm"));
            
        }
        // Set on every Start, and because the material is shared it recolours every editor's
        // caliper.
        caliperMat.color = new Color32(0, 0, 0, 120);


        edgeDir = e.dir;
        // Only axis-aligned, unfrozen edges whose flag is still set look for a partner.
        if (e.dir != EdgeDir.Tilted && !e.freezed && e.flag)
        {
            //检查找最近的边
            var all = editRegion.allEdges;
            // 100000 is a sentinel; the later test against 99999 treats any distance that large as
            // no match.
            float minDist = 100000;
            Edge target = null;
            Vector2 closet;
            Vector2 closet_compare = Vector2.negativeInfinity;
            switch (e.dir)
            {
                case EdgeDir.Up:
                    foreach (var edge in all)
                    {
                        if (((EdEdge)edge.Value).dir != EdgeDir.Up && ((EdEdge)edge.Value).dir != EdgeDir.Down)
                            continue;
                        // For an Up edge at y = 1, Up/Down edges at y = 1.4 and y = 1.2 both
                        // qualify, and the one at 1.2 wins with minDist 0.2, unless Check rejects
                        // it.
                        if (edge.Value.p1.y > e.p1.y && edge.Value.p1.y - e.p1.y < minDist)
                        {
                            if (!Check((EdEdge)edge.Value, e, out closet))
                                continue;
                            minDist = edge.Value.p1.y - e.p1.y;
                            target = edge.Value;
                            closet_compare = closet;
                        }
                    }
                    // True only if some candidate passed both the distance and Check tests, so
                    // target is not null here.
                    if (minDist < 99999)
                    {
                        // Quad starting at the closet point and running minDist along the search
                        // direction, caliperWid wide.
                        var ll = Edge.GetQuad(closet_compare, Vector2.up, minDist, caliperWid, 0)[0];
                        quad = ll;
                        // Clearing flag on both edges means an editor for the target that starts
                        // later fails the flag test and does not measure the same pair again.
                        e.flag = false;
                        ((EdEdge)target).flag = false;
                        // The input sits at the caliper midpoint, and the length is truncated
                        // after scaling, so 0.2345 becomes 234.
                        CreateInputUI(((EdEdge)target), this.e, closet_compare + Vector2.up * minDist / 2, (int)(minDist * 1000));
                    }
                    break;
                case EdgeDir.Down:
                    foreach (var edge in all)
                    {
                        if (((EdEdge)edge.Value).dir != EdgeDir.Up && ((EdEdge)edge.Value).dir != EdgeDir.Down)
                            continue;
                        if (edge.Value.p1.y < e.p1.y && e.p1.y - edge.Value.p1.y < minDist)
                        {
                            if (!Check((EdEdge)edge.Value, e, out closet))
                                continue;
                            minDist = e.p1.y - edge.Value.p1.y;
                            target = edge.Value;
                            closet_compare = closet;
                        }
                    }
                    if (e.dir == EdgeDir.Up || e.dir == EdgeDir.Down)
                    {
                        if (minDist < 99999)
                        {
                            var ll = Edge.GetQuad(closet_compare, Vector2.down, minDist, caliperWid, 0)[0];
                            quad = ll;
                            e.flag = false;
                            ((EdEdge)target).flag = false;
                            CreateInputUI(target, this.e, closet_compare + Vector2.down * minDist / 2, (int)(minDist * 1000));
                        }
                    }
                    break;
                case EdgeDir.Left:
                    foreach (var edge in all)
                    {
                        if (((EdEdge)edge.Value).dir != EdgeDir.Left && ((EdEdge)edge.Value).dir != EdgeDir.Right)
                            continue;
                        // Left edges look for partners with smaller x, and Right edges for
                        // partners with larger x; only Left/Right edges count.
                        if (edge.Value.p1.x < e.p1.x && e.p1.x - edge.Value.p1.x < minDist)
                        {
                            if (!Check((EdEdge)edge.Value, e, out closet))
                                continue;
                            minDist = e.p1.x - edge.Value.p1.x;
                            target = edge.Value;
                            closet_compare = closet;
                        }
                    }
                    if (minDist < 99999)
                    {
                        var ll = Edge.GetQuad(closet_compare, Vector2.left, minDist, caliperWid, 0)[0];
                        quad = ll;
                        e.flag = false;
                        ((EdEdge)target).flag = false;
                        CreateInputUI(target, this.e, closet_compare + Vector2.left * minDist / 2, (int)(minDist * 1000));
                    }
                    break;
                case EdgeDir.Right:
                    foreach (var edge in all)
                    {
                        if (((EdEdge)edge.Value).dir != EdgeDir.Left && ((EdEdge)edge.Value).dir != EdgeDir.Right)
                            continue;
                        if (edge.Value.p1.x > e.p1.x && edge.Value.p1.x - e.p1.x < minDist)
                        {
                            if (!Check((EdEdge)edge.Value, e, out closet))
                                continue;
                            minDist = edge.Value.p1.x - e.p1.x;
                            target = edge.Value;
                            closet_compare = closet;
                        }
                    }
                    if (minDist < 99999)
                    {
                        var ll = Edge.GetQuad(closet_compare, Vector2.right, minDist, caliperWid, 0)[0];
                        quad = ll;
                        e.flag = false;
                        ((EdEdge)target).flag = false;
                        CreateInputUI(target, this.e, closet_compare + Vector2.right * minDist / 2, (int)(minDist * 1000));
                    }
                    break;
                default:
                    break;
            }
        }
        // Subscribed even when no caliper was built; DrawCaliper then returns at once.
        UFrame.OnPostREvt += DrawCaliper;
    }

    void CreateInputUI(Edge e1, Edge e2, Vector2 objPos, int length)
    {
        // The 2D point is placed on the world XZ plane at height 0, with its y as world z.
        var screenPos = Camera.main.WorldToScreenPoint(new Vector3(objPos.x, 0, objPos.y));
        // Makes the position relative to the screen centre; on a 1920 by 1080 screen the centre
        // pixel becomes (0, 0).
        screenPos -= new Vector3(Screen.width / 2, Screen.height / 2, 0);

        // Stored on the edge so the label position and its transform stay with the edge data.
        this.e.uiPos = objPos;
        var rtrans = CommonUtils.OnInputShow((EdEdge)e1, (EdEdge)e2, screenPos, length);
        this.e.uiTrans = rtrans;
    }


	void OnMouseEnter()
	{
        if (EditRegion.drawType != NDrawType.None)
            return;
        // Shares one highlight colour across editors because the material is static.
        highLtMat.color = new Color32(88, 163, 243,255);
        UFrame.OnLineHighLightEvt += HighLight;
	}
	void OnMouseExit()
	{
        // Leaving the collider mid-drag keeps the highlight, since the cursor can outrun the edge.
        if (!dragFlag)
        {
            UFrame.OnLineHighLightEvt -= HighLight;
        }
	}
	void OnMouseDown()
	{
        if (EditRegion.drawType != NDrawType.None)
            return;
        if (e.freezed)
			return;
		// The mouse world point is taken again for each use below; all these reads refer to the
		// same frame.
		offset = Camera.main.ScreenToWorldPoint(Input.mousePosition) - this.transform.position;
		offP1 = new Vector2(Camera.main.ScreenToWorldPoint(Input.mousePosition).x, Camera.main.ScreenToWorldPoint(Input.mousePosition).z) - new Vector2(e.p1.x,e.p1.y);
		offP2 = new Vector2(Camera.main.ScreenToWorldPoint(Input.mousePosition).x, Camera.main.ScreenToWorldPoint(Input.mousePosition).z) - new Vector2(e.p2.x, e.p2.y);
        // Mouse terms cancel, so this is p1 minus p2: for p1 (0,0) and p2 (0,2) it is (0,-2),
        // within 45 degrees of down, so a vertical edge slides only in x.
        if (Vector2.Angle(offP2 - offP1, Vector2.up) < 45 || Vector2.Angle(offP2 - offP1, Vector2.down) < 45)
        {
            moveMode = MoveMode.X_Only;
        }
        else
        {
            moveMode = MoveMode.Z_Only;
        }
	}
	void OnMouseUp()
    {
        // Reset before the draw-mode check so a drag never leaves the flag stuck.
        dragFlag = false;
        if (EditRegion.drawType != NDrawType.None)
            return;
        // Assigning null drops every highlight handler, not only this editor's.
        Alchemy.UFrame.OnLineHighLightEvt = null;
		if (e.freezed)
			return;
		// A press with no drag leaves these null and changes nothing.
		if (movedP1 == null || movedP2 == null)
			return;
		e.p1.x = movedP1.x;
		e.p1.y = movedP1.y;
		e.p2.x = movedP2.x;
		e.p2.y = movedP2.y;
		// Run after all four coordinates are written so the region is rebuilt from the final
		// positions.
		editRegion.ReCalcRegion();
        movedP1 = null;
        movedP2 = null;
    }
	void OnMouseDrag() {
        dragFlag = true;
        if (EditRegion.drawType != NDrawType.None)
            return;
		// Stops the camera from panning the canvas while an edge is dragged.
		CameraCtr._DragCanvas = CameraCtr.DragCanvas.no;
		if (e.freezed)
			return;
        switch (moveMode)
        {
            case MoveMode.X_Only:
                // If p1.x is 1 and the press was at x 1.3, offP1.x is 0.3, so moving the mouse to
                // x 2.3 gives movedP1.x 2.0.
                this.transform.position = new Vector3(Camera.main.ScreenToWorldPoint(Input.mousePosition).x - offset.x, this.transform.position.y, this.transform.position.z);
                movedP1 = new Point(Camera.main.ScreenToWorldPoint(Input.mousePosition).x - offP1.x, e.p1.y);
                movedP2 = new Point(Camera.main.ScreenToWorldPoint(Input.mousePosition).x - offP2.x, e.p2.y);
                break;
            case MoveMode.Z_Only:
                this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, Camera.main.ScreenToWorldPoint(Input.mousePosition).z - offset.z);
                // World z maps to the 2D y coordinate, while x stays fixed.
                movedP1 = new Point(e.p1.x, Camera.main.ScreenToWorldPoint(Input.mousePosition).z - offP1.y);
                movedP2 = new Point(e.p2.x, Camera.main.ScreenToWorldPoint(Input.mousePosition).z - offP2.y);
                break;
            case MoveMode.Free:
                this.transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition) - offset;
                movedP1 = new Point(Camera.main.ScreenToWorldPoint(Input.mousePosition).x - offP1.x, Camera.main.ScreenToWorldPoint(Input.mousePosition).z - offP1.y);
                movedP2 = new Point(Camera.main.ScreenToWorldPoint(Input.mousePosition).x - offP2.x, Camera.main.ScreenToWorldPoint(Input.mousePosition).z - offP2.y);
                break;
        }
    }
    void DrawCaliper()
    {
        if (quad == null)
            return;
        // Draws the caliper quad through immediate-mode GL after rendering.
        caliperMat.SetPass(0);
        GL.PushMatrix();
        GL.Begin(GL.QUADS);  
        for (int i = 0; i < quad.Length; i++)
        {
            GL.Vertex3(quad[i].x, quad[i].y, quad[i].z);
        }
        GL.End();
        GL.PopMatrix();
    }
    void HighLight()
    {
        Vector3[] ll;
        if (movedP1 != null && movedP2 != null)
        {
            // While a drag is pending, the highlight follows the preview endpoints rather than the
            // stored edge.
            ll = Edge.GetQuad(new Vector2(movedP1.x, movedP1.y), new Vector2(movedP2.x, movedP2.y), 0.05f, 0f)[0];
        }
        else
        {
            ll = Edge.GetQuad(e.p1, e.p2, 0.05f, 0f)[0];
        }
        highLtMat.SetPass(0);
        GL.PushMatrix();
        GL.Begin(GL.QUADS);
        for (int i = 0; i < ll.Length; i++)
        {
            GL.Vertex3(ll[i].x, ll[i].y, ll[i].z);
        }
        GL.End();
        GL.PopMatrix();

    } 

    void OnDestroy()
    {
        // Removes both handlers so the static UFrame events do not call a destroyed component.
        UFrame.OnPostREvt -= DrawCaliper;
        UFrame.OnLineHighLightEvt -= HighLight;
    }
}
