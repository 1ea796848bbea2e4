/*
 * Holds the editor's shared mode state as public static fields on EnumList, each typed by one of
 * its nested enums, so any code reads and changes the current view, draw, selection or render mode
 * directly without an instance. Fields without an initializer start at their enum's first member,
 * because a C# enum's default value is zero. TipsData copies six values out of a LitJson object
 * into strings. Factroy builds a T by reflection and then calls one of its methods by name.
 */
using UnityEngine;

public class EnumList
{
    #region public static enum


    /// <summary>
    /// There is no initializer, so this starts as LOGIN, the zero member of EngineType; likewise
    /// mType starts as TwoD and mPanelType as none.
    /// </summary>
    public static EngineType m_EngineState;

    public static IsPotoState mIsPotoState;
    public static IsJiSuSize mIsJiSuSize;
    public static IsPotoSize mIsPotoSize;
    public static BtnStatus mBtnStatus;

    public static PanelType mPanelType;
    public static ViewType mType;
    /// <summary>
    /// Starts at None, the last DrawType member (value 3), and not at the zero default Free.
    /// </summary>
    public static DrawType _drawType = DrawType.None;
    public static MouseRelese relese = MouseRelese.NO;
    public static TiHuanMaterial tihuan = TiHuanMaterial.NO;
    public static SelectModel selectState = SelectModel.NO;
    public static ViewTex _viewTex = ViewTex.NO;
    public static MouseRight _mouseRight = MouseRight.no;
    public static Xuanzhuan _xuanzhaun = Xuanzhuan.None;
	//显示材质贴图库的
	public static OnGoodsClass onGoodsClss = OnGoodsClass.getPipai;
	public static IsDel m_isDel = IsDel.huxing_jiegou;
	public static AlignmentType m_IsAlignment = AlignmentType.LeftUp;
	/// <summary>
	/// Starts at none, which is the last CabinetsShow member (value 5) and not the type's zero
	/// value Cabinets.
	/// </summary>
	public static CabinetsShow m_yiguiBodyIsShow= CabinetsShow.none;

	public static YiGui yiGui;

	public static YiGuiView yiGuiView = YiGuiView.SanD;
    public static PayProjec payProject;

	public static RenderType _renderType;

	//render
	public static BranBtnLoadMode _branBtnLoadMode;
	public static RenderLightMode _renderLightMode;
    public static OnHovel onHovel;
	public static IsXian OnIsXian;
	public static IsWall OnIsWall;
	public static Shannumber m_Shannumber ;
	public static JiaocuoType m_JiaocuoType;
	public static Highlight _highlight;
	//默认相机是那种材质
	public static IsCameraColor m_IsCameraColor;
	public static MainState m_mainState;
	public static CommIngType m_commType;
	public static ClassificationID Classification;

    #endregion

    #region public enum

    /// <summary>
    /// Member values run from 0 for two up to 4 for six, so each stored integer is the named count
    /// minus two.
    /// </summary>
    public enum Shannumber
    {
        two,
        three,
        four,
        five,
        six,
    }
    public enum Highlight
    {
        none,
        pointHighlight,
        lineHighlight,
    }
	public enum JiaocuoType
	{
		InCross,
		MirrorCross
	}
	
	public enum IsCameraColor
	{
		none,
		normal,
		tihuan,
	}
	public enum IsWall
	{
		none,
		commWall,
		bearingWall,
		lowWall,

	}
	public enum IsXian
	{
		none,
		jiaoxian,
		dingxian,
		waterTank,
		cookingBench,
		TaiMian,
		YiMen,

	}

	public enum YiGuiView
	{
		none,
		SanD,
		Top,
		Front,
	}
	public enum YiGui
    {
        OPEN,
        CLOSE,
    }

    //文件模式
    public enum ViewType
    {
        /// <summary>
        /// QuickKeyCtr sends model tool shortcuts only while mType is ThreeD or Free, never in TwoD
        /// or Top.
        /// </summary>
        TwoD,
        Top,
        ThreeD,
        Free,
    }
	#region Modelordom
	public enum ModelOrCombination
	{
		none,
		ModelLibrary,
		CombinationLibrary,
	}
	#endregion
    //模式
    public enum DrawType
    {
        Free,
        Split,
        Move,
        None,
    }
	//贴图选择
	public enum OnGoodsClass
	{
		none,
		getPipai,
		getColor,
		getRoomStyle,
		getRoomType,
		getCity,
        getChoiceEstate,
		getSearch,
	}

	public enum PanelType
	{
		none,
		linmoTu,
		CAD,
	}

    //释放模式
    public enum MouseRelese
    {
        YES,
        NO,
    }
	
	public enum SelectModel
	{
		YES,
		NO,
	}
   
    //替换材质
    public enum TiHuanMaterial
    {
        YES,
        NO,
    }
    //左右连柜
    public enum IsDel
    {
		none,
        huxing_jiegou,
        yingzhuan_del,
		yg_shengcheng,
    }

    //贴图选择  
    public enum ViewTex
    {
        YES,
        NO,
    }

    //right模式
    public enum MouseRight
    {
        yes, no
    }

    //选中物体后的旋转模式
    public enum Xuanzhuan
    {
        DragUp,
        DragRotation,
        None,
    }



	public enum CabinetsShow{
		Cabinets ,
		wall ,
		doorsAndWindows ,
		ceiling ,
		furniture ,
		none ,
	}
	public enum OnHovel
	{
		yes,
		no
	}

	public enum RenderLightMode
	{
		Day_6500K,
		Day_5500K,
		Day_4000K,
		Night_6500K,
		Night_4000K,
		custom
	}

	public enum BranBtnLoadMode
	{
		Brand,
		Goods,
		search
	}

	//导出时用的
	public enum PayProjec
	{
		NONE,
		YiGui,
		XiTong,
		YingZhuang,
		Wall,
		Floor,
		TileEidtor,
		ChuGui,
		MVR,
		
	}
	//渲染方式
	public enum RenderType
	{
		Normal,
		Top,
		VR
	}

	public enum BtnStatus
	{
		none,
		normal,
		enter,
		exit,
		disable,
	}

	public enum ClickTimes
	{
		zero,
		once,
		twice,
	}

	public enum DkmMainTex
	{
		tex_left,
		tex_right,
	}

	public enum DoorRotalType
	{
		Move,
		Rotal,
	}

	public enum EngineType
	{
		LOGIN,
		REGISTER,
		Main,
	}

	public enum GetRegion
	{
		none,
		province,
		city,
		area,
	}

	public enum IsDirection
	{
		Top,
		Bottom,
		Left,
		Right,
		forward,
		after,
	}

	public enum IsDrawingPoint
	{
		none,
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	public enum IsJiSuSize
	{
		M800_600,
		M1600_1200,
		M2048_1536,
		M3200_2400,
	}

	/// <summary>
	/// Shares member names with IsJiSuSize but shifted by one (M800_600 is 0 there and 1 here), so
	/// converting between the two must go by name and not by casting the integer.
	/// </summary>
	public enum IsPotoSize
	{
		M400_300,
		M800_600,
		M1600_1200,
		M2048_1536,
		M3200_2400,
	}

	public enum IsPotoState
	{
		jisu,
		poto,
	}

	public enum JzAttr
	{
		leftImmovable,
		rightImmovable,
		backImmovable,
		frontImmovable,
		bottomImmovable,
		topImmovable,
	}

	public enum JzSurface
	{
		LRsurface,
		FBsurface,
		UDsurface,
	}

	/// <summary>
	/// CoordinateTrans.style in script.common holds the current member of this enum.
	/// </summary>
	public enum MouseStyle
	{
		Draw,
		Drag,
		Tex,
		Wait,
		Move,
		None,
	}

	public enum PointState
	{
		none,
		IsGround,
		IsWall,
	}

    public class TipsData
    {
        public string m_id = string.Empty;
        public string m_name = string.Empty;
        public string m_business = string.Empty;
        public string m_size = string.Empty;
        public string m_price = string.Empty;
        public string m_img ;
      
        /// <summary>
        /// With null input every string field keeps its empty value and m_img stays null; otherwise
        /// all six keys are read unconditionally, so the object must carry id, name, seller_id,
        /// size, sell_price and img, and each is stored as its ToString text.
        /// </summary>
        public TipsData(LitJson.JsonData m_jsonData)
        {
            if (m_jsonData != null)
            {
                m_id = m_jsonData["id"].ToString();
                m_name = m_jsonData["name"].ToString();
                m_business = m_jsonData["seller_id"].ToString();
                m_size = m_jsonData["size"].ToString();
                m_price = m_jsonData["sell_price"].ToString();
                m_img = m_jsonData["img"].ToString();
            }

        }
    }

	#region 拖拽边界点    
	public enum Axis  
	{
		X,
		Y,
		Z,
		XY
	}
    #endregion
    #endregion
}
public class Factroy
{
    /// <summary>
    /// Creates a fresh T through Activator with nonPublic set, so a private parameterless
    /// constructor is accepted, then searches public and non-public, instance and static methods
    /// for funcName. If nothing matches, the object is still constructed but no method runs; if one
    /// matches, it runs on that object with arg as its argument list (null meaning none) and its
    /// return value is dropped. QuickKeyCtr.DelKey uses this to call JieGouAddHole.RomeListElm on a
    /// throwaway instance.
    /// </summary>
    public static void CreateInstance<T>(string funcName, object[] arg = null)
    {
        System.Type t = typeof(T);
        object o = System.Activator.CreateInstance(t, true);
        System.Reflection.MethodInfo mMethodInfo = t.GetMethod(funcName, System.Reflection.BindingFlags.Instance |  //使用实例
                                                                         System.Reflection.BindingFlags.Static |
                                                                         System.Reflection.BindingFlags.NonPublic |
                                                                         System.Reflection.BindingFlags.Public);
        if (mMethodInfo != null)
        {
            mMethodInfo.Invoke(o, arg);
        }
    }
}
