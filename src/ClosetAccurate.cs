/*
 * Resizes and moves named child boards inside cabinet GameObjects so they keep fitting together
 * after a fine adjustment by fix. For the top corner case, TopBeamCabinetCornerHandle first
 * stretches one board, either Box661 along the cabinet's up axis or Box662 along its right axis.
 * It then refits the neighbouring children to that board's new size, and finally ReRendererMesh
 * rebuilds Box652's mesh with a notch around the two boards. CornerCutawayCabinetHandle finds four
 * children by name and hands the one chosen by AdjustBoard to its adjust method. Lengths are
 * worked as collider size times child local scale times cabinet scale.
 */
using Alchemy;
using UnityEngine;

public class ClosetAccurate
{
    /// <summary>
    /// Selects the child CornerCutawayCabinetHandle adjusts: Box013, Box014, Box001 and Box003, in
    /// declaration order.
    /// </summary>
    public enum AdjustBoard
    {
        LeftFootPlate,
        RightFootPlate,
        LeftCornerPlate,
        RightCornerPlate,
    }

    public ClosetAccurate() { }

    #region 顶企边柜
    /// <summary>
    /// 调整顶企边柜角部空间大小
    /// </summary>
    /// <param name="obj">角柜</param>
    /// <param name="isLgdAdj">是否是调整长地柱（true：调整长地柱 false：调整短板）</param>
    public static void TopBeamCabinetCornerHandle(GameObject obj, bool isLgdAdj, float fix)
    {
        //二者都使用对象模型，不是子件模型
        Vector3 topStretcherScale = Vector3.one;
        Vector3 topStretcherSize = Vector3.one;
        Vector3 longitudinalBoardScale = Vector3.one;
        BoxCollider lgBoard_bc = null;
        Vector3 foot_HLen = Vector3.one; // 长地柱x方向长度/2

        // Multiplies in only the direct parent's local scale; every length below is collider size
        // times child scale times this value.
        Vector3 cab_scale = obj.transform.localScale;//顶企边柜的Scale
        if (obj.transform.parent != null)//它可能是柜类或者板件
        {
            cab_scale.x = cab_scale.x * obj.transform.parent.localScale.x;
            cab_scale.y = cab_scale.y * obj.transform.parent.localScale.y;
            cab_scale.z = cab_scale.z * obj.transform.parent.localScale.z;
        }
        BoxCollider cab_bc = obj.GetComponent<BoxCollider>();
        float cab_boxSizeX = cab_scale.x * cab_bc.size.x; //柜体的实际大小X

        float tsBoxSizeX = 0, lgBoxSizeY = 0, fpBoxSizeX = 0, rpBoxSizeX = 0;
        if (isLgdAdj == true)
        {
            // The returned collider is used at once, so the cabinet needs a child named Box661.
            lgBoard_bc = AdjustLongitudinalBoard(fix, obj, cab_scale, cab_bc);
            GameObject lgBoard = lgBoard_bc.gameObject;
            longitudinalBoardScale = lgBoard.transform.localScale;
            //此时长地柱的空间已经发生变化，所以面板移动的位置与长地柱的厚度有直接联系
            foreach (Transform o in obj.transform)
            {
                // A first pass reads Box662's height before anything is placed, because
                // Object095's new height depends on it and Object095 may come earlier in child
                // order.
                if (o.name == "Box662")//短板
                {
                    BoxCollider topStretcher = o.GetComponent<BoxCollider>();
                    lgBoxSizeY = topStretcher.size.y * o.localScale.y * cab_scale.y;
                }
            }
            foreach (Transform child in obj.transform)
            {
                if (child.name == "Box662")//短板
                {
                    BoxCollider topStretcher = child.GetComponent<BoxCollider>();
                    // Center goes to half the cabinet height minus Box661's height plus half
                    // Box662's height, so Box662's lower edge meets Box661's lower edge. With
                    // cabinet height 100, Box661 height 40 and Box662 height 2: 50 - 40 + 1 = 11,
                    // so it spans 10 to 12.
                    Vector3 _p = obj.transform.position + obj.transform.up * (cab_scale.y * cab_bc.size.y * 0.5f - lgBoard_bc.size.y * longitudinalBoardScale.y * cab_scale.y + child.localScale.y * topStretcher.size.y * cab_scale.y * 0.5f);
                    // Only the Y of the computed point is kept; X and Z stay at the child's
                    // current world values.
                    _p.x = child.position.x;
                    _p.z = child.position.z;
                    child.position = _p;//Y坐标随着长地柱的移动而变化
                    topStretcherScale = child.localScale;
                    topStretcherSize = topStretcher.size;
                }
                if (child.name == "Object095")//地脚板
                {
                    BoxCollider fp = child.GetComponent<BoxCollider>();

                    foot_HLen = child.localScale;
                    // Height becomes cabinet height minus Box661 height plus Box662 height, turned
                    // back into local scale. With the numbers above: 100 - 40 + 2 = 62.
                    foot_HLen.y = (cab_scale.y * cab_bc.size.y - longitudinalBoardScale.y * lgBoard_bc.size.y * cab_scale.y + lgBoxSizeY) / (fp.size.y * cab_scale.y);
                    child.localScale = foot_HLen;
                    Vector3 p = child.position;
                    // Bottom-aligns Object095 with the cabinet: center at -50 + 31 = -19, so its
                    // top reaches 12, the upper edge of Box662.
                    p = obj.transform.position - obj.transform.up * (cab_scale.y * cab_bc.size.y * 0.5f - child.localScale.y * fp.size.y * 0.5f * cab_scale.y);
                    p.x = child.position.x;
                    p.z = child.position.z;
                    child.position = p;
                }
            }
        }
        else
        {
            // The returned collider is used at once, so the cabinet needs a child named Box662.
            BoxCollider ts_bc = AdjustTransverseBoard(fix, obj, cab_scale, cab_bc);
            GameObject ts_obj = ts_bc.gameObject;
            Vector3 ts_scale = ts_obj.transform.localScale;
            topStretcherScale = ts_scale;
            topStretcherSize = ts_bc.size;

            // Reads the widths of Object095 and Box661 before anything moves; tsBoxSizeX holds
            // Box661's width.
            foreach (Transform o in obj.transform)
            {
                if (o.name == "Object095")//地脚板
                {
                    BoxCollider fp = o.GetComponent<BoxCollider>();
                    fpBoxSizeX = fp.size.x * o.localScale.x * cab_scale.x;
                }
                if (o.name == "Box661")//长地柱
                {
                    BoxCollider lgBoard = o.GetComponent<BoxCollider>();
                    tsBoxSizeX = lgBoard.size.x * o.localScale.x * cab_scale.x;
                }
            }
            foreach (Transform child in obj.transform)
            {
                if (child.name == "Box661")//长地柱
                {
                    BoxCollider lgBoard = child.GetComponent<BoxCollider>();
                    float lgBaorBoxSizeX = child.localScale.x * lgBoard.size.x * cab_scale.x;
                    // Box661's right edge sits Box661's width plus Box662's width in from the
                    // cabinet's right edge. With cabinet width 100, Box661 and Object095 both 2
                    // wide and Box662 30 wide, the center is 50 - 3 - 30 = 17, spanning 16 to 18,
                    // next to Box662 at 18 to 48.
                    Vector3 _p = obj.transform.position +
                        obj.transform.right * (cab_boxSizeX * 0.5f - lgBaorBoxSizeX * 1.5f - ts_scale.x * ts_bc.size.x * cab_scale.x);
                    _p.y = child.position.y;
                    child.position = _p;//X坐标随着短板的移动而变化
                    // Kept for ReRendererMesh, which reads Box661's collider in this branch too.
                    lgBoard_bc = lgBoard;
                    longitudinalBoardScale = child.localScale;

                }
                if (child.name == "Box660")//地脚板
                {
                    BoxCollider fp = child.GetComponent<BoxCollider>();

                    // The gap at the cabinet's left edge equals Object095's width, matching the
                    // margin Box662 keeps on the right.
                    rpBoxSizeX = fpBoxSizeX;

                    foot_HLen = child.localScale;
                    // Box660 takes what is left: with the numbers above, 100 - 2 - 2 - 2 - 30 =
                    // 64.
                    foot_HLen.x = (cab_boxSizeX - fpBoxSizeX - rpBoxSizeX - tsBoxSizeX - ts_bc.size.x * ts_scale.x * cab_scale.x) / (fp.size.x * cab_scale.x);
                    child.localScale = foot_HLen;
                    // Left edge sits rpBoxSizeX in from the cabinet's left edge: center -(50 - 2 -
                    // 32) = -16, spanning -48 to 16, where Box661 begins.
                    Vector3 _p = obj.transform.position -
                        obj.transform.right * (cab_boxSizeX * 0.5f - rpBoxSizeX - child.localScale.x * fp.size.x * 0.5f * cab_scale.x);
                    _p.y = child.position.y;
                    child.position = _p;//X坐标随着短板的移动而变化
                }
            }
        }
        // Both branches end here, so the back board is rebuilt from the updated scales after every
        // adjustment.
        ReRendererMesh(obj, lgBoard_bc, longitudinalBoardScale, topStretcherSize, topStretcherScale);
    }
    /// <summary>
    /// 调整横顶材宽度适应整个柜体
    /// </summary>
    private static BoxCollider AdjustTransverseBoard(float fix, GameObject obj, Vector3 obj_scale, BoxCollider obj_bc)
    {
        Vector3 tsScale = Vector3.one;//横顶材的缩放
        Vector3 tsPoint = Vector3.one;//横顶材的坐标
        float fpBoxSizeX = 0f;//地脚板x方向的实际大小

        //获取obj当前的大小
        BoxCollider[] bcList = obj.GetComponentsInChildren<BoxCollider>();
        // Object095's width sets both the clamp limits and the right margin below.
        foreach (Transform child in obj.transform)
        {
            if (child.name == "Object095")//地脚板
            {
                BoxCollider fp = child.GetComponent<BoxCollider>();
                fpBoxSizeX = fp.size.x * child.localScale.x * obj_scale.x;
            }
        }
        //判断是横顶材
        foreach (BoxCollider bc in bcList)
        {
            // GetComponentsInChildren searches every descendant and the cabinet itself; the first
            // collider named Box662 is used, and null is returned when there is none.
            if (bc.name == "Box662")//横顶材
            {
                tsScale = bc.transform.localScale;
                // fix is added to the scale factor, not to a length, so its effect grows with
                // collider size and cabinet scale.
                tsScale.x += fix;
                // Keeps the width between three Object095 widths and the cabinet width minus three
                // Object095 widths less 0.01; with 100 and 2 that is 6 to 93.99. The lower bound
                // is checked second, so it wins when both cannot hold.
                if ((tsScale.x * bc.size.x * obj_scale.x) > (obj_scale.x * obj_bc.size.x - fpBoxSizeX * 3))
                {
                    tsScale.x = (obj_scale.x * obj_bc.size.x - fpBoxSizeX * 3 - 0.01f) / (bc.size.x * obj_scale.x);
                }
                if ((tsScale.x * bc.size.x * obj_scale.x) < fpBoxSizeX * 3)
                {
                    tsScale.x = fpBoxSizeX * 3 / (bc.size.x * obj_scale.x);
                }

                bc.transform.localScale = tsScale;

                // Right-aligns Box662 one Object095 width in from the cabinet's right edge: a
                // 30-wide board in a 100-wide cabinet gets center 50 - 15 - 2 = 33.
                tsPoint = obj.transform.position + obj.transform.right * (obj_scale.x * obj_bc.size.x * 0.5f - bc.size.x * tsScale.x * obj_scale.x * 0.5f - fpBoxSizeX);
                tsPoint.y = bc.transform.position.y;
                bc.transform.position = tsPoint;

                return bc;
            }
        }
        return null;
    }
    /// <summary>
    /// 调整长地柱高度
    /// </summary>
    private static BoxCollider AdjustLongitudinalBoard(float fix, GameObject obj, Vector3 obj_scale, BoxCollider obj_bc)
    {
        Vector3 lgbScale = Vector3.one;
        Vector3 lgbPoint = Vector3.one;
        float lgSize = 0;

        BoxCollider[] bcList = obj.GetComponentsInChildren<BoxCollider>();
        foreach (BoxCollider bc in bcList)
        {
            if (bc.name == "Box661")//长地柱
            {
                lgbScale = bc.transform.localScale;
                lgbScale.y += fix;

                lgSize = bc.size.x * lgbScale.x * obj_scale.x;
                // Keeps Box661 at least as tall as it is wide: width 2 with height 1.5 after fix
                // is raised back to 2.
                if (bc.size.y * lgbScale.y * obj_scale.y < lgSize)
                {
                    lgbScale.y = lgSize / (bc.size.y * obj_scale.y);
                }

                bc.transform.localScale = lgbScale;

                // Top-aligns Box661 with the cabinet: height 40 gives center 50 - 20 = 30; only
                // world Y changes.
                lgbPoint = obj.transform.position + obj.transform.up * (obj_scale.y * obj_bc.size.y * 0.5f - bc.size.y * lgbScale.y * obj_scale.y * 0.5f);
                lgbPoint.x = bc.transform.position.x;
                lgbPoint.z = bc.transform.position.z;
                bc.transform.position = lgbPoint;

                return bc;
            }
        }
        return null;
    }
    /// <summary>
    /// 重绘背面板模型
    /// </summary>
    /// <param name="lgboard_bc">长地柱</param>
    /// <param name="lgboard_scale">长地柱的缩放</param>
    /// <param name="ts_scale">短板的缩放</param>
    private static void ReRendererMesh(GameObject obj, BoxCollider lgboard_bc,
    Vector3 lgboard_scale, Vector3 ts_size, Vector3 ts_scale)
    {
        foreach (Transform child in obj.transform)
        {
            // Only children named Box652 are rebuilt, and lgboard_bc is read inside, so it must
            // not be null.
            if (child.name == "Box652")//背面板
            {
                BoxCollider bb_board = child.GetComponent<BoxCollider>();
                Vector3 _bb_scale = child.localScale;

                float lenX = bb_board.size.x * _bb_scale.x * 0.5f;
                float lenY = bb_board.size.y * _bb_scale.y * 0.5f;
                float lenZ = bb_board.size.z * _bb_scale.z * 0.5f;

                // The top-right corner is cut back by Box661's width plus Box662's width in x, and
                // by Box661's height minus Box662's height in y. Half extents 50 by 100, Box661 2
                // by 40 and Box662 30 by 2 give lenX_2 = 18 and lenY_2 = 62, a notch over x 18 to
                // 50 and y 62 to 100.
                float lenX_2 = lenX - lgboard_bc.size.x * lgboard_scale.x - ts_scale.x * ts_size.x;//重绘
                float lenY_2 = lenY - lgboard_bc.size.y * lgboard_scale.y + ts_scale.y * ts_size.y;
                float lenZ_2 = lenZ;

                MeshFilter bb_mf = child.GetComponent<MeshFilter>();
                // MeshFilter.mesh gives this filter its own mesh instance, so the rebuild does not
                // touch a shared mesh.
                Mesh _mesh = bb_mf.mesh;

                // Clearing first lets the new vertices be assigned without being checked against
                // the old triangle indices.
                _mesh.Clear();

                // Seven points per face go around the notched outline: along the top to the notch,
                // down and across it, down the right side, along the bottom and up the left.
                // Indices 7 to 13 repeat them on the back face.
                _mesh.vertices = new Vector3[]{
                new Vector3(lenX_2, lenY, lenZ),		//0
                new Vector3(lenX_2, lenY_2, lenZ),		//1
                new Vector3(lenX,  lenY_2,  lenZ),		//2
                new Vector3(lenX,  -lenY, lenZ),		//3
                new Vector3(-lenX, -lenY, lenZ),		//4
                new Vector3( -lenX,  lenY_2, lenZ),		//5
                new Vector3(-lenX, lenY,  lenZ),		//6
                new Vector3(lenX_2, lenY,  -lenZ),		//7
                new Vector3( lenX_2, lenY_2, -lenZ),	//8
                new Vector3(lenX,  lenY_2,  -lenZ),		//9
                new Vector3(lenX,  -lenY, -lenZ),		//10
                new Vector3(-lenX, -lenY,  -lenZ),		//11
                new Vector3(-lenX,  lenY_2, -lenZ),		//12
                new Vector3(-lenX, lenY,  -lenZ),		//13
	        };
                // Triangles index the array above, so any change to the vertex order must be
                // matched here.
                _mesh.triangles = new int[]{
		           13, 6, 7,       7, 6, 0,       8, 0, 1,       0, 8, 7,
		           5, 1, 6,       6, 1, 0,       12, 13, 8,       8, 13, 7,
		           9, 8, 1,       9, 1, 2,       10, 2, 3,       2, 10, 9,
		           3, 11, 10,       11, 3, 4,       4, 6, 11,       11, 6, 13,
		           3, 5, 4,       5, 3, 2,       10, 11, 12,       12, 9, 10
	           };

                // UVs reuse each vertex's x and y, so the texture is laid by position rather than
                // stretched to the board.
                _mesh.uv = new Vector2[]{
                new Vector2(lenX_2, lenY),		//0
                new Vector2(lenX_2, lenY_2),	//1
                new Vector2(lenX,  lenY_2),		//2
                new Vector2(lenX,  -lenY),		//3
                new Vector2(-lenX, -lenY),		//4
                new Vector2( -lenX,  lenY_2),	//5
                new Vector2(-lenX, lenY),		//6
                new Vector2(lenX_2, lenY),		//7
                new Vector2( lenX_2, lenY_2),	//8
                new Vector2(lenX,  lenY_2),		//9
                new Vector2(lenX,  -lenY),		//10
                new Vector2(-lenX, -lenY),		//11
                new Vector2(-lenX,  lenY_2),	//12
                new Vector2(-lenX, lenY),		//13
                };
                // Normals are recomputed because the new geometry carries none.
                _mesh.RecalculateNormals();
            }
        }

    }
    #endregion

    #region 顶柜转角柜
    public static void CornerCutawayCabinetHandle(GameObject obj, AdjustBoard border, float fix)
    {
        GameObject LFP = null;//左地脚板
        GameObject RFP = null;//右地脚板
        GameObject LCP = null;//左角立板
        GameObject RCP = null;//右角立板
        // Matches exact names among direct children only; a name not found leaves its variable
        // null.
        foreach (Transform child in obj.transform)
        {
            if (child.name == "Box013")//左地脚板
            {
                LFP = child.gameObject;
            }
            if (child.name == "Box014")//右地脚板
            {
                RFP = child.gameObject;
            }
            if (child.name == "Box001")//左角立板
            {
                LCP = child.gameObject;
            }
            if (child.name == "Box003")//右角立板
            {
                RCP = child.gameObject;
            }
        }

        BoxCollider cab_bc = obj.GetComponent<BoxCollider>();
        // Uses only the cabinet's own local scale, with no parent factor as in
        // TopBeamCabinetCornerHandle.
        Vector3 cab_scale = obj.transform.localScale;//顶企边柜的Scale

        switch (border)
        {
            // Only the board chosen by border is touched, and the matching child must exist
            // because its components are read.
            case AdjustBoard.LeftFootPlate:
                BoxCollider x = AdjustLFPSpace(fix, LFP, cab_scale, cab_bc);
                break;
            case AdjustBoard.RightFootPlate:
                AdjustRFPSpace(fix, RFP, cab_scale, cab_bc);
                break;
            case AdjustBoard.LeftCornerPlate:
                AdjustLCPSpace(fix, LCP, cab_scale, cab_bc);
                break;
            case AdjustBoard.RightCornerPlate:
                AdjustRCPSpace(fix, RCP, cab_scale, cab_bc);
                break;
        }



    }
    /// <summary>
    /// 调整左地脚板空间
    /// </summary>
    /// <param name="fix">微调的量</param>
    ///<param name="board">左地脚板</param>
    private static BoxCollider AdjustLFPSpace(float fix, GameObject board, Vector3 obj_scale, BoxCollider obj_bc)
    {
        //x坐标+
        BoxCollider lfp_bc = board.GetComponent<BoxCollider>();
        Vector3 lfp_scale = board.transform.localScale;
        Vector3 lfp_bcSize = lfp_bc.size;

        // fix is added to the local x scale factor.
        lfp_scale.x += fix;
        board.transform.localScale = lfp_scale;

        //实质上就是平移坐标
        Vector3 lfp_point = board.transform.position;
        // The cabinet is reached through the collider passed in, so obj_bc must be on the cabinet
        // itself.
        GameObject obj = obj_bc.gameObject;
        // Right-aligns the board with the cabinet's right edge: width 100 and board width 21 give
        // center 50 - 10.5 = 39.5, spanning 29 to 50; only world X changes.
        lfp_point = (obj.transform.position) + (obj.transform.right * (obj_scale.x * obj_bc.size.x * 0.5f - lfp_scale.x * lfp_bc.size.x * 0.5f * obj_scale.x));
        lfp_point.y = board.transform.position.y;
        lfp_point.z = board.transform.position.z;
        board.transform.position = lfp_point;


        return lfp_bc;
    }
    /// <summary>
    /// 调整右地脚板空间
    /// </summary>
    /// <param name="fix">微调的量</param>
    ///<param name="board">右地脚板</param>
    private static BoxCollider AdjustRFPSpace(float fix, GameObject board, Vector3 obj_scale, BoxCollider obj_bc)
    {
        return null;
    }
    /// <summary>
    /// 调整左角立板空间
    /// </summary>
    /// <param name="fix">微调的量</param>
    ///<param name="board">左角立板</param>
    private static BoxCollider AdjustLCPSpace(float fix, GameObject board, Vector3 obj_scale, BoxCollider obj_bc)
    {
        return null;
    }
    /// <summary>
    /// 调整右角立板空间
    /// </summary>
    /// <param name="fix">微调的量</param>
    ///<param name="board">右角立板</param>
    private static BoxCollider AdjustRCPSpace(float fix, GameObject board, Vector3 obj_scale, BoxCollider obj_bc)
    {
        return null;
    }
    #endregion
}
