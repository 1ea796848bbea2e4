/*
 * Draws red guide lines from corners of a cabinet's box collider to whatever the ray checks hit,
 * and shows each gap, multiplied by 1000, in an input field placed over the line's midpoint.
 * AddLine stores one target and its directions in a static LineData, destroying any earlier one.
 * The handler that the constructor subscribes to UFrame.OnPostREvt redraws that set each time the
 * event fires and stores the measured distances in distData. Constructing an instance is also what
 * loads lineMat, so it must happen before any drawing. RefreshDrawLineDataImd measures one axis of
 * the selected object without labels.
 */
using Alchemy;
using UnityEngine;
using UnityEngine.EventSystems;
using Global;
using static Define;
using static Global.GEnum;
using System.Collections.Generic;
using UnityEngine.UI;

public class SpaceGuideLine
{
    #region 变量
    /// <summary>
    /// Owns the six labels for one guide set: indices 0–1 belong to X, 2–3 to Y and 4–5 to Z,
    /// matching how OnPostRHdl passes them.
    /// </summary>
    class LineData
    {
        public GameObject start;
        public LineDir[] dir;
        public InputField[] ipTexts;
        public LineData()
        {
            ipTexts = new InputField[6];
            Transform Canvas = CommonUtils.SetCanvas().Find("SizeText");
            // Labels live under a "SizeText" child of the canvas. It is created on first need, and
            // as the first sibling it is drawn before, and so beneath, the canvas's other
            // children.
            if (!Canvas)
            {
                GameObject canvas = new GameObject();
                canvas.name = "SizeText";
                Canvas = canvas.transform;
                Canvas.SetParent(CommonUtils.SetCanvas());
                Canvas.localScale = Vector3.one;
                Canvas.localPosition = Vector3.zero;
                Canvas.SetAsFirstSibling();
            }
            for (int i = 0; i < ipTexts.Length; i++)
            {
                // Each new LineData instantiates six fresh fields from the same resource; they
                // stay disabled until DrawLineAndText enables one.
                ipTexts[i] = GameObject.Instantiate(Resources.Load<InputField>("UIComp/InputField"));
                ipTexts[i].transform.SetParent(Canvas.transform);
                ipTexts[i].enabled = false;
                ipTexts[i].transform.localScale = Vector3.one;
            }
        }
        public void SetTextsShow(bool show)
        {
            foreach (var item in ipTexts)
            {
                item.enabled = show;
            }
        }
        /// <summary>
        /// Destroys only the label objects; the "SizeText" parent is kept for the next LineData.
        /// </summary>
        public void Destory()
        {
            foreach (var item in ipTexts)
            {
                GameObject.Destroy(item.gameObject);
            }
        }
    }
    /// <summary>
    /// Holds the latest distances per axis, each list with at most two values as returned by the
    /// DrawLineDir methods. Each list is replaced, not appended to, on every redraw.
    /// </summary>
    public class LineDist
    {
        public List<float> xList;
        public List<float> yList;
        public List<float> zList;
    }
    /// <summary>
    /// The single active guide set; null when none is shown.
    /// </summary>
    private static LineData ld;
    public static LineDist distData = new LineDist();

    #endregion

    #region 相机变量
    private static Camera cam;
    #endregion

    /// <summary>
    /// All makes OnPostRHdl draw X, Y and Z in one pass.
    /// </summary>
    public enum LineDir
    {
        X,
        Y,
        Z,
        All
    }
    private static RectTransform canvasRect;
    static Material lineMat;
    /// <summary>
    /// Passed as the mask to every SpaceAlgrim.RayCheck call here.
    /// </summary>
    static int mask = 1048321;

    public SpaceGuideLine()
    {
        // Each construction adds another subscription and replaces lineMat with a new copy.
        UFrame.OnPostREvt += OnPostRHdl;
        lineMat = GameObject.Instantiate(Resources.Load<Material>("UIComp/Line"));
    }

    #region apiMethon

    /// <summary>
    /// 添加空间引导线
    /// </summary>
    /// <param name="start">起点（包围盒）</param>
    /// <param name="dir">绘制方向</param>
    public static void AddLine(GameObject start, params LineDir[] _dir)
    {
        // Clearing first destroys the previous labels, so only one guide set exists at a time. The
        // directions are kept as given, so an empty list draws nothing.
        ClearLine();

        ld = new LineData();
        ld.start = start;
        ld.dir = _dir;
    }

    /// <summary>
    /// 移除空间引导线
    /// </summary>
    public static void ClearLine()
    {
        if (ld != null)
        {
            ld.Destory();
            ld = null;
        }
    }

    /// <summary>
    /// Recomputes one axis for SelectionMgr.selectedObj with null labels, so only distData and the
    /// line are affected; All matches no case and does nothing.
    /// </summary>
    public static void RefreshDrawLineDataImd(LineDir dir)
    {
        switch (dir)
        {
            case LineDir.X:
                distData.xList = DrawLineDirX(SelectionMgr.selectedObj, mask, null, null);
                break;
            case LineDir.Y:
                distData.yList = DrawLineDirY(SelectionMgr.selectedObj, mask, null, null);
                break;
            case LineDir.Z:
                distData.zList = DrawLineDirZ(SelectionMgr.selectedObj, mask, null, null);
                break;
        }
    }

    #endregion
	/// <summary>
    /// 处理每一帧画线
    /// </summary>
    private void OnPostRHdl()
    {
        // The camera and canvas rect are fetched lazily and cached in statics, because
        // DrawLineAndText needs both to place labels.
        if (!cam)
        {
            cam = Camera.main;
        }

        if (!canvasRect)
        {
            canvasRect = CommonUtils.SetCanvas().GetComponent<RectTransform>();
        }

        if (ld != null)
        {
            // Unity's bool check on a GameObject is false once it has been destroyed; the guide
            // set then removes itself instead of reading a dead transform.
            if (!ld.start)
            {
                ClearLine();
                return;
            }

            var start = ld.start;
            // Directions are handled in stored order. A direction listed twice is drawn twice, and
            // All overwrites all three distance lists.
            foreach (var dir in ld.dir)
            {
                switch (dir)
                {
                    case LineDir.X:
                        distData.xList = DrawLineDirX(start, mask, ld.ipTexts[0], ld.ipTexts[1]);
                        break;
                    case LineDir.Y:
                        distData.yList = DrawLineDirY(start, mask, ld.ipTexts[2], ld.ipTexts[3]);
                        break;
                    case LineDir.Z:
                        distData.zList = DrawLineDirZ(start, mask, ld.ipTexts[4], ld.ipTexts[5]);
                        break;
                    case LineDir.All:
                        distData.xList = DrawLineDirX(start, mask, ld.ipTexts[0], ld.ipTexts[1]);
                        distData.yList = DrawLineDirY(start, mask, ld.ipTexts[2], ld.ipTexts[3]);
                        distData.zList = DrawLineDirZ(start, mask, ld.ipTexts[4], ld.ipTexts[5]);
                        break;
                }
            }  
        }
    }

    /// <summary>
    /// 画X轴引导线
    /// </summary>
    /// <param name="start"></param>
    /// <param name="mask"></param>
    /// <param name="iptxt"></param>
    /// <returns></returns>
    private static List<float> DrawLineDirX(GameObject start, int mask, InputField t1, InputField t2)
    {
        // The start object must carry a BoxCollider. Half the collider size, scaled by localScale
        // along the object's own right, up and forward vectors, moves the world-space collider
        // centre out to a corner: here the +right, +up, +forward corner and its -right mirror. For
        // example, size (2,1,1) at scale 1 gives offsets of 1, 0.5 and 0.5.
        var bc = start.GetComponent<BoxCollider>();

        var rotation = start.transform.rotation;

        var size = bc.size / 2;
        var scale = start.transform.localScale;
        var center = start.transform.TransformPoint(bc.center);
        var startPos_r = center + start.transform.right * size.x * scale.x + start.transform.up * size.y * scale.y
            + start.transform.forward * size.z * scale.z;
        var startPos_l = center - start.transform.right * size.x * scale.x + start.transform.up * size.y * scale.y
            + start.transform.forward * size.z * scale.z;
        // Only rHit from the first check and lHit from the second are read.
        var ck = SpaceAlgrim.RayCheck(startPos_r, mask, rotation, Vector3.one, Vector3.one);
        var ck1 = SpaceAlgrim.RayCheck(startPos_l, mask, rotation, Vector3.one, Vector3.one);

        List<float> result = new List<float>();

        // A side with no hit hides its label and adds nothing. The right side is added before the
        // left, so a one-entry list does not say which side was hit.
        if (ck.rHit.collider)
        {
            var dist = DrawLineAndText(startPos_r, ck.rHit.point, rotation, LineDir.X, t1);
            result.Add(dist);
        }
        else if (t1)
            t1.gameObject.SetActive(false);

        if (ck1.lHit.collider)
        {
            var dist = DrawLineAndText(startPos_l, ck1.lHit.point, rotation, LineDir.X, t2);
            result.Add(dist);
        }
        else if (t2)
            t2.gameObject.SetActive(false);

        return result;

    }

    /// <summary>
    /// 画Y轴引导线
    /// </summary>
    /// <param name="start"></param>
    /// <param name="mask"></param>
    /// <param name="iptxt"></param>
    /// <returns></returns>
    private static List<float> DrawLineDirY(GameObject start, int mask, InputField t1, InputField t2)
    {
        var bc = start.GetComponent<BoxCollider>();

        var rotation = start.transform.rotation;
        var center = start.transform.TransformPoint(bc.center);
        var size = bc.size / 2;
        var scale = start.transform.localScale;

        // Both rays start on the +right, +forward edge, one at the top corner and one at the
        // bottom; uHit is read from the first and dHit from the second.
        var startPos_u = center + start.transform.right * size.x * scale.x + start.transform.up * size.y * scale.y
            + start.transform.forward * size.z * scale.z;
        var startPos_d = center + start.transform.right * size.x * scale.x - start.transform.up * size.y * scale.y
            + start.transform.forward * size.z * scale.z;
        var ck = SpaceAlgrim.RayCheck(startPos_u, mask, rotation, Vector3.one, Vector3.one);
        var ck1 = SpaceAlgrim.RayCheck(startPos_d, mask, rotation, Vector3.one, Vector3.one);

        List<float> result = new List<float>();

        if (ck.uHit.collider)
        {
            var dist = DrawLineAndText(startPos_u, ck.uHit.point, rotation, LineDir.Y, t1);
            result.Add(dist);
        }
        else if (t1)
            t1.gameObject.SetActive(false);

        if (ck1.dHit.collider)
        {
            var dist = DrawLineAndText(startPos_d, ck1.dHit.point, rotation, LineDir.Y, t2);
            result.Add(dist);
        }
        else if (t2)
            t2.gameObject.SetActive(false);

        return result;
    }

    /// <summary>
    /// 画Z轴引导线
    /// </summary>
    /// <param name="start"></param>
    /// <param name="mask"></param>
    /// <param name="iptxt"></param>
    /// <returns></returns>
    private static List<float> DrawLineDirZ(GameObject start, int mask, InputField t1, InputField t2)
    {
        var bc = start.GetComponent<BoxCollider>();

        var rotation = start.transform.rotation;

        var size = bc.size / 2;
        var scale = start.transform.localScale;
        var center = start.transform.TransformPoint(bc.center);

        var startPos_f = center + start.transform.right * size.x * scale.x + start.transform.up * size.y * scale.y
            + start.transform.forward * size.z * scale.z;
        var startPos_b = center + start.transform.right * size.x * scale.x + start.transform.up * size.y * scale.y
            - start.transform.forward * size.z * scale.z;
        var ck = SpaceAlgrim.RayCheck(startPos_f, mask, rotation, Vector3.one, Vector3.one);
        var ck1 = SpaceAlgrim.RayCheck(startPos_b, mask, rotation, Vector3.one, Vector3.one);

        List<float> result = new List<float>();

        // Only the ray from the -forward corner is measured. The first label is hidden on every
        // call, so the list holds at most one value.
        if (t1)
        {
            t1.gameObject.SetActive(false);
        }

        if (ck1.bHit.collider)
        {
            var dist = DrawLineAndText(startPos_b, ck1.bHit.point, rotation, LineDir.Z, t2);
            result.Add(dist);
        }
        else if (t2)
            t2.gameObject.SetActive(false);

        return result;
    }

    /// <summary>
    /// 画引导线及上文本
    /// </summary>
    /// <param name="start"></param>
    /// <param name="end"></param>
    /// <param name="iptxt"></param>
    /// <param name="dir"></param>
    private static float DrawLineAndText(Vector3 start, Vector3 end, Quaternion rotation, LineDir dir, InputField iptxt)
    {
        // Both points go through SpaceAlgrim.RoByMtx with the object's rotation and the flag true.
        // The gap is the absolute difference in the one component named by dir, and max and min
        // are the points with the larger and smaller value of that component.
        var distance = 0f;
        var max = new Vector3();
        var min = new Vector3();

        start = SpaceAlgrim.RoByMtx(start, rotation, true, false);
        end = SpaceAlgrim.RoByMtx(end, rotation, true, false);

        switch (dir)
        {
            case LineDir.X:
                distance = Mathf.Abs(start.x - end.x);
                max = start.x > end.x ? start : end;
                min = start.x < end.x ? start : end;
                break;
            case LineDir.Y:
                distance = Mathf.Abs(start.y - end.y);
                max = start.y > end.y ? start : end;
                min = start.y < end.y ? start : end;
                break;
            case LineDir.Z:
                distance = Mathf.Abs(start.z - end.z);
                max = start.z > end.z ? start : end;
                min = start.z < end.z ? start : end;
                break;
        }

        // Gaps under 0.001 count as touching: no line is drawn, the label is hidden and 0 is
        // returned.
        if (distance < 0.001f)
        {
            if (iptxt)
                iptxt.gameObject.SetActive(false);
            return 0f;
        }

        // The same call with the flag false is applied before the points are used as GL vertices.
        start = SpaceAlgrim.RoByMtx(start, rotation, false, false);
        end = SpaceAlgrim.RoByMtx(end, rotation, false, false);

        // The material's first pass is set before GL.Begin, and the line is then emitted as one
        // red two-vertex segment.
        lineMat.SetPass(0);
        GL.Begin(GL.LINES);
        GL.Color(Color.red);
        GL.Vertex(start);
        GL.Vertex(end);
        GL.End();

        // The label anchor is the midpoint of min and max. It is passed through RoByMtx like the
        // endpoints, projected to screen pixels, divided by the screen size to get 0–1, then
        // mapped to a canvas-centred offset. On a 1920×1080 screen, pixel (1440, 540) becomes
        // (0.75, 0.5), which on an 800×600 canvas rect is (200, 0).
        var ut = (max - min) / 2 + min;
        var origin = SpaceAlgrim.RoByMtx(ut, rotation, false, false);
        var wShow = cam.WorldToScreenPoint(origin);
        var newP = new Vector3(wShow.x / Screen.width, wShow.y / Screen.height, 0);
        var rect = canvasRect.rect;
        var newShow = new Vector3(newP.x * rect.width - rect.width / 2, newP.y * rect.height - rect.height / 2, wShow.z);

        if (iptxt)
        {
            iptxt.gameObject.SetActive(true);
            iptxt.enabled = true;
            // The distance is multiplied by 1000 and rounded to a whole number, so 0.4567 shows as
            // 457.
            iptxt.text = (distance * 1000).ToString("0");
            // The label is re-parented to SizeText on each call before localPosition is set, so
            // the computed offset is relative to that object.
            iptxt.transform.SetParent(CommonUtils.SetCanvas().Find("SizeText").transform);
            iptxt.transform.localPosition = newShow;
        }

        return distance;
    }
}
