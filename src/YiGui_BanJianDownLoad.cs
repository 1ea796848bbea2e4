/*
 * Loads a cabinet part when its menu item is pressed. The item's GameObject name is a numeric
 * goods id, which is appended to IUrl.goods_info; a progress bar is shown, and the model is built
 * either from inline package JSON or from an encrypted asset bundle. Once built, the object gets a
 * unique name, a disabled OpenGLOutLine, a default off-ground height taken from its layer, and
 * size limits and adaptation flags read from the JSON. It is then recorded as a CabinetInfo in
 * CabinetData.CabinetObjsDic, keyed by its name. Static events report when loadedObj changes, when
 * setup completes and when the pointer is released. While a load runs, mInUI is hooked into
 * SystemEvt.updateEvt and can stop the coroutines.
 */
using DG.Tweening;
using LitJson;
using script.common;
using script.Data;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class YiGui_BanJianDownLoad : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
    /// <summary>
    /// Fired by the loadedObj setter, so listeners receive the new object after a load and also
    /// null when the pointer is released.
    /// </summary>
    public static System.Action<GameObject> LoadedObjEvt;
    /// <summary>
    /// Fired after the size limits are worked out, but before the revoke stack and the CabinetInfo
    /// entry are set up.
    /// </summary>
    public static System.Action<GameObject> LoadedObjCplEvt;
    /// <summary>
    /// Fired on release with the object built by this press, just before loadedObj is cleared.
    /// </summary>
    public static System.Action<GameObject> PointUpEvt;
    /// <summary>
    /// Selection mode saved on press; it is written through OldModel so that isMove is set as well.
    /// </summary>
    public static Define.SelectStatus _oldModel;
    /// <summary>
    /// Set to true on every OldModel write, and nothing in this class sets it back to false.
    /// </summary>
    public static bool isMove;
    /// <summary>
    /// Backing field for Layer; Load uses its own local layer read from the JSON, not this value.
    /// </summary>
    public static int _layer=0;

    private GameObject _loadedObj;   
    private static YiGui_BanJianDownLoad instance = null;

    /// <summary>
    /// Height of the diban-qian child, computed in Load and read by AddAdvParameter; if a model
    /// lacks that child, the value left by an earlier load on this component stays.
    /// </summary>
    private float kickingHeight;
    /// <summary>
    /// Set to 1 when a diban-qian child is found, and never reset to 0 here.
    /// </summary>
    private int isAngularLine;
    private YiGui_BanJianDownLoad () { }

    /// <summary>
    /// On first access, creates a new GameObject carrying this component; components placed in
    /// scenes are never assigned here, so they are not what Instance returns.
    /// </summary>
    public static YiGui_BanJianDownLoad Instance {
        get {
            if (instance == null) {
                instance = new GameObject ( "YiGui_BanJianDownLoad" ).AddComponent<YiGui_BanJianDownLoad> ();
            }

            return instance;
        }
    }

    public static Define.SelectStatus OldModel {
        get { return _oldModel; }
        set {
            _oldModel = value;
            isMove = true;
        }
    }

    public static int Layer { get { return _layer; } set { _layer = value; } }

    /// <summary>
    /// Every assignment, including null, goes through the setter so that LoadedObjEvt fires.
    /// </summary>
    private GameObject loadedObj {
        get { return _loadedObj; }
        set {
            _loadedObj = value;
            if (LoadedObjEvt != null)
                LoadedObjEvt (_loadedObj);
        }
    }

    /// <summary>
    /// Always saves the selection mode and switches to Closet, but starts a download only when
    /// yiGui is OPEN; setting it to CLOSE blocks further presses until mInUI reopens it.
    /// </summary>
    public void OnPointerDown ( PointerEventData data )
    {
        CommonUtils.SetLog ( "OnPointerDown" + gameObject.name );
        OldModel = Define.selectModel;
        Define.selectModel = Define.SelectStatus.Closet;
        if (EnumList.yiGui == EnumList.YiGui.OPEN) {
            EnumList.yiGui = EnumList.YiGui.CLOSE;

            // mInUI must be subscribed before the coroutine starts so that a quick release can
            // stop the load.
            SystemEvt.updateEvt += mInUI;
            YiGuiViewCtr.UpdateDargState ();
            StartCoroutine ( LoadBoard () );
        }
    }

    public void OnPointerUp ( PointerEventData data )
    {
        CommonUtils.SetLog ( "OnPointerUp" + gameObject.name );
        YiGuiViewCtr.UpdateDargState ();
        // Uses Unity's bool check on GameObject, so a destroyed object also counts as absent.
        if (loadedObj) {
            if (PointUpEvt != null)
                PointUpEvt ( loadedObj );
            loadedObj = null;
        }
    }

    /// <summary>
    /// 服务器加载数据
    /// </summary>
    private IEnumerator LoadBoard ()
    {
        // The item's name is appended to the URL and also parsed as an int just below, so a
        // non-numeric name throws FormatException before the request is awaited.
        string src = IUrl.goods_info + gameObject.name;
        WWW www = new WWW ( src );
        GameObject pBar = CommonUtils.LoadProgressbar ( int.Parse ( gameObject.name ) , gameObject.name , "0" );
        // DowningMoveCtr receives the bar through a static field before its component is added.
        DowningMoveCtr.obj = pBar;
        pBar.AddComponent<DowningMoveCtr> ().layer = "1";
        pBar.SetActive ( true );
        yield return www;
        if (www.isDone && www.error == null) {
            // The original request URL and response go to LoadBlock, which swaps the URL for the
            // pc address if there is one.
            StartCoroutine ( LoadBlock ( src , www , pBar ) );
        } else {
            CommonUtils.SetLog ( "服务器加载数据错误____" + www.error );
            Destroy ( pBar );
        }
    }

    /// <summary>
    /// When data contains pc, downloads that URL once only to drive the bar's first child Y scale
    /// from 0 to 1; the response is disposed at the end of the using block, and Load then fetches
    /// the pc URL itself.
    /// </summary>
    private IEnumerator LoadBlock ( string url , WWW www , GameObject pBar )
    {
        JsonData json = LitJson.JsonMapper.ToObject ( www.text );
        Debug.Log (www.text);
        bool isFBX = false;
        if (ReadJSON.ContainsKey ( json [ "data" ] , "pc" )) {
            isFBX = true;
            url = json [ "data" ] [ "pc" ].ToString ();
        }
        if (isFBX) {
            using (WWW _www = new WWW ( url )) {
                // Polls once per frame until the download finishes, and updates the bar's
                // width-to-progress ratio on each pass.
                while (!_www.isDone) {
                    yield return Message_Deal.IEwaitForEndOfFrame;
                    pBar.transform.GetChild ( 0 ).localScale = new Vector3 (1, _www.progress, 1);
                }
                yield return _www;
            }
        }

        // Load always receives the original JSON, whichever branch was taken above.
        yield return Load ( json , pBar );
    }

    private IEnumerator Load ( JsonData jsonObj , GameObject pBar )
    {
        string success = jsonObj[ "code" ].ToString();
        if (success == "100") {   //错误
            CommonUtils.SetLog ( "服务器加载数据错误____code 100____" );
            Destroy ( pBar );
            yield break;
        }       

        JsonData arr = jsonObj [ "data" ] [ "package" ];
        string m_name = string.Empty;
        // Each optional field has a default: name is empty, Placementmethod is "0", layer is 0 and
        // Adaptationobject is empty.
        if (ReadJSON.ContainsKey ( jsonObj [ "data" ] , "name" ))
            m_name = jsonObj [ "data" ] [ "name" ].ToString ();

        string place = "0";
        if (ReadJSON.ContainsKey ( jsonObj [ "data" ] , "Placementmethod" ))
            place = jsonObj [ "data" ] [ "Placementmethod" ].ToString ();

        int layer = 0;
        if (ReadJSON.ContainsKey ( jsonObj [ "data" ] , "layer" ))
        {
            // int.Parse throws if layer is not an integer, and the load then stops with the
            // progress bar still present.
            layer = int.Parse ( jsonObj [ "data" ] [ "layer" ].ToString () );
        }            

        string adaptObject = string.Empty;
        if (ReadJSON.ContainsKey ( jsonObj [ "data" ] , "Adaptationobject" ))
            adaptObject = jsonObj [ "data" ] [ "Adaptationobject" ].ToString ();

        // As in AssetDownloadMgr, an empty package string selects the encrypted bundle path.
        if (arr.ToString () != string.Empty) {
            BoxData pack = ClosetJsonMgr.ParseJsonToData ( arr , m_name,layer.ToString() );
            loadedObj = pack.box;
        } else {
            arr = jsonObj [ "data" ];
            CommonUtils.SetLog ( "判断是否存在字段" );
            if (!ReadJSON.ContainsKey ( arr , "pc" )) {
                Destroy ( pBar );
                yield break;
            }

            WWW www = new WWW ( arr [ "pc" ].ToString () );
            yield return www;
            if (www.error != null) {
                CommonUtils.SetLog ( "服务器加载数据错误____" + www.error );
                Destroy ( pBar );
                yield break;
            }

            // The response bytes are decrypted first and the request disposed afterwards, because
            // the bytes are read from it.
            byte[] newBytes = AESEncryption.AESDecrypt ( www.bytes , CommData.key );
            www.Dispose ();
            AssetBundleCreateRequest bundle = AssetBundle.LoadFromMemoryAsync ( newBytes );
            yield return bundle;


            var objRef = bundle.assetBundle.mainAsset;
            AssetBundle bundleO = bundle.assetBundle;
            // Loads the main asset asynchronously by name as a GameObject before instantiating a
            // copy of it.
            AssetBundleRequest a = bundleO.LoadAssetAsync<GameObject> ( bundleO.mainAsset.name );
            yield return a;
            
            GameObject obj = ( GameObject ) Instantiate ( a.asset );
            ClosetJsonMgr.ParseObjToData ( obj , m_name ,layer.ToString() );
            loadedObj = obj;
            // Unload(false) keeps the instance and its assets but frees the bundle, so the same
            // bundle can be loaded again on the next drag.
            bundle.assetBundle.Unload ( false );
        }

        Destroy (pBar);
        // CabinetObjsDic is keyed by name, so the tick count makes names unique, and slashes,
        // colons and spaces are then removed; for example, "A/B C" with ticks 42 becomes "A/B C42"
        // and then "ABC42".
        loadedObj.name += System.DateTime.Now.Ticks;
        loadedObj.name = loadedObj.name.Replace ( "/" , string.Empty );
        loadedObj.name = loadedObj.name.Replace ( ":" , string.Empty );
        loadedObj.name = loadedObj.name.Replace ( " " , string.Empty );
        // The outline component is added disabled, so nothing is drawn until other code enables
        // it.
        OpenGLOutLine ogl = loadedObj.AddComponent<OpenGLOutLine> ();
        ogl.enabled = false;
        ogl.MGLType = StrokeMgr.GLType.STROKE_RAY_INPUT;
        ogl.CabinetType = StrokeMgr.CabinetType.HOME_CUSTOMIZATION;
        ogl.DrawLineWay = StrokeMgr.DrawLineWay.Vertex;
        // Must run before the OnOffground dispatch and the CabinetInfo setup below, because both
        // read ClosetScale.offGround.
        SetDefaultOffground ( layer );

        SelectionMgr.Instance.couldSelected = true;
        int fixedScale = 0;
        string wLimit = string.Empty;
        string dLimit = string.Empty;
        string hLimit = string.Empty;

        // Layers 86, 87 and 88 skip variable and Sizeinterval, so they keep fixedScale 0 and the
        // default size limits.
        if (layer != 86
            && layer != 87
            && layer != 88) {
            if (ReadJSON.ContainsKey ( jsonObj [ "data" ] , "variable" )) {
                fixedScale = int.Parse ( jsonObj [ "data" ] [ "variable" ].ToString () );
            }

            if (ReadJSON.ContainsKey ( jsonObj [ "data" ] , "Sizeinterval" )) {       //尺寸区间
                string size = jsonObj [ "data" ] [ "Sizeinterval" ].ToString ();
                // Sizeinterval separates its fields with semicolons, so they are replaced with
                // commas to make valid JSON; for example, {"x":"100-600";"y":"300-800"} parses
                // once ';' becomes ','.
                JsonData sizeData = LitJson.JsonMapper.ToObject ( size.Replace ( ";" , "," ) );
                if (ReadJSON.ContainsKey ( sizeData , "x" ))
                    wLimit = sizeData [ "x" ].ToString ();
                if (ReadJSON.ContainsKey ( sizeData , "y" ))
                    dLimit = sizeData [ "y" ].ToString ();
                if (ReadJSON.ContainsKey ( sizeData , "z" ))
                    hLimit = sizeData [ "z" ].ToString ();     
            }
        }

        // Each limit is a "min-max" pair; an empty or malformed string splits into a single
        // element and keeps the defaults below.
        string[] wArr = wLimit.Split ( '-' );
        string[] dArr = dLimit.Split ( '-' );
        string[] hArr = hLimit.Split ( '-' );

        float wMin = 0.2f;
        float wMax = 2400;
        float dMin = 0.2f;
        float dMax = 4800;
        float hMin = 0.2f;
        float hMax = 2400;
        // Depth and height ranges are read only when the width range has two parts, so a bad width
        // leaves all three at their defaults; float.Parse throws on non-numeric parts.
        if (wArr.Length == 2)
        {
            wMin = float.Parse(wArr[0]);
            wMax = float.Parse(wArr[1]);
            if (dArr.Length == 2)
            {
                dMin = float.Parse(dArr[0]);
                dMax = float.Parse(dArr[1]);
            }
            if (hArr.Length == 2)
            {
                hMin = float.Parse(hArr[0]);
                hMax = float.Parse(hArr[1]);
            }
        }

        int wAdapt = 0;
        int hAdapt = 0;
        int dAdapt = 0;
        // Adaptationobject is a comma-separated list in which "1", "2" and "3" set wAdapt, dAdapt
        // and hAdapt to that number; for example, "1,3" gives wAdapt 1, dAdapt 0 and hAdapt 3, and
        // other entries are ignored.
        string[] adapt = adaptObject.Split ( ',' );
        foreach (string str in adapt) {
            if (str == "1")
                wAdapt = int.Parse ( str );
            if (str == "2")
                dAdapt = int.Parse ( str );
            if (str == "3")
                hAdapt = int.Parse ( str );
        }

        Debug.Log ( "wAda: " + wAdapt + " dAda: " + dAdapt + " hAda: " + hAdapt );

        if (LoadedObjCplEvt != null)
            LoadedObjCplEvt ( loadedObj );

        //厨柜必须赋予该组件 - 撤销功能
        Alchemy.ClosetTools.AddRevokeStack ( loadedObj );

        //获取柜体 脚底板 Y轴 缩放值
        foreach (Transform trans in loadedObj.transform) {
            //获取柜体子集 脚底板 Y轴 缩放值
            if (trans.name.Equals ( "diban-qian" )) {

                // Expects a BoxCollider on the diban-qian child; GetComponent returns null
                // otherwise, and reading its size below then throws.
                BoxCollider bx = trans.GetComponent<BoxCollider> ();

                float parentYSca = trans.localScale.y;

                float bxYSize = bx.size.y;

                float objParentYSca = loadedObj.transform.localScale.y;

                // The effective height is the child's Y scale times the collider's Y size times
                // the cabinet's Y scale; for example, 0.5 × 0.2 × 1 = 0.1, which AddAdvParameter
                // stores as 100.
                float value = ( parentYSca * bxYSize ) * objParentYSca;

                kickingHeight = value;
                isAngularLine = 1;
            }
        }

        // Broadcasts the off-ground value set by SetDefaultOffground for this layer.
        GameMessage<MessageDef.OnOffground>.Dispatch ( new MessageDef.OnOffground () {
            offground = ClosetScale.offGround
        } );

        // The root is expected to carry a BoxCollider, whose size and center are stored in
        // CabinetInfo.
        BoxCollider bc = loadedObj.GetComponent<BoxCollider>();
        // Because of the tick suffix a repeated key is unlikely; when one does exist, only its
        // offground is reset to 0 and none of the new settings are stored.
        if (!CabinetData.CabinetObjsDic.ContainsKey ( loadedObj.name )) {
            CabinetInfo cabinetInfo = new CabinetInfo ();

            cabinetInfo.bc_size = bc.size;
            cabinetInfo.bc_center = bc.center;

            cabinetInfo.layer = layer;
            cabinetInfo.isAutoFixed = true;
            cabinetInfo.thisObj = loadedObj;
            cabinetInfo.fixedScale = fixedScale;
            cabinetInfo.placeMethod = int.Parse ( place );
            cabinetInfo.offground = ClosetScale.offGround;
            cabinetInfo.wAdapt = wAdapt;
            cabinetInfo.dAdapt = dAdapt;
            cabinetInfo.hAdapt = hAdapt;
            cabinetInfo.xScale = loadedObj.transform.localScale.x;
            cabinetInfo.yScale = loadedObj.transform.localScale.y;
            cabinetInfo.zScale = loadedObj.transform.localScale.z;
            cabinetInfo.wMin = wMin;
            cabinetInfo.wMax = wMax;
            cabinetInfo.dMin = dMin;
            cabinetInfo.dMax = dMax;
            cabinetInfo.hMin = hMin;
            cabinetInfo.hMax = hMax;
            // Must come after the diban-qian loop, because the single-unit branch reads
            // kickingHeight and isAngularLine.
            cabinetInfo.paraAttribute = AddAdvParameter ( loadedObj.name );

            foreach (Transform childT in loadedObj.transform) {
                // childScale is keyed by instance ID, so its entries match only these child
                // objects within the current session.
                int insId = childT.GetInstanceID ();
                cabinetInfo.childScale.Add ( insId , childT.localScale );
            }

            CabinetData.CabinetObjsDic.Add ( loadedObj.name , cabinetInfo );
        } else {
            CabinetData.CabinetObjsDic [ loadedObj.name ].offground = 0;
        }
    }

    /// <summary>
    /// Picks a parameter set by testing substrings of the name in order, so the first matching
    /// branch wins and a name matching none gets an empty ParaAttr. Every entry starts at value 0
    /// with a zero interval, except kickingHeight and angularLine in the second branch.
    /// </summary>
    private MessageDef.ParaAttr AddAdvParameter ( string name ) {
        MessageDef.ParaAttr paraAttr = new MessageDef.ParaAttr ();

        if (name.Contains ( "框架" )) {
            MessageDef.ParaName par = new MessageDef.ParaName (){
                    arg_value = 0,
                    arg_IntervalValue = new Vector2 (),
                    arg_parame = MessageDef.AdvParameters.sideState
                };
            paraAttr.attrDic.Add ( MessageDef.AdvParameters.sideState , par );

            MessageDef.ParaName par_02 = new MessageDef.ParaName (){
                    arg_value = 0,
                    arg_IntervalValue = new Vector2 ( 0f , 0f ),
                    arg_parame = MessageDef.AdvParameters.adjustableInLeftSide
                };

            paraAttr.attrDic.Add ( MessageDef.AdvParameters.adjustableInLeftSide , par_02 );

            MessageDef.ParaName par_03 = new MessageDef.ParaName (){
                    arg_value = 0,
                    arg_IntervalValue = new Vector2 ( 0f , 0f ),
                    arg_parame = MessageDef.AdvParameters.adjustableInRightSide
                };
            paraAttr.attrDic.Add ( MessageDef.AdvParameters.adjustableInRightSide , par_03 );

            MessageDef.ParaName par_04 = new MessageDef.ParaName (){
                    arg_value = 0,
                    arg_IntervalValue = new Vector2 ( 0f , 0f ),
                    arg_parame = MessageDef.AdvParameters.lowerCabinetHeight
                };

            paraAttr.attrDic.Add ( MessageDef.AdvParameters.lowerCabinetHeight , par_04 );

            MessageDef.ParaName par_05 = new MessageDef.ParaName (){
                    arg_value = 0,
                    arg_IntervalValue = new Vector2 ( 0f , 0f ),
                    arg_parame = MessageDef.AdvParameters.topSealHeight
                };

            paraAttr.attrDic.Add ( MessageDef.AdvParameters.topSealHeight , par_05 );

            MessageDef.ParaName par_06 = new MessageDef.ParaName (){
                    arg_value = 0,
                    arg_IntervalValue = new Vector2 ( 0f , 0f ),
                    arg_parame = MessageDef.AdvParameters.cushionStructure
                };

            paraAttr.attrDic.Add ( MessageDef.AdvParameters.cushionStructure , par_06 );

            MessageDef.ParaName par_07 = new MessageDef.ParaName (){
                    arg_value = 0,
                    arg_IntervalValue = new Vector2 ( 0f , 0f ),
                    arg_parame = MessageDef.AdvParameters.leftColumn
                };

            paraAttr.attrDic.Add ( MessageDef.AdvParameters.leftColumn , par_07 );

            MessageDef.ParaName par_08 = new MessageDef.ParaName (){
                    arg_value = 0,
                    arg_IntervalValue = new Vector2 ( 0f , 0f ),
                    arg_parame = MessageDef.AdvParameters.rightColumn
                };
            paraAttr.attrDic.Add ( MessageDef.AdvParameters.rightColumn , par_08 );

            MessageDef.ParaName par_09 = new MessageDef.ParaName (){
                    arg_value = 0,
                    arg_IntervalValue = new Vector2 ( 0f , 0f ),
                    arg_parame = MessageDef.AdvParameters.bothOfHeight
                };
            paraAttr.attrDic.Add ( MessageDef.AdvParameters.bothOfHeight , par_09 );

            MessageDef.ParaName par_10 = new MessageDef.ParaName (){
                    arg_value = 0,
                    arg_IntervalValue = new Vector2 ( 0f , 0f ),
                    arg_parame = MessageDef.AdvParameters.bothOfDepth
                };
            paraAttr.attrDic.Add ( MessageDef.AdvParameters.bothOfDepth , par_10 );

            MessageDef.ParaName par_11 = new MessageDef.ParaName (){
                    arg_value = 0,
                    arg_IntervalValue = new Vector2 ( 0f , 0f ),
                    arg_parame = MessageDef.AdvParameters.topCabHeight
                };
            paraAttr.attrDic.Add ( MessageDef.AdvParameters.topCabHeight , par_11 );

        } else if (name.Contains ( "单元柜" )) {
            // Converts metres to thousandths with rounding; for example, a kickingHeight of 0.1
            // gives 100.
            MessageDef.ParaName par_13 = new MessageDef.ParaName (){
                    arg_value = System.Convert.ToInt32 ( kickingHeight * 1000 ),   //踢脚线高度
                    arg_IntervalValue = new Vector2 ( 0f , 0f ),
                    arg_parame = MessageDef.AdvParameters.kickingHeight
                };
            paraAttr.attrDic.Add ( MessageDef.AdvParameters.kickingHeight , par_13 );

            MessageDef.ParaName par_14 = new MessageDef.ParaName (){
                    arg_value = isAngularLine,
                    arg_IntervalValue = new Vector2 ( 0f , 0f )
                };
            par_14.arg_parame = MessageDef.AdvParameters.angularLine;
            paraAttr.attrDic.Add ( MessageDef.AdvParameters.angularLine , par_14 );

            MessageDef.ParaName par_backplane = new MessageDef.ParaName()
            {
                arg_value = 0, 
                arg_IntervalValue = new Vector2(0f, 0f),
                arg_parame = MessageDef.AdvParameters.backplane
            };
            paraAttr.attrDic.Add ( MessageDef.AdvParameters.backplane , par_backplane );

        }else if (name.Contains ( "开门" )) {
            MessageDef.ParaName par_43 = new MessageDef.ParaName (){
                    arg_value = 0,
                    arg_IntervalValue = new Vector2 ( 0f , 0f ),
                    arg_parame = MessageDef.AdvParameters.kickingHeight
                };
            paraAttr.attrDic.Add ( MessageDef.AdvParameters.kickingHeight , par_43 );

            MessageDef.ParaName par_56 = new MessageDef.ParaName () {
                arg_value = 0,
                arg_IntervalValue = new Vector2 ( 0f , 0f ),
                arg_parame = MessageDef.AdvParameters.angularLine
            };
            paraAttr.attrDic.Add ( MessageDef.AdvParameters.angularLine , par_56 );

        } else if (name.Contains ( "双门" ) || name.Contains ( "双开" )) {
            MessageDef.ParaName par_17 = new MessageDef.ParaName (){
                    arg_value = 0,
                    arg_IntervalValue = new Vector2 ( 0f , 0f ),
                    arg_parame = MessageDef.AdvParameters.cornorCutWidth
                };
            paraAttr.attrDic.Add ( MessageDef.AdvParameters.cornorCutWidth , par_17 );

            MessageDef.ParaName par_18 = new MessageDef.ParaName (){
                    arg_value = 0,
                    arg_IntervalValue = new Vector2 ( 0f , 0f ),
                    arg_parame = MessageDef.AdvParameters.cornorCutDepth
                };

            paraAttr.attrDic.Add ( MessageDef.AdvParameters.cornorCutDepth , par_18 );

            MessageDef.ParaName par_43 = new MessageDef.ParaName (){
                    arg_value = 0,
                    arg_IntervalValue = new Vector2 ( 0f , 0f ),
                    arg_parame = MessageDef.AdvParameters.kickingHeight
                };
            paraAttr.attrDic.Add ( MessageDef.AdvParameters.kickingHeight , par_43 );

            MessageDef.ParaName par_54 = new MessageDef.ParaName (){
                    arg_value = 0,
                    arg_IntervalValue = new Vector2 ( 0f , 0f ),
                    arg_parame = MessageDef.AdvParameters.angularLine
                };
            paraAttr.attrDic.Add ( MessageDef.AdvParameters.angularLine , par_54 );
        }

        return paraAttr;
    }

    /// <summary>
    /// Layers not listed here, 86 included, leave ClosetScale.offGround at whatever value the
    /// previous load set.
    /// </summary>
    private void SetDefaultOffground ( int layer ) {
        //悬挂柜
        if (layer == 81 || layer == 80) {
            ClosetScale.offGround = 0;
        } else if (layer == 82)  //地柜
          {
            ClosetScale.offGround = 2000;
        } else if (layer == 83)   //矮柜
          {
            ClosetScale.offGround = 100;
        } else if (layer == 84)   //高柜
          {
            ClosetScale.offGround = 1700;
        } else if (layer == 85)   //组合板 不做任何处理
          {
            // The GroupBoard tag must be defined in the project's tag list, or Unity raises an
            // error when it is assigned.
            loadedObj.tag = "GroupBoard";
        } else if (layer == 86)   //顶板
          {
        }
    }

    /// <summary>
    /// Runs on every update while a load is pending. It reopens yiGui and unsubscribes as soon as
    /// CheckGuiRaycastObjects returns false, leaving the load running; if the left button is
    /// released while it is still true, it also stops every coroutine on this component.
    /// </summary>
    private void mInUI ()
    {
        if (!ShareFunction.CheckGuiRaycastObjects ()) {
            EnumList.yiGui = EnumList.YiGui.OPEN;
            SystemEvt.updateEvt -= mInUI;
        }        
        else if (Input.GetMouseButtonUp(0))
        {
            EnumList.yiGui = EnumList.YiGui.OPEN;
            StopAllCoroutines ();
            SystemEvt.updateEvt -= mInUI;
        }


    }


}
