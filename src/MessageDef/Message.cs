/*
 * Plain data carriers for editor handles, sizes, parameters, floor tiles and line attributes, with
 * no behaviour. Each scalar such as width sits beside a Vector2 counterpart, and most carry an
 * arg_onLock flag.
 */
using UnityEngine;
using static YiGuiSystem;
using System.Collections.Generic;
namespace MessageDef
{
    #region 辅助信息

    public class OnEditHandle
    {
        public PartType type;
        public GameObject arg_obj;
        public AnZhuangPosition arg_position;
        public Texture2D arg_rawImg;
        public int arg_angle;
        public Vector2 arg_dist;
        public int arg_id;
        public EditHandleType arg_type;

    }

    public class OnEditorAttribute
    {
        /// <summary>
        /// This starts at -1, while the offground fields of OnOffground and OnYZAttribute start at
        /// 0.
        /// </summary>
        public float offground=-1;
        public bool arg_ison;
        public float width;
        public float depth;
        public float hight;
        public float angle;
        public Vector2 arg_width;
        public Vector2 arg_depth;
        public Vector2 arg_hight;
        public bool arg_onLock;
    }

    public class ParaAttr
    {
        /// <summary>
        /// Created with each instance, so the dictionary is never null initially, and it holds one
        /// ParaName per AdvParameters key.
        /// </summary>
        public Dictionary<AdvParameters,ParaName> attrDic = new Dictionary<AdvParameters,ParaName>();
    }
    public class ParaName
    {
        public AdvParameters arg_parame;
        public int arg_value;
        public Vector2 arg_IntervalValue;
        public bool arg_onLock;
    }
    public class OnOffground
    {
        public float offground;
    }

    public class OnYZAttribute
    {
        public bool arg_ison;
        public float width;
        public float depth;
        public float hight;
        public float angle;
        public float offground;
        public Vector2 arg_width;
        public Vector2 arg_depth;
        public Vector2 arg_hight;
        public Vector2 arg_offground;
        public bool arg_onLock;
    }
    public class OnEditorFloorTile
    {
        public GameObject arg_obj;
        public float arg_x;
        public float arg_y;
        public float arg_angle;
        public bool arg_ison;
        public AlignmentType arg_alignMent;
    }
    public class OnEditorWidthTile
    {
        public GameObject arg_obj;
        public float arg_width;
    }
    public class OnAttr
    {
        public bool arg_ison;
        public List<OnAttrData> arg_AttrData;
        public AttrNameType arg_type;
    }
    public class OnAttrData
    {
        public bool arg_onLock;
        public float arg_value;
        public float arg_maxValue;
        public float arg_minValue;
    }

    public class OnLineAttribute
    {
        public CommIngType arg_type;
        public LineAttribute arg_LineAttr;
        public bool arg_ison;
        public string arg_value;
        public Vector2 arg_SectionValue;
        public bool arg_onLock;
    }

    #endregion 辅助信息
}
