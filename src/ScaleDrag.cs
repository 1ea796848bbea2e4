/*
 * Implements a draggable measuring ruler made of a bar named "scale" and two end handles named "r"
 * and "l" that share a parent. All instances share static references to these three objects; the
 * first Start to run finds them. Dragging the bar moves the parent. Dragging an end moves that
 * end, with snapping, then rebuilds the bar's midpoint, length and yaw from both ends. Only the
 * bar instance draws the dimension lines. Every drag announces the bar's final position.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using System;

public class ScaleDrag : MonoBehaviour
{
    /// <summary>
    /// Snap distance in world units, tested per axis by Attach.
    /// </summary>
    static readonly float thred = 0.08f;
    public static Transform scale;
    public static Transform r;
    public static Transform l;
    Action sizeLine;
    public Material mat;
    private Vector3 attachP;

    // Start is called before the first frame update
    void Start()
    {
        if (scale == null) {
            scale = GameObject.Find("scale").transform;
            r = scale.parent.transform.Find("r");
            l = scale.parent.transform.Find("l");
        }
        // Only the bar gets a draw callback, so OnRenderObject draws the lines once rather than
        // once per handle.
        if (name == "scale" && sizeLine == null) {
            sizeLine = new Action(DrawSizeLine);
        }
    }
    void DrawSizeLine() {
        // Rotating the XZ end-to-end vector by 90 degrees gives a perpendicular offset direction.
        // For example, ends along +x, (1,0), give (0,1), so the lines sit on the +z side.
        Vector3 billboardpos = Quaternion.Euler(0, 0, 90) * new Vector2(r.position.x - l.position.x, r.position.z - l.position.z);
        mat.SetPass(0);
        GL.PushMatrix();
        GL.Begin(GL.LINES);
        // Tick lines run from 0.2 to 0.6 out from each end, and the joining line is at 0.4, all at
        // height 0.1.
        GL.Vertex3(l.position.x + billboardpos.normalized.x * 0.2f, 0.1f, l.position.z + billboardpos.normalized.y * 0.2f);
        GL.Vertex3(l.position.x + billboardpos.normalized.x * 0.6f, 0.1f, l.position.z + billboardpos.normalized.y * 0.6f);
        GL.Vertex3(r.position.x + billboardpos.normalized.x * 0.2f, 0.1f, r.position.z + billboardpos.normalized.y * 0.2f);
        GL.Vertex3(r.position.x + billboardpos.normalized.x * 0.6f, 0.1f, r.position.z + billboardpos.normalized.y * 0.6f);
        GL.Vertex3(l.position.x + billboardpos.normalized.x * 0.4f, 0.1f, l.position.z + billboardpos.normalized.y * 0.4f);
        GL.Vertex3(r.position.x + billboardpos.normalized.x * 0.4f, 0.1f, r.position.z + billboardpos.normalized.y * 0.4f);
        GL.End();
        GL.PopMatrix();
    }

    /// <summary>
    /// Runs as a coroutine and loops each frame until the left button is released.
    /// </summary>
    IEnumerator OnMouseDown() {
        if (this.name == "scale") {
            Vector3 offset = transform.parent.position - Camera.main.ScreenToWorldPoint(Input.mousePosition);
            while (Input.GetMouseButton(0)) {
                CameraCtr._DragCanvas = CameraCtr.DragCanvas.no;
                transform.parent.position = Camera.main.ScreenToWorldPoint(Input.mousePosition) + offset;
                yield return Message_Deal.IEwaitForEndOfFrame;
            }
        } else {
            if (this.name == "r") {
                // The snap target is the opposite end, fixed when the drag starts.
                attachP = l.position;
            } else {
                attachP = r.position;
            }
            // The offset keeps the grab point under the cursor, so the handle does not jump.
            Vector3 offset = transform.position - Camera.main.ScreenToWorldPoint(Input.mousePosition);
            Vector3 origPos = scale.localPosition;
            Vector3 origScale = scale.localScale;
            while (Input.GetMouseButton(0)) {
                CameraCtr._DragCanvas = CameraCtr.DragCanvas.no;
                transform.position = Attach(Camera.main.ScreenToWorldPoint(Input.mousePosition) + offset);
                origPos.x = (r.localPosition.x + l.localPosition.x) / 2;
                origPos.z = (r.localPosition.z + l.localPosition.z) / 2;
                scale.localPosition = origPos;
                origScale.x = (r.position - l.position).magnitude;
                scale.localScale = origScale;
                // Negated atan of dz/dx in degrees, so dz=1, dx=1 gives -45°. Atan keeps the yaw
                // within ±90°.
                scale.rotation = Quaternion.Euler(0, -57.29578f * Mathf.Atan((r.localPosition.z - l.localPosition.z) / (r.localPosition.x - l.localPosition.x)), 0);
                yield return Message_Deal.IEwaitForEndOfFrame;
            }
        }
        GameMessage<MessageDef.OnRulerScale>.Dispatch(new MessageDef.OnRulerScale(){ m_ison = true, m_po = scale.position });
    }

    Vector3 Attach(Vector3 p) {
        // x is tested first, so at most one axis snaps. With p.x=1.05 and attachP.x=1.0, the gap
        // of 0.05 is below 0.08, so p.x becomes 1.0.
        if (Mathf.Abs(p.x - attachP.x) < thred) {
            p.x = attachP.x;
        } else if (Mathf.Abs(p.z - attachP.z) < thred) {
            p.z = attachP.z;
        }
        return p;
    }

    void OnRenderObject() {
        if (sizeLine == null) {
            return;
        }
        sizeLine();
    }
}
