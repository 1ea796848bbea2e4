/*
 * Drives the look of a door or window piece. On Start, a piece whose type is "dkm" or "skm" takes
 * the materials of its Plane001 and Plane003 children and loads the textures for its type.
 * OnMouseEnter and OnMouseExit then swap the main texture of the Plane003 material between a hover
 * texture and a normal one. For "dkm", dkmMainTex picks the plain or the _right pair of textures.
 * The remaining public fields hold placement data and are not read here.
 */
using AnalyticGeometry2D;
using UnityEngine;

/// <summary>
/// 门窗构件信息
/// </summary>
public class DoorWindowGoodInfo : MonoBehaviour
{
    public EnumList.DoorRotalType doorRotalType;
    public EnumList.DkmMainTex dkmMainTex;
    public string cubeName;
    public Edge wall;
    public string type;
    public float distance;
    public float height;

    [HideInInspector]
    public Material mat0;
    [HideInInspector]
    public Material mat0_1;
    [HideInInspector]
    public Material mat1;

    [HideInInspector]
    public Vector3 startV1;
    [HideInInspector]
    public Vector3 startV2;
    [HideInInspector]
    public Vector3 startV3;
    [HideInInspector]
    public Vector3 startV4;

    [HideInInspector] public Texture2D tex0;
    [HideInInspector] public Texture2D tex0_right;
    [HideInInspector] public Texture2D tex1;
    [HideInInspector] public Texture2D tex1_right;
    [HideInInspector] public Transform axis_Trans;

    [HideInInspector] public Transform cl_0_trans;
    [HideInInspector] public Transform cl_1_trans;

    [HideInInspector] public Transform point_v12;
    [HideInInspector] public Transform point_v4;
    [HideInInspector] public Transform point_v1;
    [HideInInspector] public Transform point_v2;
    [HideInInspector] public Transform point_v3;

    #region 初始化材质贴图
    void Start()
    {
        if (type == "dkm" || type == "skm")
        {
            // In Unity, reading materials or material on a renderer gives per-object instances, so
            // the color and texture changes below affect only this piece.
            SkinnedMeshRenderer mshr = transform.Find("Plane001").GetComponent<SkinnedMeshRenderer>();
            mat0_1 = mshr.materials[1];
            mat0 = mshr.materials[0];
            mat0.color = Color.white;
            mat0_1.color = ColorMgr.cu_color;

            mat1 = transform.Find("Plane003").GetComponent<SkinnedMeshRenderer>().material;
        }

        // Any other type loads nothing, so the texture fields stay null and mat1 stays unset; the
        // mouse handlers check type before touching them.
        switch (type)
        {
            case "dkm":
                tex0 = (Texture2D)Resources.Load("DoorWindow/sprite/0_0", typeof(Texture2D));
                tex0_right = (Texture2D)Resources.Load("DoorWindow/sprite/0_0_right", typeof(Texture2D));
                tex1 = (Texture2D)Resources.Load("DoorWindow/sprite/0_1", typeof(Texture2D));
                tex1_right = (Texture2D)Resources.Load("DoorWindow/sprite/0_1_right", typeof(Texture2D));
                Resources.UnloadUnusedAssets();
                break;
            case "skm":
                tex0 = (Texture2D)Resources.Load("DoorWindow/sprite/1_0", typeof(Texture2D));
                // skm loads no _right textures, so dkmMainTex has no effect on an skm piece.
                tex1 = (Texture2D)Resources.Load("DoorWindow/sprite/1_1", typeof(Texture2D));
                Resources.UnloadUnusedAssets();
                break;
            default:
                break;
        }
    }
    #endregion
    /// <summary>
    /// Unity calls this only for an object with a collider; it shows tex1 or tex1_right while the
    /// pointer is over the piece.
    /// </summary>
    private void OnMouseEnter()
    {
        if (type == "skm")
        {
            mat1.SetTexture("_MainTex", tex1);
        }
        if (type == "dkm")
        {
            if (dkmMainTex == EnumList.DkmMainTex.tex_left)
            {
                mat1.SetTexture("_MainTex", tex1);
            }
            else if (dkmMainTex == EnumList.DkmMainTex.tex_right)
            {
                mat1.SetTexture("_MainTex", tex1_right);
            }
        }
    }
    /// <summary>
    /// Puts back the normal texture that matches the hover texture chosen in OnMouseEnter; a dkm
    /// piece whose dkmMainTex is neither tex_left nor tex_right keeps its current texture.
    /// </summary>
    private void OnMouseExit()
    {
        if (type == "skm")
        {
            mat1.SetTexture("_MainTex", tex0);
        }
        if (type == "dkm")
        {
            if (dkmMainTex == EnumList.DkmMainTex.tex_left)
            {
                mat1.SetTexture("_MainTex", tex0);
            }
            else if (dkmMainTex == EnumList.DkmMainTex.tex_right)
            {
                mat1.SetTexture("_MainTex", tex0_right);
            }
        }
    }
}
