/*
 * Keeps shared cursor and coordinate state in CoordinateTrans and builds the server request
 * addresses in IUrl. Each IUrl field is a static string assembled once during type initialization.
 * Most of them begin with root, which carries keyID and accesskey as query parameters, so one
 * change there reaches every such request.
 */
using UnityEngine;
using LitJson;
namespace script.common
{
	/// <summary>
	/// A struct with only static fields, so its instances hold nothing; all of this state lives on
	/// the type and is shared by every caller.
	/// </summary>
	public struct CoordinateTrans
	{
		/// <summary>
		/// Starts as an array of three null entries.
		/// </summary>
		public static Texture2D[] cursor = new Texture2D[3];

		public static RectTransform rect;
		public static Camera uiCamera;
		public static Vector2 position;
		public static Texture2D mouseStyle;
		public static EnumList.MouseStyle style;

		/// <summary>
		/// Has no initializer, so it stays null until something assigns it.
		/// </summary>
		public static JsonData json ;


	}
   


    /// <summary>
    /// Fields containing {0} or {1} are templates for string.Format, while fields ending in =
    /// expect the caller to append a value such as a token or an id.
    /// </summary>
    public class IUrl
	{
		#region 登录

        /// <summary>
        /// keyID and accesskey are read only while root is built; every field below copies root's
        /// text at initialization, so assigning new key values later would leave already built
        /// addresses unchanged.
        /// </summary>
        private static string keyID = "YOUR_KEY_ID";//秘钥匙
		private static string accesskey = "YOUR_ACCESS_KEY";//access key
		
		//登录接口
		public static string root = "http://www.designhub.example/index.php?keyid=" + keyID + "&accesskey=" + accesskey + "&";

		//登录注册接口
		public static string regin = root + "controller=sapi&action=register";
		/// <summary>
		/// C# runs static initializers in textual order, so every field built on root must stay
		/// below it; moved above it, a field would start from a null root, which concatenation
		/// treats as empty.
		/// </summary>
		public static string login = root + "controller=sapi&action=login";

		#endregion

		#region 功能

		//获取商家列表接口
		public static string goodscategory = root + "controller=sapi&action=getGoodsCategory&category_id={0}";
		//获取贴图
		public static string GoodsByCate = root + "controller=sapi&action=getGoodsByCate&cid={0}&curpage={1}";
		/// <summary>
		/// Ends with cid= so the category id is appended directly, unlike GoodsByCate, where
		/// string.Format(GoodsByCate, 3, 1) would end in cid=3&amp;curpage=1.
		/// </summary>
		public static string goods_by_cate = root + "controller=sapi&action=getGoodsByCate&cid=";
		//品牌选择列表
		public static string serach = root + "controller=sapi&action=getGoodsList&search[name]=name&search[keywords]={0}";//搜索贴图
		public static string Brand_Serach = root + "controller=sapi&action=getBrandListByGoodsCategoryId";
		//替换贴图的接口
		public static string goods_info = root + "controller=sapi&action=getGoodsInfo&goods_id=";
		//推荐货品
		public static string RecommendGoods = root + "controller=sapi&action=getGoodsList&commend_id=4";

		//色系
		public static string GoodsColor = root + "controller=sapi&action=getGoodsList&color={0}";
		//新贴图
		public static string NewGoods = root + "controller=sapi&action=getGoodsList&bid={0}&color={1}&curpage={2}&commend_id=4";

		#region 衣柜
		//获取贴图列表接口
		public static string yigui_material = root + "controller=sapis&action=materialList&curpage=";
		//获取贴图分类列表接口
		public static string Material_Type = root + "controller=sapis&action=materialCategoryList";
		//通过分类获取货品列表
		public static string Material_Class = root + "controller=sapis&action=materialList&cid={0}&curpage={1}";
		//通过分类ID 获取品牌商品接口 
		public static string GetRalationGoodsByCate = root + "controller=sapi&action=getRalationGoodsByCate&cid={0}&curpage={1}";
		//衣柜结算的时候生成订单接口
		public static string yigui_order = root + "controller=sapis&action=orderDesign";

		//获取品牌列表（关联商品不为空）
		public static string brand_list_goods = root + "controller=sapi&action=brand_list&curpage={0}&cid={1}";
		//获取品牌商品列表接口 ， 当bid传值为0时 获取所有的品牌商品
		public static string brandGoods = root + "controller=sapi&action=getGoodsList&bid=";
		//品牌分类接口
		public static string brandType = root + "controller=sapis&action=getBrandCategory";
        //获取提交渲染的图片接口 
        public static string renderImage = root + "controller=sapi&action=insertOrderImage&order_id=";
        //获取订单下的图片列表 
        public static string orderImageList = root + "controller=sapi&action=orderImageList&order_id=";
		#endregion

		#region

		//服务器返回的订单接口
		public static string backHuxingOrderDeatail = root + "controller=sapi&action=getOrderDetail&token=";
		//保存一个 订单的json
		public static string saveHuxingJson = root + "controller=sapi&action=getOrderAll&token=";
		//结算时的订单的信息
		public static string service = root + "controller=sapi&action=createOrder";
		//小区的数据
		public static string CommunityData = root + "controller=sapis&action=getVillageList&province={0}&city={1}&area={2}";
		//搜索小区的key
		public static string community = root + "controller=sapis&action=getVillageList&key=";
		//ACD需要的两个字段
		public static string HouseCAD = root + "controller=sapis&action=getHouseTypePic&village_id={0}&layout={1}&acreage={2}";
		//选择模板房之前
		public static string TempletHouse = root + "controller=sapi&action=getOrderSeller";
		//房屋类型
		public static string RoomType = root + "controller=sapi&action=getRoomType";//房屋类型
		public static string RoomStyle = root + "controller=sapi&action=getRoomStyle";//获取房屋风格 GetRoomStyle
		//获取省市区
		public static string RegionName = root + "controller=sapi&action=getArea&token={0}&pid={1}";
		//拼砖
		public static string SpellingBrick = root + "controller=sapis&action=orderFloor";

		#endregion

		#region

		//获得我的库房
		public static string MyCollection = root + "controller=sapi&action=getFavoriteData&token=" ;
		//加入我的库房
		public static string AddMyCollection = root + "controller=sapis&action=inFavorite&token={0}&rid={1}";
		//取消我的库房
		public static string CancelMyCollection = root + "controller=sapis&action=outFavorite&token={0}&rid={1}";
		#endregion

		#region

		//获取户型模板接口
		public static string ModelPackageCategoryList = root + "controller=sapis&action=model_package_category_list";
		//获取户型模板列表
		public static string ModelPackageList = root + "controller=sapis&action=model_package_list&cid={0}&curpage={1}";
		//户型模板详情接口
		public static string modelPackageDetail = root + "controller=sapis&action=model_package_detail&id={0}";

		#endregion

		#region 广告位

		//广告位
		public static string AdvertisingSpace = root + "controller=sapis&action=getAdList";
		/// <summary>
		/// Holds the same text as goods_info.
		/// </summary>
		public static string Section = root + "controller=sapi&action=getGoodsInfo&goods_id=";
		#endregion
		//导出
		public static string pay = root + "controller=sapi&action=getSoftAll&token=";
		//投诉
		public static string MakeComplaints = root + "controller=sapi&action=createSuggestion";
		#region 贴图内容详情

		/// <summary>
		/// Takes the material id as its only format argument.
		/// </summary>
		public static string MapPicUrl = root + "controller=sapis&action=materialDetail&id={0}";

		#endregion

        #region 判断pc端登录版本

        /// <summary>
        /// Built without root, so it carries no key parameters; wwwRoot and the page links below
        /// leave them out too, and CommonProblem and ShortcutKey copy HelpList's value, so HelpList
        /// must stay declared above them.
        /// </summary>
        public static string NewPCUrl = "http://download.designhub.example/version/design/pc.json";
		
		#endregion
		#endregion

        #region PC45跳转

        /// <summary>
        /// Takes the token as {0} and the order id as {1}.
        /// </summary>
        public static string BuyFunction = root + "controller=sapi&action=getSoftDetail&token={0}&oid={1}";

        #endregion

	    #region 进入页面跳转链接
		//首页
		public static string wwwRoot = "http://www.designhub.example/index.php?";
        //商品详情
		public static string commodityDetails = wwwRoot + "controller=site&action=products&id={0}";
        //自助帮助列表
		public static string HelpList = wwwRoot + "controller=site&action=help_list";
        //常见问题
		public static string CommonProblem = HelpList;
        //更新日志
		public static string UpdateLog = wwwRoot + "controller=site&action=article&id=2";
        //社区讨论
		public static string CommunityDiscussion = wwwRoot + "controller=site&action=bbs";
        //快捷键表
		public static string ShortcutKey = HelpList;
        //视频教程
		public static string videoCourse = wwwRoot + "controller=site&action=video";

        #endregion
	}
}
