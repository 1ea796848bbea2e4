/*
 * The payloads of the messages sent through GameMessage<T>. Each is a plain record: the sender
 * fills the public fields, every listener of that type reads them. The names (arg_viewTypee,
 * arg_texrure, arg_legth …) are the ones the senders and listeners use.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace MessageDef
{
    #region 视图与状态

    /// <summary> The view changed (sent by Mess.OnViewState). </summary>
    public class OnViewState { public EnumList.ViewType arg_viewTypee; }

    /// <summary> Region cutting started (true) or ended (false). </summary>
    public class OnCutting { public bool arg_ison; }

    /// <summary>
    /// The only payload here whose fields use the m_ prefix instead of arg_.
    /// </summary>
    public class OnRulerScale { public bool m_ison; public Vector3 m_po; }

    public class OnProgress { public float arg_progressRate; }

    public class UnitNavIson { public bool arg_ison; }

    public class OnTagTogg { public Toggle arg_togg; }

    /// <summary>
    /// Carries a CommIngType value, the same enum type that IsCommTexture uses for its tab.
    /// </summary>
    public class IsTag { public CommIngType m_IngType; }

    /// <summary>
    /// Pairs a flag with a MainState value.
    /// </summary>
    public class IsTagType { public bool arg_flag; public MainState m_State; }

    /// <summary>
    /// Has no fields: receiving the message type is the whole signal, as with IsBtnInter,
    /// IsCleanYGSearch, OnResetMedalion and OnDestroyMedalion.
    /// </summary>
    public class OnPanelchange { }

    public class IsBtnInter { }

    public class OnChangeFloor { public string arg_str; public int arg_index; }

    public class OnRoomName { public string arg_name; }

    /// <summary>
    /// Carries the index, the name and a GetRegion value together, so a listener reads all three
    /// from one message.
    /// </summary>
    public class OnChangeCity { public int arg_index; public string arg_name; public EnumList.GetRegion arg_regin; }

    public class IsRenderPoto
    {
        public EnumList.IsPotoState arg_potoState;
        public EnumList.IsJiSuSize arg_jisuSize;
        public EnumList.IsPotoSize arg_potoSize;
    }

    #endregion

    #region 商品与材质

    public class IsModel { public GameObject arg_obj; }

    /// <summary>
    /// Holds JsonData and an array as references: every listener sees the sender's objects, not
    /// copies.
    /// </summary>
    public class IsData { public EnumList.OnGoodsClass arg_type; public JsonData arg_Data; public string[] arg_str; }

    public class IsArgData { public JsonData arg_jsonData; }

    public class IsBrand { public string arg_id; }

    public class IsCleanYGSearch { }

    /// <summary> A catalogue texture was picked for the current tab. </summary>
    public class IsCommTexture { public CommIngType arg_Type; public Texture arg_texture; public string arg_id; }

    public class OnProductAttr { public float arg_value; public string arg_str; }

    public class OnYZAttributeDrag { public bool arg_ison; public int arg_id; }

    public class OnTiHuanMaterialMat { public Material arg_mat; }

    public class OnMaterialPart { public string arg_key; public int arg_id; public Material arg_mat; public GameObject arg_obj; }

    public class OnFloorMaterial { public RawImage arg_RawImg; }

    /// <summary>
    /// The list is passed by reference, so changing it affects the sender and every listener.
    /// </summary>
    public class OnReMaterial { public GameObject arg_obj; public List<Texture> arg_texture; }

    /// <summary>
    /// Has the same fields as OnProgrammeBoDaXian; only the message type tells the two apart.
    /// </summary>
    public class OnProgrammeType { public ProgramMapType arg_type; public Texture2D arg_texrure; }

    public class OnProgrammeBoDaXian { public ProgramMapType arg_type; public Texture2D arg_texrure; }

    /// <summary>
    /// Its one field is named po, with neither prefix.
    /// </summary>
    public class OnParquet { public Vector2 po; }

    public class OnResetMedalion { }

    public class OnDestroyMedalion { }

    #endregion

    #region 户型与柜体

    /// <summary>
    /// Carries both the new and the old integer value along with two EdEdge references.
    /// </summary>
    public class OnEditorInput { public int arg_newValue; public int arg_oldValue; public EdEdge arg_edg0; public EdEdge arg_edg1; }

    /// <summary>
    /// The value travels as a string, not a number.
    /// </summary>
    public class IsConvexValue { public ConvexType arg_type; public string arg_value; public GameObject arg_obj; }

    /// <summary>
    /// Three integer sizes: arg_legth, arg_hegiht and arg_depht.
    /// </summary>
    public class OnwallAttr { public int arg_legth; public int arg_hegiht; public int arg_depht; }

    /// <summary>
    /// Bundles a PartType, an AttrType and an AttrData in one message.
    /// </summary>
    public class PartAttrStruct { public PartType arg_partType; public AttrType arg_attrType; public AttrData arg_attr; }

    public class OnTaimainData { public int arg_id; public AttrType arg_type; }

    public class OnIsHandle { public bool arg_ison; }

    public class OnIsHandPoDir { public bool arg_ison; }

    public class OnEditorAttributeDrag { public bool arg_ison; }

    public class OnEditeDefine { public Define.DefaultType arg_type; }

    #endregion
}
