/*
 * Keeps a shared table of GameObjects that should show a box outline. Each time UFrame.OnPostREvt
 * fires, it draws the 12 edges of each registered object's BoxCollider with GL lines in that
 * object's color. The static methods edit the table from anywhere, but the drawing runs in a
 * constructed instance's handler, so at least one instance must exist for outlines to appear.
 * lastObj remembers the latest DrawLine target so its OpenGLOutLine component can be switched on
 * and later off.
 */
using Alchemy;
using System.Collections.Generic;
using UnityEngine;

public class BoundsLine
{
    public class DrawData
    {
        public GameObject prepareObj;
        public Color usedColor;
    }
    /// <summary>
    /// Keyed by the highlighted object itself, so calling DrawLine again for the same object only
    /// changes its color.
    /// </summary>
    public static Dictionary<GameObject, DrawData> dicPrepare = new Dictionary<GameObject, DrawData>();
    // 上一个高亮体
    private static GameObject lastObj;
    /// <summary>
    /// A copy of the loaded material, so setting its color on every pass does not change the shared
    /// asset.
    /// </summary>
    private Material lineMat = GameObject.Instantiate(Resources.Load<Material>("UIComp/Bounds"));
    /// <summary>
    /// Collects destroyed entries during a pass so they can be removed after the loop, since
    /// removing from the dictionary while enumerating its Values would throw.
    /// </summary>
    private List<GameObject> removedList = new List<GameObject>();
    public BoundsLine()
    {
        UFrame.OnPostREvt += OnPostREvtHdl;
    }
    // Unity绘制物体线
    private void OnPostREvtHdl()
    {
        foreach (var prepareObj in dicPrepare.Values)
        {
            // Unity's bool test is false for a destroyed GameObject, so such entries are skipped
            // and queued for removal.
            if (!prepareObj.prepareObj)// 物体不存在
            {
                removedList.Add(prepareObj.prepareObj);
                continue;
            }
            // Set before SetPass below, which applies the material's current properties to the
            // following GL calls.
            lineMat.color = prepareObj.usedColor;
            BoxCollider bc = prepareObj.prepareObj.GetComponent<BoxCollider>();
            // Half extents in collider-local units: a size of (2, 4, 6) at center zero gives
            // corners at x ±1, y ±2, z ±3.
            Vector3 bs = bc.size / 2;
            Vector3 bcc = bc.center;
            // 碰撞盒8个角坐标
            Vector3 aLeftDown = prepareObj.prepareObj.transform.TransformPoint(new Vector3(bcc.x - bs.x, bcc.y - bs.y, bcc.z - bs.z));
            // TransformPoint carries each local corner into world space, so the outline follows
            // the object's rotation and scale; a-corners lie on the minimum-z face, b-corners on
            // the maximum-z face.
            Vector3 aRightDown = prepareObj.prepareObj.transform.TransformPoint(new Vector3(bcc.x + bs.x, bcc.y - bs.y, bcc.z - bs.z));
            Vector3 bRightDown = prepareObj.prepareObj.transform.TransformPoint(new Vector3(bcc.x + bs.x, bcc.y - bs.y, bcc.z + bs.z));
            Vector3 bLeftDown = prepareObj.prepareObj.transform.TransformPoint(new Vector3(bcc.x - bs.x, bcc.y - bs.y, bcc.z + bs.z));

            Vector3 aLeftUp = prepareObj.prepareObj.transform.TransformPoint(new Vector3(bcc.x - bs.x, bcc.y + bs.y, bcc.z - bs.z));
            Vector3 aRightUp = prepareObj.prepareObj.transform.TransformPoint(new Vector3(bcc.x + bs.x, bcc.y + bs.y, bcc.z - bs.z));
            Vector3 bRightUp = prepareObj.prepareObj.transform.TransformPoint(new Vector3(bcc.x + bs.x, bcc.y + bs.y, bcc.z + bs.z));
            Vector3 bLeftUp = prepareObj.prepareObj.transform.TransformPoint(new Vector3(bcc.x - bs.x, bcc.y + bs.y, bcc.z + bs.z));
            // 绘制线框
            GL.PushMatrix();
            lineMat.SetPass(0);
            // The fifth vertex repeats the first to close the loop; two such loops draw the bottom
            // and top rectangles, then four LINES pairs add the vertical edges.
            GL.Begin(GL.LINE_STRIP);
            GL.Vertex(aLeftDown);
            GL.Vertex(aRightDown);
            GL.Vertex(bRightDown);
            GL.Vertex(bLeftDown);
            GL.Vertex(aLeftDown);
            GL.End();
            GL.Begin(GL.LINE_STRIP);
            GL.Vertex(aLeftUp);
            GL.Vertex(aRightUp);
            GL.Vertex(bRightUp);
            GL.Vertex(bLeftUp);
            GL.Vertex(aLeftUp);
            GL.End();
            GL.Begin(GL.LINES);
            GL.Vertex(aLeftDown);
            GL.Vertex(aLeftUp);
            GL.End();
            GL.Begin(GL.LINES);
            GL.Vertex(aRightDown);
            GL.Vertex(aRightUp);
            GL.End();
            GL.Begin(GL.LINES);
            GL.Vertex(bRightDown);
            GL.Vertex(bRightUp);
            GL.End();
            GL.Begin(GL.LINES);
            GL.Vertex(bLeftDown);
            GL.Vertex(bLeftUp);
            GL.End();
            GL.PopMatrix();
        }

        foreach(var obj in removedList)
        {
            CancelDraw(obj);
        }
    }
    /// <summary>
    /// 绘制高亮包围体
    /// </summary>
    /// <param name="obj"></param>
    public static void DrawLine(GameObject obj, Color color)
    {
        if (dicPrepare.ContainsKey(obj))
        {
            dicPrepare[obj].usedColor = color;
        }
        else
        {
            dicPrepare.Add(obj, new DrawData { prepareObj = obj, usedColor = color });
        }
        // Remembered so CancelLastDraw and CancelAllDraw can act on the most recent target.
        lastObj = obj;
        //根据上一个要绘制的顶柜自动绘制出对应的概况线
        if (lastObj != null && lastObj.GetComponent<OpenGLOutLine>())
        {
            lastObj.GetComponent<OpenGLOutLine>().enabled = true;
        }
    }
    /// <summary>
    /// 取消绘制
    /// </summary>
    /// <param name="obj"></param>
    public static void CancelDraw(GameObject obj)
    {
        dicPrepare.Remove(obj);
    }
    /// <summary>
    /// 取消上一次的绘制
    /// </summary>
    public static void CancelLastDraw()
    {
        if (lastObj)
        {
            // Removes the outline only; lastObj keeps its reference and its OpenGLOutLine stays as
            // it was.
            dicPrepare.Remove(lastObj);
        }
    }
    /// <summary>
    /// 取消所有绘制
    /// </summary>
    public static void CancelAllDraw()
    {
        dicPrepare.Clear();
        if (lastObj != null && lastObj.GetComponent<OpenGLOutLine>() != null)
        {
            lastObj.GetComponent<OpenGLOutLine>().enabled = false;
        }
        ClosetTools.ClearTopLineCabinet();
    }
    /// <summary>
    /// 获取当前选中的box对象
    /// </summary>
    /// <returns></returns>
    public static List<GameObject> GetSelectedBox()
    {
        List<GameObject> list = new List<GameObject>();
        // Copies the keys into a new list, so callers can change it without affecting which
        // objects are drawn.
        foreach (var gp in dicPrepare)
        {
            list.Add(gp.Key);
        }
        return list;
    }
    /// <summary>
    /// 获取当前选中的cabinet
    /// </summary>
    /// <returns></returns>
    public static List<GameObject> GetSelectedCabinet()
    {
        List<GameObject> list = new List<GameObject>();
        // Collects the Value of each entry returned by ClosetTools.GetTopLineCabinet.
        foreach (var item in ClosetTools.GetTopLineCabinet())
        {
            list.Add(item.Value);
        }
        return list;
    }
}
