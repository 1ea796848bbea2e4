/*
 * Builds the worktop meshes over the cabinets returned by BoundsLine.GetSelectedCabinet: an
 * extruded slab with sink holes, a lofted front strip, an optional rear strip, and top and base
 * mouldings. Each generator coroutine clears the shared path lists, starts GetSectionFront to
 * download a section outline, and calls MergeBox. MergeBox turns each cabinet into a closed top
 * outline and joins adjoining outlines into regions. The regions are then offset, lifted to 3D at
 * cabinet-top height, given one winding, and extruded or lofted. The path lists and profiles are
 * static and shared, so only one generator should run at a time, and attrType decides which
 * profile field the next download fills.
 */
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MeshMakerNamespace;
using UnityEngine.Networking;
using script.common;

public class BoardBlockGen
{
    /// <summary>
    /// Switches the front strip loft in GenCupoardCoroutine on or off; the strip is also skipped
    /// while frontProfile is null.
    /// </summary>
    public static bool qianDangShui = true;
    /// <summary>
    /// Switches the rear strip, which is built only when MergeBox has set houDangShuiPath from a
    /// cabinet's profile node.
    /// </summary>
    public static bool houDangShui = false;
    public static int frontHegiht = 0, backHegiht = 0;
    public static int leftExc = 0, rightExt = 0, frontExt = 0, backExt = 0;
    /// <summary>
    /// Worktop extrusion depth; it is also the height the rear strip is raised by, so that the
    /// strip sits on the slab.
    /// </summary>
    public static float thicknes = 0.045f;
    /// <summary>
    /// Passed to Polygon.PolygonOffset for the worktop outline only; the mouldings use their own
    /// fixed amounts of -0.01 and -0.04.
    /// </summary>
    public static float offset = 0.02f;
    private static Vector2[] frontProfile = null;
    private static Vector2[] backProfile = null;
    private static Vector2[] dingxianProfile = null;
    private static Vector2[] jiaoxianProfile = null;
    /// <summary>
    /// Merged 2D outlines (x, z) of the cabinet tops, one per region of adjoining cabinets, filled
    /// by MergeBox and then replaced by their offset versions.
    /// </summary>
    private static List<Vector2[]> pathPolygon = new List<Vector2[]>();
    /// <summary>
    /// The same outlines as closed 3D loops at cabinet-top height, in the same order as
    /// pathPolygon.
    /// </summary>
    private static List<List<Vector3>> pathPolygon3d = new List<List<Vector3>>();
    /// <summary>
    /// One closed world-space outline per non-null cabinet, in selection order; the y of its first
    /// point is the cabinet's top height.
    /// </summary>
    private static List<List<Vector3>> allPointList = new List<List<Vector3>>();
    /// <summary>
    /// The height each region of pathPolygon is placed at, in the same order: the top height of
    /// the first cabinet the region was grown from.
    /// </summary>
    private static List<float> pathHeight = new List<float>();
    public static int frontID = 0;
    public static int backID = 0;
    /// <summary>
    /// Three points taken from a cabinet's profile node, used as the loft path of the rear strip;
    /// every MergeBox call resets it to null.
    /// </summary>
    private static Vector3[] houDangShuiPath = null;
    private static bool mirrorProfile = false;

    /// <summary>
    /// Shared template material; each generator instantiates its own copy, so setting the texture
    /// leaves this asset unchanged.
    /// </summary>
    private static Material material = Resources.Load<Material>("Materials/Plane");

    /// <summary>
    /// Chooses which profile field, besides frontProfile, GetSectionFront fills; it is set by
    /// OnDangShuiSelected.
    /// </summary>
    public static AttrType attrType;//传入属性(前挡水 后挡水)

    public BoardBlockGen() { }

    public static void OnDangShuiSelected(MessageDef.OnTaimainData arg)//前后挡水截面获取等于属性，用前后挡水最后设置的属性就是 获取截面属性为准
    {
        // Only records the type; nothing is downloaded until a generator next calls
        // GetSectionFront.
        attrType = arg.arg_type;
    }

    /// <summary>
    /// 生成柜体台面
    /// </summary>
    /// <param name="matTex"></param>
    /// <returns></returns>
    public static IEnumerator GenCupoardCoroutine(Texture2D matTex)
    {
        // The generators only ever append to these static lists, so they are emptied first;
        // otherwise regions from the previous run would be built again.
        pathPolygon.Clear();
        pathPolygon3d.Clear();
        allPointList.Clear();

        Material mat = GameObject.Instantiate(material);
        mat.mainTexture = matTex;

        // The download runs within this coroutine, which waits for its reply; the profile is
        // cleared first, so a failed reply leaves it null and the strip is skipped.
        frontProfile = null;
        yield return GetSectionFront(frontID);

        // Fills pathPolygon and allPointList and returns the selected cabinets, which are later
        // handed to BoardHole for the sink cutouts.
        List<GameObject> objs = MergeBox();
        if (objs == null) { yield return null; }
        for (int i = 0; i < pathPolygon.Count; i++)
        {
            // Each merged region is replaced by its offset outline before being lifted to 3D.
            pathPolygon[i] = Polygon.PolygonOffset(pathPolygon[i], offset);
        }

        for (int i = 0; i < pathPolygon.Count; i++)
        {
            List<Vector3> path = new List<Vector3>();
            for (int j = 0; j < pathPolygon[i].Length; j++)
            {
                // Height comes from the region's own first cabinet.
                path.Add(new Vector3(pathPolygon[i][j].x, pathHeight[i], pathPolygon[i][j].y));
            }
            // Closes an open loop by repeating its first point, e.g. [A,B,C,D] becomes
            // [A,B,C,D,A].
            if (path[0] != path[path.Count - 1])
            {
                path.Add(path[0]);
            }

            // Reverses any loop whose Polygon.Area is positive, so every loop has the same winding
            // before it is extruded or lofted.
            if (Polygon.Area(path) > 0)
            {
                path.Reverse();
            }
            pathPolygon3d.Add(path);
        }

        for (int i = 0; i < pathPolygon.Count; i++)
        {
            // Takes only the first pathPolygon[i].Length points of the 3D loop, so a closing point
            // appended above is left out of the extrusion outline.
            Vector2[] profileS = new Vector2[pathPolygon[i].Length];
            for (int j = 0; j < pathPolygon[i].Length; j++)
            {
                profileS[j] = new Vector2(pathPolygon3d[i][j].x, pathPolygon3d[i][j].z);
            }

            // The slab is extruded thicknes deep, moved up to the cabinet-top height of its loop,
            // and given rebuilt UVs for the new mesh.
            GameObject obj = MeshGenerator.O_Extrude(profileS, thicknes, mat, "taimian");
            obj.transform.Translate(0, pathPolygon3d[i][0].y, 0);
            obj.GetComponent<MeshFilter>().mesh.uv = MeshGenerator.T_BuildUVW(obj.GetComponent<MeshFilter>().mesh, 0.5f, 0.5f, 0.5f);
            obj.layer = LayerMask.NameToLayer("Closet");
            obj.tag = "ClosetBoard";

            // BoardHole subtracts a box for every child whose name contains "chutai" under the
            // selected cabinets, cutting sink openings into this slab.
            obj.AddComponent<BoardHole>().CreateHole(objs);
        }

        if (houDangShui && houDangShuiPath != null)
        {
            // Fixed six-point section for the rear strip; its first and last points match, which
            // closes the outline.
            Vector2[] backProfile = new Vector2[6];
            backProfile[0] = new Vector2(0, 0);
            backProfile[1] = new Vector2(0, 0.05f);
            backProfile[2] = new Vector2(0.006f, 0.05f);
            backProfile[3] = new Vector2(0.013f, 0.043f);
            backProfile[4] = new Vector2(0.013f, 0);
            backProfile[5] = new Vector2(0, 0);

            GameObject hds;

            // Both branches loft along the same path; mirrorProfile only adds a 180° turn about y
            // afterwards.
            if (mirrorProfile)
            {
                hds = MeshGenerator.T_Lofting(houDangShuiPath, backProfile, mat, Vector3.up, "t_mesh");
                hds.transform.Rotate(new Vector3(0, 180, 0));
            }
            else
            {
                hds = MeshGenerator.T_Lofting(houDangShuiPath, backProfile, mat, Vector3.up, "t_mesh");
            }

            // Raised by the slab thickness so the strip starts on top of the worktop rather than
            // at its base.
            hds.transform.Translate(0, thicknes, 0);
        }

        if (qianDangShui && frontProfile != null)
        {

            // One front strip per region, lofted along the closed 3D loop with the downloaded
            // section.
            for (int i = 0; i < pathPolygon3d.Count; i++)
            {
                GameObject qiandang = MeshGenerator.T_Lofting(pathPolygon3d[i].ToArray(), frontProfile, mat, Vector3.up, "qiandang");

                // Smoothing, with 45 passed, runs as a separate coroutine, so it can still be
                // working after this generator has finished; the collider is given the same mesh.
                SystemEvt.StartCoroutineAction(MeshGenerator.SmoothMesh(qiandang.GetComponent<MeshFilter>().mesh, 45));
                qiandang.AddComponent<MeshCollider>().sharedMesh = qiandang.GetComponent<MeshFilter>().sharedMesh;
                qiandang.layer = LayerMask.NameToLayer("Closet");
                qiandang.tag = "ClosetQianDang";
            }
        }

        yield return true;
    }

    /// <summary>
    /// 生成顶线
    /// </summary>
    /// <param name="matTex"></param>
    /// <returns></returns>
    public static IEnumerator GenDingXianCoroutine(Texture2D matTex)
    {
        // Follows the same steps as the worktop, but it needs dingxianProfile, which
        // GetSectionFront fills only when attrType is dingxian, and it offsets the outline by
        // -0.01.
        pathPolygon.Clear();
        pathPolygon3d.Clear();
        allPointList.Clear();

        Material mat = GameObject.Instantiate(material);
        mat.mainTexture = matTex;

        dingxianProfile = null;
        yield return GetSectionFront(frontID);
        if (dingxianProfile == null) { yield break; }

        // The returned list is not needed here; with no selected cabinets pathPolygon stays empty
        // and the loops below build nothing.
        MergeBox();

        for (int ii = 0; ii < pathPolygon.Count; ii++)
        {
            pathPolygon[ii] = Polygon.PolygonOffset(pathPolygon[ii], -0.01f);
        }

        for (int i = 0; i < pathPolygon.Count; i++)
        {
            List<Vector3> path = new List<Vector3>();
            for (int j = 0; j < pathPolygon[i].Length; j++)
            {
                path.Add(new Vector3(pathPolygon[i][j].x, pathHeight[i], pathPolygon[i][j].y));
            }

            if (path[0] != path[path.Count - 1])
            {
                path.Add(path[0]);
            }

            if (Polygon.Area(path) > 0) { path.Reverse(); }
            pathPolygon3d.Add(path);
        }

        for (int i = 0; i < pathPolygon3d.Count; i++)
        {
            // Both mouldings use T_LoftingForDJ instead of T_Lofting, and each gets the same
            // smoothing, collider, layer and tag treatment as the front strip.
            GameObject dingxian = MeshGenerator.T_LoftingForDJ(pathPolygon3d[i].ToArray(), dingxianProfile, mat, Vector3.up, "t_mesh");

            SystemEvt.StartCoroutineAction(MeshGenerator.SmoothMesh(dingxian.GetComponent<MeshFilter>().mesh, 45));
            dingxian.AddComponent<MeshCollider>().sharedMesh = dingxian.GetComponent<MeshFilter>().sharedMesh;
            dingxian.layer = LayerMask.NameToLayer("Closet");
            dingxian.tag = "ClosetDingXian";
        }
    }

    /// <summary>
    /// 生产脚线
    /// </summary>
    /// <param name="matTex"></param>
    /// <returns></returns>
    public static IEnumerator GenJiaoXianCoroutine(Texture2D matTex)
    {
        // Starts the download but never waits for it or reads its result; the base moulding always
        // uses the fixed profile1 defined below.
        pathPolygon.Clear();
        pathPolygon3d.Clear();
        allPointList.Clear();

        Material mat = GameObject.Instantiate(material);
        mat.mainTexture = matTex;

        SystemEvt.StartCoroutineAction(GetSectionFront(frontID));



        // An empty selection leaves pathPolygon empty, so nothing is built.
        MergeBox();

        for (int i = 0; i < pathPolygon.Count; i++)
        {
            // Offset by -0.04, a larger amount than the top moulding's -0.01.
            pathPolygon[i] = Polygon.PolygonOffset(pathPolygon[i], -0.04f);
        }

        for (int i = 0; i < pathPolygon.Count; i++)
        {
            List<Vector3> path = new List<Vector3>();
            for (int j = 0; j < pathPolygon[i].Length; j++)
            {
                // The path sits at the fixed height 0.1 rather than at the cabinet top, and unlike
                // the other generators its winding is left as it came from the merge.
                path.Add(new Vector3(pathPolygon[i][j].x, 0.1f, pathPolygon[i][j].y));
            }

            if (path[0] != path[path.Count - 1])
            {
                path.Add(path[0]);
            }

            pathPolygon3d.Add(path);
        }

        // Closed rectangular section 0.02 wide and 0.1 high; its first and last points match.
        Vector2[] profile1 = new Vector2[5];
        profile1[0] = new Vector2(0, 0);
        profile1[1] = new Vector2(0, 0.1f);
        profile1[2] = new Vector2(0.02f, 0.1f);
        profile1[3] = new Vector2(0.02f, 0);
        profile1[4] = new Vector2(0, 0);

        for (int i = 0; i < pathPolygon3d.Count; i++)
        {
            GameObject jiaoxian = MeshGenerator.T_LoftingForDJ(pathPolygon3d[i].ToArray(), profile1, mat, Vector3.up, "t_mesh");

            SystemEvt.StartCoroutineAction(MeshGenerator.SmoothMesh(jiaoxian.GetComponent<MeshFilter>().mesh, 45));
            jiaoxian.AddComponent<MeshCollider>().sharedMesh = jiaoxian.GetComponent<MeshFilter>().sharedMesh;
            jiaoxian.layer = LayerMask.NameToLayer("Closet");
            jiaoxian.tag = "ClosetJiaoXian";
        }

        yield return null;
    }

    /// <summary>
    /// 拼接柜体，确定包围盒
    /// </summary>
    private static List<GameObject> MergeBox()
    {
        // Because houDangShuiPath is reset here, the rear strip appears only if a cabinet in this
        // selection has a non-empty profile node, and the last such cabinet sets it.
        List<GameObject> objs = BoundsLine.GetSelectedCabinet();
        houDangShuiPath = null;
        pathHeight.Clear();

        // An empty selection returns null before anything is added to allPointList.
        if (objs.Count == 0) { return null; }

        for (int i = 0; i < objs.Count; i++)
        {
            // Bounds start inverted so that the first kept vertex sets all four.
            float minX = System.Single.MaxValue;
            float maxX = System.Single.MinValue;
            float minZ = System.Single.MaxValue;
            float maxZ = System.Single.MinValue;
            // maxY starts at 0, so vertices below -0.03 are skipped until a higher one has been
            // seen.
            float maxY = 0;

            List<Vector3> pointList = new List<Vector3>();

            if (objs[i] == null) { CommonUtils.SetErrorLog("objs["+i+"] = null"); continue; }
            // A cabinet with a non-empty profile child supplies its outline directly as the world
            // positions of that child's children, in child order.
            if (objs[i].transform.Find("profile") != null && objs[i].transform.Find("profile").childCount != 0)
            {
                houDangShuiPath = new Vector3[3];

                Transform pro = objs[i].transform.Find("profile");

                for (int j = 0; j < pro.childCount; j++)
                {
                    pointList.Add(pro.GetChild(j).position);
                }

                // With more than four profile points, the first three are stored in reverse as the
                // rear strip path, so children P0, P1, P2 give [P2, P1, P0]; with four or fewer
                // the array keeps three zero vectors.
                if (pro.childCount > 4)
                {
                    houDangShuiPath[2] = pro.GetChild(0).position;
                    houDangShuiPath[1] = pro.GetChild(1).position;
                    houDangShuiPath[0] = pro.GetChild(2).position;
                }
            }
            else
            {
                // Otherwise the outline is the x/z bounding box of the cabinet's Board-layer
                // meshes, counting only vertices near the highest one found.
                for (int j = 0; j < objs[i].transform.childCount; j++)
                {
                    if (objs[i].transform.GetChild(j).gameObject.layer == LayerMask.NameToLayer("Board"))
                    {
                        MeshFilter mf = null;
                        Vector3[] meshvertices = null;

                        // The mesh is read from the board child itself or, if it has no
                        // MeshFilter, from each of its direct children in turn.
                        mf = objs[i].transform.GetChild(j).GetComponent<MeshFilter>();

                        if (mf != null)
                        {
                            meshvertices = mf.mesh.vertices;//为了获取深度信息
                        }
                        else if (objs[i].transform.GetChild(j).childCount != 0)
                        {
                            for (int d = 0; d < objs[i].transform.GetChild(j).childCount; d++)
                            {
                                mf = objs[i].transform.GetChild(j).GetChild(d).GetComponent<MeshFilter>();
                                if (mf != null)
                                {
                                    meshvertices = mf.mesh.vertices;//为了获取深度信息
                                }
                                else
                                {
                                    continue;
                                }

                                for (int k = 0; k < meshvertices.Length; k++)
                                {


                                    Vector3 vertex = objs[i].transform.GetChild(j).GetChild(d).localToWorldMatrix * new Vector4(meshvertices[k].x, meshvertices[k].y, meshvertices[k].z, 1);

                                    if (vertex.y < maxY - 0.03f)
                                    {
                                        continue;
                                    }

                                    maxY = Mathf.Max(vertex.y, maxY);

                                    if (vertex.x < minX)
                                    {
                                        minX = vertex.x;
                                    }
                                    if (vertex.x > maxX)
                                    {
                                        maxX = vertex.x;
                                    }
                                    if (vertex.z < minZ)
                                    {
                                        minZ = vertex.z;
                                    }
                                    if (vertex.z > maxZ)
                                    {
                                        maxZ = vertex.z;
                                    }
                                }
                            }
                            continue;
                        }
                        else
                        {
                            continue;
                        }


                        for (int k = 0; k < meshvertices.Length; k++)
                        {


                            // Local vertices go through the board child's localToWorldMatrix with
                            // w = 1, so its position, rotation and scale all apply.
                            Vector3 vertex = objs[i].transform.GetChild(j).localToWorldMatrix * new Vector4(meshvertices[k].x, meshvertices[k].y, meshvertices[k].z, 1);

                            // Skips vertices more than 0.03 below the running maximum: with maxY
                            // at 0.82, a vertex at 0.78 is skipped and one at 0.80 counts. The
                            // test uses the maximum found so far, so lower vertices read earlier
                            // may already be in the bounds.
                            if (vertex.y < maxY - 0.03f)
                            {
                                continue;
                            }

                            maxY = Mathf.Max(vertex.y, maxY);

                            if (vertex.x < minX)
                            {
                                minX = vertex.x;
                            }
                            if (vertex.x > maxX)
                            {
                                maxX = vertex.x;
                            }
                            if (vertex.z < minZ)
                            {
                                minZ = vertex.z;
                            }
                            if (vertex.z > maxZ)
                            {
                                maxZ = vertex.z;
                            }
                        }
                    }
                }


                // Corners go (maxX,maxZ), (maxX,minZ), (minX,minZ), (minX,maxZ) at the top height.
                pointList.Add(new Vector3(maxX, maxY, maxZ));
                pointList.Add(new Vector3(maxX, maxY, minZ));
                pointList.Add(new Vector3(minX, maxY, minZ));
                pointList.Add(new Vector3(minX, maxY, maxZ));
            }

            // Both branches add at least one point, so pointList is never empty here; repeating
            // its first point closes the outline.
            pointList.Add(pointList[0]);
            allPointList.Add(pointList);
        }

        // All cabinets may have been null and skipped, which leaves nothing to merge.
        if (allPointList.Count == 0) { return null; }
        // A single cabinet needs no merging, so its outline is used with y dropped.
        if (allPointList.Count == 1)
        {
            Vector2[] subPath = new Vector2[allPointList[0].Count];

            for (int i = 0; i < allPointList[0].Count; i++)
            {
                subPath[i] = new Vector2(allPointList[0][i].x, allPointList[0][i].z);
            }

            pathPolygon.Add(subPath);
            pathHeight.Add(allPointList[0][0].y);
        }
        else
        {
            List<Vector2[]> paths = new List<Vector2[]>();
            Dictionary<Vector2[], float> heights = new Dictionary<Vector2[], float>();

            for (int i = 0; i < allPointList.Count; i++)
            {
                Vector2[] subPath = new Vector2[allPointList[i].Count];

                for (int j = 0; j < allPointList[i].Count; j++)
                {
                    subPath[j] = new Vector2(allPointList[i][j].x, allPointList[i][j].z);
                }

                paths.Add(subPath);
                heights.Add(subPath, allPointList[i][0].y);
            }

            // Greedy grouping: take the first remaining outline, merge in every outline for which
            // Polygon.Adjacent with 0.05 returns 2 or more, and rescan the grown outline until a
            // pass merges nothing. With A, B, C in a row and A touching only B, pass one merges B,
            // pass two merges C and pass three ends, giving one region.
            while (paths.Count > 0)
            {
                bool mergedAny = true;
                Stack<Vector2[]> stack = new Stack<Vector2[]>();
                Vector2[] currentPath = paths[0];
                pathHeight.Add(heights[currentPath]);
                paths.RemoveAt(0);

                while (mergedAny)
                {
                    mergedAny = false;

                    for (int i = 0; i < paths.Count; i++)
                    {
                        if (Polygon.Adjacent(currentPath, paths[i], 0.05f) < 2) { continue; }

                        mergedAny = true;
                        stack.Push(paths[i]);
                    }

                    // Merges are applied after the scan, so paths is not changed while the loop is
                    // still indexing it.
                    while (stack.Count > 0)
                    {
                        Vector2[] p = stack.Pop();
                        currentPath = Polygon.MergePolygon(currentPath, p);

                        paths.Remove(p);
                    }
                }

                pathPolygon.Add(currentPath);
            }
        }

        return objs;
    }


    /// <summary>
    /// Requests IUrl.Section with id appended and expects JSON whose code is "200" and whose
    /// data.package holds the section points, each with x and y.
    /// </summary>
    static IEnumerator GetSectionFront(int id)
    {
        WWW www = new WWW(IUrl.Section + id);

        yield return www;

        Vector2[] profileOut = null;

        JsonData json = JsonMapper.ToObject(www.text);
        if (json["code"].ToString() == "200")
        {
            string result = json["data"]["package"].ToString();

            // package holds JSON text rather than an array, so it is parsed a second time.
            JsonData pack = JsonMapper.ToObject(result);

            profileOut = new Vector2[pack.Count];

            for (int j = 0; j < pack.Count; j++)
            {
                profileOut[j] = new Vector2(float.Parse(pack[j]["x"].ToString()), float.Parse(pack[j]["y"].ToString()));
            }

            // attrType picks one extra field to fill, and frontProfile is then set on every
            // successful reply whatever attrType is; on any other code no profile field changes.
            switch (attrType)
            {
                case AttrType.frontWater:
                    frontProfile = profileOut;
                    break;
                case AttrType.backWater:
                    backProfile = profileOut;
                    break;
                case AttrType.dingxian:
                    dingxianProfile = profileOut;
                    break;
                case AttrType.jiaoxian:
                    jiaoxianProfile = profileOut;
                    break;
            }

            frontProfile = profileOut;
        }
    }
}
