/*
 * Drives the render workflow of the design scene. The slide-out panel (xuanRanPanelAnim) prepares
 * a RenderCtrl for the current rooms and ceiling light fixtures, then opens the render window
 * through RenderSet. RenderSet configures cameras, lights and the output size, renders, and closes
 * the window after a timed delay. RenderTexList fills a scrolling grid with the order's rendered
 * images and runs a full-screen viewer with scale animations. DropDowns handles a small selection
 * list in the render UI, and IPgpsPos turns a public IP location lookup into a province and city
 * callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using LitJson;
using Newtonsoft.Json;
using script.common;
using script.loginRegister;
using AnalyticGeometry2D;
using script;

/// <summary>
/// 渲染窗口唤起管理类
/// </summary>
public class RenderSet : MonoBehaviour
{
    /// <summary>
    /// Only position and rotation are kept here; PreRenderSet recomputes them each time from the
    /// room centre.
    /// </summary>
    public static Vector3 topCamPos;  //顶视图的位置 每次都实例化新顶视图失败  故用于先存储位置信息
    public static Quaternion topcamRot;

    public static float renderCamHeight = 1.6f;
    public static Quaternion renderCamRot = Quaternion.identity;
    /// <summary>
    /// Reused across openings but destroyed by CloseRenderPanel; Unity's overloaded == makes a
    /// destroyed camera compare equal to null, so the next PreRenderSet instantiates a fresh one.
    /// </summary>
    public static Camera renderTopCam;

    /// <summary>
    /// Set by PreRenderSet, so Rendering and EnterVR must only run after CreateRenderPlane.
    /// </summary>
    static RenderCtrl renderCtrl;

    /// <summary>
    /// Default 800x600; replaced only by OnResolutionChange and read when Rendering allocates the
    /// output texture.
    /// </summary>
    static Vector2 renderTexSize = new Vector2(800, 600);	//渲染图尺寸大小
    /// <summary>
    /// JPEG quality on the usual 0–100 scale.
    /// </summary>
    public static int jpgQuality = 99;//存储的图片质量
    public static bool saveToLocal = false; // 该变量为True时直接导出
    /// <summary>
    /// When true, Rendering shows a local test texture instead of finishing and uploading, and
    /// CloseRenderPanel leaves the camera as it is.
    /// </summary>
    public static bool testModel = false; // 测试模式

    #region 渲染面板初始启动调用方法
    //渲染前启动面板
    public static void CreateRenderPlane()
    {
        Debug.Log("CreateRenderPlane");
        // The subscription lasts until CloseRenderPanel removes it, so size messages only change
        // renderTexSize while the window is open.
        GameMessage<MessageDef.IsRenderPoto>.msgHandler += OnResolutionChange;

        // PreRenderSet finds the "rendCtrl" object that xuanRanPanelAnim.InitialRender creates, so
        // the panel must have been initialised first.
        PreRenderSet();
        CommInter.OnOpenWindow(PanelName.UIRender);
    }
    ///  <summary>
    ///  关闭渲染面板
    /// </summary>
    public static void CloseRenderPanel()
    {
        // Cleared here as well as in OnRendClicked, so every closing path resets the flag.
        xuanRanPanelAnim.isCreateRenderingPanel = false;
        Debug.Log("CloseRenderPanel");
        GameMessage<MessageDef.IsRenderPoto>.msgHandler -= OnResolutionChange;

        ModelSelect.UnSelect();

        CommInter.OnCloseWindow(PanelName.UIRender);
        // Destroying the camera forces PreRenderSet to instantiate a new one the next time the
        // window opens.
        if (renderTopCam) GameObject.Destroy(renderTopCam.gameObject);

        // In test mode the camera keeps its test target texture after closing.
        if (testModel == false)
        {
            RenderCtrl.RestoreCamera();
        }
    }

    /// <summary>
    /// 渲染图片尺寸切换 参数接收：jpg分辨率/图片尺寸
    /// </summary>
    /// <param name="arg"></param>
    public static void OnResolutionChange(MessageDef.IsRenderPoto arg)
    {
        // "jisu" requests use a separate size enum without the 400x300 option; any value matching
        // no case leaves the previous size in place.
        if (arg.arg_potoState == EnumList.IsPotoState.jisu)
        {
            Debug.Log(arg.arg_jisuSize);
            switch (arg.arg_jisuSize)
            {
                case EnumList.IsJiSuSize.M800_600:
                    renderTexSize = new Vector2(800, 600);
                    break;
                case EnumList.IsJiSuSize.M1600_1200:
                    renderTexSize = new Vector2(1600, 1200);
                    break;
                case EnumList.IsJiSuSize.M2048_1536:
                    renderTexSize = new Vector2(2048, 1536);
                    break;
                case EnumList.IsJiSuSize.M3200_2400:
                    renderTexSize = new Vector2(3200, 2400);
                    break;
            }
        }
        else
        {
            Debug.Log(arg.arg_potoSize);
            switch (arg.arg_potoSize)
            {
                case EnumList.IsPotoSize.M400_300:
                    renderTexSize = new Vector2(400, 300);
                    break;
                case EnumList.IsPotoSize.M800_600:
                    renderTexSize = new Vector2(800, 600);
                    break;
                case EnumList.IsPotoSize.M1600_1200:
                    renderTexSize = new Vector2(1600, 1200);
                    break;
                case EnumList.IsPotoSize.M2048_1536:
                    renderTexSize = new Vector2(2048, 1536);
                    break;
                case EnumList.IsPotoSize.M3200_2400:
                    renderTexSize = new Vector2(3200, 2400);
                    break;
            }
        }
    }
    #endregion


    /// <summary>
    /// 相机调整后开始渲染的方法
    /// </summary>
    public static void Rendering()
    {
        // A new texture with a 16-bit depth buffer is allocated on every render at the currently
        // chosen size, e.g. 1600x1200 after a matching message.
        RenderCtrl.fainalImage = new RenderTexture((int)renderTexSize.x, (int)renderTexSize.y, 16);
        renderCtrl.StartRend();
        // StartRend decides whether a render actually began; if not, nothing else happens.
        if (!RenderCtrl.isRendeding)
        {
            return;
        }

        if (testModel == false)
        {
            // In normal mode the wait, finishing and panel close are delegated to EndRender.
            SystemEvt.StartCoroutineAction(EndRender());
        }
        else
        {
            CommonUtils.SetCanvas().Find("UIComm/ImagePanel").gameObject.SetActive(true);
            // The test path shows the image panel and redirects the camera to a test texture; the
            // window stays open because EndRender is not started.
            RenderCtrl.rendCamera.targetTexture = Resources.Load<RenderTexture>("Render/Fushi_Icon/test");
            CommonUtils.SetErrorLog("渲染测试模式，不上传");
        }
    }

    /// <summary>
    /// VR漫游：按渲染相机所在房间布光后进入VR，Esc退出（QuitAppMgr）
    /// </summary>
    public static void EnterVR()
    {
        EnumList.payProject = EnumList.PayProjec.MVR;
        SystemEvt.updateEvt += VRCameraMgr.SetEnabled;
        // StartRend runs before CloseRenderPanel, whose RestoreCamera call follows the lighting
        // set-up.
        renderCtrl.StartRend();
        CloseRenderPanel();
        VRCameraMgr.OpenVrSet();
    }

    /// <summary>
    /// Waits one second before finishing the render and another half second before closing the
    /// window, reopening the selection panel and freeing unused assets.
    /// </summary>
    static IEnumerator EndRender()
    {
        yield return new WaitForSeconds(1f);
        SystemEvt.StartCoroutineAction(renderCtrl.EndRend());
        yield return new WaitForSeconds(0.5f);
        CloseRenderPanel();
        CommonUtils.SetCanvas().Find("UIComm/xuanran/xuanranPanel").GetComponent<xuanRanPanelAnim>().EnterAnimation();
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// 其他模式的渲染时预置的内容
    /// </summary>
    public static void PreRenderSet()
    {
        // Switches to the free view before the render camera is initialised.
        Mess.OnViewState(EnumList.ViewType.Free);

        renderCtrl = GameObject.Find("rendCtrl").GetComponent<RenderCtrl>();
        // In VR mode the render camera, its preview texture and the top-view camera are skipped;
        // only the lighting values below are set.
        if (EnumList.payProject != EnumList.PayProjec.MVR)
        {
            renderCtrl.InitialCamera();
            RenderCtrl.rendCamera.targetTexture = Resources.Load<RenderTexture>("Render/Fushi_Icon/RenderViewTexture");

            // The top camera sits 10 m above the room centre looking straight down (90° pitch).
            topCamPos = new Vector3(RenderCtrl.XCenter, 10f, RenderCtrl.YCenter); //初始相机高度为10米
            topcamRot = Quaternion.Euler(90, 0, 0); //基础俯视角度90
            if (renderTopCam == null)
            {
                renderTopCam = GameObject.Instantiate<Camera>(Resources.Load<Camera>("Render/Camera_Prefab/RenderTopViewCamera"), topCamPos, topcamRot);
            }
            else
            {
                renderTopCam.gameObject.SetActive(true);
                renderTopCam.enabled = true;
            }

            // Orthographic size is half the visible height, so a 12 m maximum width gives 6.15,
            // leaving a 0.15 m margin on each side.
            renderTopCam.orthographicSize = RenderCtrl.XyMaxWidth / 2 + 0.15f;
        }
        renderCtrl.ambientLight = new Color(0.86f, 0.87f, 0.88f);
        // Lights are placed 5 cm above the configured wall height.
        renderCtrl.lightHeight = DHConfig.wallHeight + 0.05f;
        renderCtrl.spotLightFactor = 3;
        renderCtrl.spotLightOffsetFactor = 0.3f;


        EnumList._renderLightMode = EnumList.RenderLightMode.Day_6500K;

        renderCtrl.drlight = GameObject.FindWithTag("LightDirectional").gameObject.GetComponent<Light>();
        renderCtrl.fainalRenderImage = CommonUtils.SetCanvas().Find("UIComm/ImagePanel").gameObject;

        // The "Lights" container is created once and kept on later openings.
        if (!renderCtrl.trans_lights)
        {
            renderCtrl.trans_lights = new GameObject("Lights");
        }
    }

}
#region /***********************/渲染纹理列表管理/***********************/
/// <summary>
/// 渲染纹理列表管理
/// </summary>
public class RenderTexList
{
    /// <summary>
    /// Grid content that holds one thumbnail per rendered image; its existence also marks that the
    /// viewer UI was built.
    /// </summary>
    static Transform parent;    //父对象
    static GameObject bigTex;   //大尺寸的图
    static Transform rawImage;  //大图对应实时的RawImage

    /// <summary>
    /// When the grid already has children nothing is reloaded; an empty grid triggers a download,
    /// and a missing grid first builds the UI with zero slots.
    /// </summary>
    public static void LoadRenderTexFile()
    {
        CommonUtils.SetLog("初始化查看大图");
        if (parent)
        {
            if (parent.childCount == 0)
                SystemEvt.StartCoroutineAction(LoadJson());
        }
        else
        {
            SystemEvt.StartCoroutineAction(CreateUI(0));
            SystemEvt.StartCoroutineAction(LoadJson());
        }
    }

    #region 加载外网图片

    // 加载外网JSON
    static IEnumerator LoadJson()
    {
        // An order ID of 0 means the scene has no saved order, so there is nothing to fetch.
        if (LoginSucces.orderID == 0) yield break;
        WWW www = new WWW(IUrl.orderImageList + LoginSucces.orderID);
        yield return www;
        if (www.isDone && www.error == null)
        {
            JsonData json = JsonMapper.ToObject(www.text);
            www.Dispose();
            string _code = json["code"].ToString();
            // Only a "code" of "200" is treated as success; any other response is ignored
            // silently.
            if (_code == "200")
            {
                yield return ReadFile(json["data"]);
            }
        }
    }

    //加载外网文件
    static IEnumerator ReadFile(JsonData data)
    {
        int m_count = data.Count;
        // Creates one placeholder per entry, named "0" to count-1, so each download below can find
        // its slot by index.
        yield return CreateUI(m_count);

        for (int i = 0; i < m_count; i++)
        {
            string url = data[i]["image"].ToString();
            WWW www = new WWW(url);
            yield return www;
            // A failed download leaves its placeholder without a texture and moves on to the next
            // one.
            if (www.isDone && www.error == null)
            {
                parent.transform.Find(i.ToString()).GetComponent<RawImage>().texture = (Texture)www.texture;
                www.Dispose();
            }
        }
        yield return true;
    }
    #endregion

    /// <summary>
    /// 生成所有的UI资源
    /// </summary>
    /// <returns></returns>
    static IEnumerator CreateUI(int count)
    {
        #region 生成查看大图
        // The grid reference and the full-screen viewer are created only on the first call; later
        // calls just add slots.
        if (parent == false)
        {
            parent = CommonUtils.SetCanvas().Find("UIComm/xuanran/xuanranPanel/scrollRect/gridLayoutContent"); //查找存放像素碎片的父物体
            #region 生成查看大图
            bigTex = GameObject.Instantiate(Resources.Load<GameObject>("Render/Light_Prefab/bigTex"));
            bigTex.transform.SetParent(CommonUtils.SetCanvas());
            bigTex.transform.localPosition = Vector3.zero;
            bigTex.transform.localScale = new Vector3(1, 1, 1);
            // Offsets of ±2 stretch the viewer slightly beyond the canvas edges on all sides.
            bigTex.GetComponent<RectTransform>().offsetMax = new Vector2(2, 2);
            bigTex.GetComponent<RectTransform>().offsetMin = new Vector2(-2, -2);
            bigTex.SetActive(false);
            bigTex.GetComponent<Button>().onClick.AddListener(() =>
            {
            });
            bigTex.transform.Find("Button").GetComponent<Button>().onClick.AddListener(() =>
            {
                CloseBigTexture();
            });
            #endregion
        }

        #endregion
        // A count of 0 is used only to build the shared UI.
        if (count == 0)
            yield break;
        ShareFunction.SetGridContentLayoutValue(parent.gameObject, count, 1);

        GameObject render = Resources.Load<GameObject>("Render/Light_Prefab/renderTex");
        Resources.UnloadUnusedAssets();
        for (int a = 0; a < count; a++)
        {
            GameObject obj = GameObject.Instantiate(render);
            obj.transform.SetParent(parent);
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = Vector3.one;
            obj.AddComponent<Button>();
            obj.name = a.ToString();
            // The lambda captures this iteration's obj, so each thumbnail opens its own texture.
            obj.GetComponent<Button>().onClick.AddListener(() =>
            {
                CommonUtils.SetLog("点击按钮看大图");
                RenderBigTex(obj);
            });
        }
        OnPos(count);
        yield return true;
    }

    /// <summary>
    /// 渲染图挂载
    /// </summary>
    /// <param name="tex"></param>
    public static void ShowTex(Texture2D tex, bool localImage = false, Point index = null)
    {
        GameObject render = Resources.Load<GameObject>("Render/Light_Prefab/renderTex");
        Resources.UnloadUnusedAssets();

        // Adds one thumbnail for a freshly rendered image and moves it to the top of the grid.
        GameObject obj = GameObject.Instantiate(render);
        obj.transform.SetParent(parent);
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;
        // Named after SetParent, so the name is the child count including itself: with three
        // existing thumbnails the new one is "4". Done later looks the thumbnail up by this name.
        obj.name = parent.childCount.ToString();
        obj.GetComponent<RawImage>().texture = tex;
        obj.AddComponent<Button>().onClick.AddListener(() =>    //添加按钮 用于查看渲染图大图
        {
            RenderBigTex(obj);
        });

        // A local image shows waiting overlays and cannot be clicked until Done is called with the
        // same name; the upload receives the texture, that name and the index point.
        if (localImage == true)
        {
            obj.transform.Find("waitfor").gameObject.SetActive(true);   
            obj.transform.Find("TextRendering").gameObject.SetActive(true);
            obj.GetComponent<Button>().interactable = false;

            SystemEvt.StartCoroutineAction(ShareFunction.UpRenderTextureToIXRETRA(tex, obj.name, index));
        }
       
        // Only the display order changes; the name stays the same.
        obj.transform.SetSiblingIndex(0);   
    }

    /// <summary>
    /// 效果图加载完成
    /// </summary>
    /// <param name="name">纹理图的sibling即为本次渲染图片的名称</param>
    public static void Done(string name)
    {
        parent.Find(name + "/waitfor").gameObject.SetActive(false);
        parent.Find(name + "/TextRendering").gameObject.SetActive(false);
        parent.Find(name).GetComponent<Button>().interactable = true; //点击事件启动
        int count = parent.childCount;
        OnPos(count);
    }

    /// <summary>
    /// 适应父物体尺寸匹配排列方式
    /// </summary>
    static void OnPos(int m_count)
    {
        RectTransform content = parent.transform.GetComponent<RectTransform>();
        GridLayoutGroup size = parent.transform.GetComponent<GridLayoutGroup>();

        // Height is n cells plus n-1 gaps, e.g. 3 cells of 200 with 10 spacing give 620.
        content.sizeDelta = new Vector2(content.sizeDelta.x, size.cellSize.y * m_count + size.spacing.y * (m_count - 1));
    }

    #region 渲染纹理查看大图
    static void RenderBigTex(GameObject obj)
    {

        if (bigTex)
        {
            bigTex.SetActive(true);
            EnumList._viewTex = EnumList.ViewTex.YES;
            // The cast assumes the thumbnail holds a Texture2D.
            Texture2D tex = (Texture2D)obj.GetComponent<RawImage>().texture;
            rawImage = bigTex.transform.Find("RawImage");
            Vector2 texSize = new Vector2(tex.width, tex.height);
            Vector2 idealSize = new Vector2(1920, 1080);
            rawImage.GetComponent<RectTransform>().sizeDelta = texSize;
            rawImage.GetComponent<RawImage>().texture = tex;
            // The viewer starts at 5% scale and grows to endScale in OpengTex.
            rawImage.localScale = new Vector3(0.05f, 0.05f, 1);
            float endScale = 0;
            // Fits the image inside 1920x1080 with a 50-pixel margin on the limiting side:
            // 1600x1200 (ratio 1.33 < 1.78) gives 1030/1200 ≈ 0.858, while 3200x1200 gives
            // 1870/3200 ≈ 0.584.
            if (texSize.x / texSize.y > idealSize.x / idealSize.y)
                endScale = (idealSize.x - 50) / texSize.x;
            else
                endScale = (idealSize.y - 50) / texSize.y;
            SystemEvt.StartCoroutineAction(OpengTex(rawImage, endScale, 0.5f));
        }
    }

    /// <summary>
    /// Because t is set to 0.7 at the top of every pass, the scale grows at the constant rate
    /// deltaVect/(1-cos 0.7) ≈ 4.25×deltaVect per second, reaching endValue after about 0.24 s,
    /// where it is clamped.
    /// </summary>
    static IEnumerator OpengTex(Transform transform, float endValue, float duration)
    {
        float deltaVect = endValue - transform.localScale.x; // 计算整个过程中以加速度a减速到零的距离
        while (true)
        {
            float t = 0.7f; // 当前动画播放到的时间

            float valuePerTime = deltaVect / (1 - Mathf.Cos(t));
            transform.localScale += valuePerTime * Vector3.one * Time.deltaTime;
            yield return null;
            t += Time.deltaTime * 1.57f / duration;
            if (transform.localScale.x > endValue)
            {
                transform.localScale = endValue * Vector3.one;
                yield break;
            }
        }
    }

    static IEnumerator CloseTex()
    {
        // Shrinks at the same constant rate as OpengTex; once the scale drops below the 0.05 start
        // size, the viewer is hidden and the view flag cleared.
        float deltaVect = Mathf.Abs(0.05f - rawImage.localScale.x); // 计算整个过程中以加速度a减速到零的距离
        while (true)
        {
            float t = 0.7f; // 当前动画播放到的时间

            float valuePerTime = deltaVect / (1 - Mathf.Cos(t));
            rawImage.localScale -= valuePerTime * Vector3.one * Time.deltaTime;
            yield return null;
            t += Time.deltaTime * 1.57f / 0.5f;
            if (rawImage.localScale.x < 0.05f)
            {
                EnumList._viewTex = EnumList.ViewTex.NO;
                bigTex.SetActive(false);
                yield break;
            }
        }

    }

    public static void CloseBigTexture()
    {
        SystemEvt.StartCoroutineAction(CloseTex());
    }
    #endregion

}
#endregion

#region /***********************/渲染选择面板开关动画控制/***********************/
public class xuanRanPanelAnim : MonoBehaviour
{
    RectTransform rectTransform;
    /// <summary>
    /// Static and shared with RenderSet's own lookup; both point to the single "rendCtrl" object.
    /// </summary>
    public static RenderCtrl renderCtrl = null;
    static GameObject rendCtrlObj;
    static List<List<Vector2>> roomVertex;
    UnityEngine.UI.Button rendBtn;
    /// <summary>
    /// True while a render request is being handled; RenderSet.CloseRenderPanel and the dialog's
    /// cancel paths reset it.
    /// </summary>
    public static bool isCreateRenderingPanel = false;  // 是否创建渲染的UI

    // Use this for initialization
    void Start()
    {
        rendBtn = base.transform.Find("RenderEffectTexture").GetComponent<UnityEngine.UI.Button>();
        rendBtn.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(OnRendClicked);

        rectTransform = this.GetComponent<RectTransform>();
        base.transform.parent.Find("xuanran_Btn/Image").GetComponent<Button>().onClick.AddListener(() =>
        {
            // The selection is cleared only when SetHouseTips(false) returns true; the panel
            // always tries to open.
            if (CommonUtils.SetHouseTips(false))
                ModelSelect.UnSelect();
            EnterAnimation();
        });
    }

    private void OnRendClicked()
    {
        ModelSelect.UnSelect();
        isCreateRenderingPanel = true;
        // Unsaved scenes have order ID 0 and cannot be rendered outside test mode, so a save
        // prompt is shown instead.
        if (script.loginRegister.LoginSucces.orderID == 0 && RenderSet.testModel == false)
        {
            CommInter.OnOpenWindow(PanelName.UICommonTips, new UICommonTipData(
                        tittle: "保存场景",
                        tipcontent: "未保存场景无法渲染",
                        tips: "请保存场景再进行渲染",
                        isclosebtn: TipsType.sureAndCancel,
                        func0: () =>
                        {
                            // Cancel and close both reset the flag; the confirm branch only starts
                            // saving.
                            isCreateRenderingPanel = false;
                        },
                        func1: () =>
                        {
                            CommonUtils.UISave("78.5", "82.6", "2", "1", "1", "1");
                        },
                        null,
                        closefunc: () =>
                        {
                            isCreateRenderingPanel = false;
                        }));
        }
        else
        {
            // The flag is reset straight after the render window opens, then the selection panel
            // slides away.
            RenderSet.CreateRenderPlane();
            isCreateRenderingPanel = false;

            ExitAnimation();
        }
    }

    /// <summary>
    /// 进入渲染面板选择的动画
    /// </summary>
    public void EnterAnimation()
    {
        // The render list loads and the panel slides in only when initialisation succeeds.
        if (InitialRender())
        {
            RenderTexList.LoadRenderTexFile();

            UITween.InitEnter(rectTransform, -90f, 0.5f);
        }
    }

    /// <summary>
    /// 退出渲染面板选择的动画
    /// </summary>
    public void ExitAnimation()
    {
        UITween.InitExit(rectTransform, 184.5f, 0.5f);
    }


    /// <summary>
    /// 开始进行渲染相关的预设
    /// </summary>
    /// <returns>当前场景户型数量不足时false，否则true</returns>
    public bool InitialRender()
    {
        //判断是否已经有了渲染控制器
        if (rendCtrlObj == null)
        {
            // Created once and kept in a static, so all panel instances share one RenderCtrl.
            rendCtrlObj = new GameObject("rendCtrl");
            rendCtrlObj.AddComponent<RenderCtrl>();
        }
        //如果当前正在渲染
        if (RenderCtrl.isRendeding)
        {
            // Refuses while a render is running, so rooms and fixtures are not rebuilt mid-render.
            return false;
        }
        //判断房间数量是满足要求---当前没有户型不让选渲染面板；
        if (DrawHouseUnit.unique.regions.Count == 0)
        {
            CommonUtils.SetHouseTips(true);
            return false;
        }

        // Switches to 3D only after a house layout is confirmed to exist.
        Mess.OnViewState(EnumList.ViewType.ThreeD);

        int hxCount = DrawHouseUnit.unique.regions.Count;
        if (hxCount != 0)
        {
            rendBtn.interactable = true;
        }
        else
        {
            rendBtn.interactable = false;
            return false;
        }

        //获得RendrederCtrl组件
        renderCtrl = rendCtrlObj.GetComponent<RenderCtrl>();

        CommonUtils.SetLog("初始化户型数据");
        // Rooms come from the current house regions each time the panel opens, so layout edits are
        // picked up.
        renderCtrl.InitialRooms(DrawHouseUnit.unique.regions);

        // Fixtures are gathered after the rooms are initialised.
        FindAllLightFixture();

        return true;

    }

    private void FindAllLightFixture()
    {
        
        // When no "Model" object exists, the fixture list keeps its previous contents.
        GameObject hooger = GameObject.Find("Model");
        if (hooger)
        {
            GameObject[] models = new GameObject[hooger.transform.childCount];

            for (int i = 0; i < hooger.transform.childCount; i++)
            {
                models[i] = hooger.transform.GetChild(i).gameObject;
            }

            #region 第一次选择渲染
            // On the first pass inactive models are included; later passes clear the list and keep
            // only active models.
            if (RenderCtrl.lightfixtures == null)
            {
                RenderCtrl.lightfixtures = new List<GameObject>();
                for (int i = 0; i < models.Length; i++)
                {
                    int layer = LayerMask.NameToLayer("Jiaju_roof");
                    try
                    {
                        JsonData data = models[i].GetComponent<ModelInfo>().info.json["layer"];
                        string layerString = data.ToString();
                        // A fixture must be on the "Jiaju_roof" layer and have the value "2" under
                        // its info's "layer" key.
                        if (models[i].layer == layer && layerString == "2") //可见与不可见
                        {
                            RenderCtrl.lightfixtures.Add(models[i]);
                        }
                    }
                    catch
                    {
                        CommonUtils.SetLog("未读取到模型 "+ i + " 的layer数据");
                    }
                    finally
                    {

                    }                  
                }
            }
            #endregion
            #region 生成后再次选择渲染
            else
            {
                RenderCtrl.lightfixtures.Clear();
                for (int i = 0; i < models.Length; i++)
                {
                    int layer = LayerMask.NameToLayer("Jiaju_roof");
                    try
                    {
                        JsonData data = models[i].GetComponent<ModelInfo>().info.json["layer"];
                        string layerString = data.ToString();
                        if (models[i].activeSelf == true && models[i].layer == layer && layerString =="2" )
                        {
                                RenderCtrl.lightfixtures.Add(models[i]);
                        }
                    }
                    catch
                    {
                        CommonUtils.SetLog("未读取到模型 "+ i + " 的layer数据");
                    }
                }
            }
            #endregion


        }
    }

}
#endregion

#region 渲染界面下拉菜单设置
public class DropDowns : MonoBehaviour
{
    #region 渲染物体列表匹配上下拉菜单方法
    static Transform gridLayoutContent;
    static GameObject searchdropDownList;
    static GameObject _btnSet;

    public static string selectControy;

    #region 渲染 灯具匹配系统单击事件处理
    //渲染界面下拉菜单的选择及功能实现
    /// <summary>
    /// 匹配的环境砖体材质
    /// </summary>
    /// <param name="btnSet"></param>
    public static void SearchUI(Transform btnSet)
    {

        searchdropDownList = btnSet.Find("searchdropDownList").gameObject;
        // Each call toggles the list's visibility.
        searchdropDownList.SetActive(!searchdropDownList.activeSelf);
        // Buttons are wired only once, for the first btnSet passed in, because the content
        // reference is static.
        if (gridLayoutContent == null)
        {
            gridLayoutContent = btnSet.Find("searchdropDownList/gridLayoutContent");
            if (gridLayoutContent.childCount != 0)
            {
                for (int i = 0; i < gridLayoutContent.childCount; i++)
                {
                    Button btn = gridLayoutContent.GetChild(i).GetComponent<Button>();
                    AddListen(btn);
                }
            }

        }
        // Later label updates go to the most recently passed btnSet.
        _btnSet = btnSet.gameObject;
    }

    private static void AddListen(Button button)
    {
        button.onClick.AddListener(() =>
        {
            // Stores the clicked button's name, copies its visible text to the "textSet" label,
            // and hides whichever list SearchUI found most recently.
            selectControy = button.name;
            string str = button.transform.Find("Text").GetComponent<Text>().text;
            SettextSetInfo(str);
            searchdropDownList.SetActive(false);
        });
    }
    /// <summary>
    /// 数据设置
    /// </summary>
    /// <param name="str"></param>
    private static void SettextSetInfo(string str)
    {
        if (_btnSet != null)
        {
            _btnSet.transform.Find("textSet").GetComponent<Text>().text = str;
        }
    }
    #endregion
    #endregion
}
#endregion
namespace script.common
{
    public class IPgpsPos
    {
        protected static string url = "http://api.map.baidu.com/location/ip?ak=YOUR_BAIDU_AK&coor=bd09ll";//IP定位api请求
        /// <summary>
        /// Ip定位
        /// </summary>
        /// <returns></returns>
        public static IEnumerator GetInfo(System.Action<string, string> located)
        {
            // Requests the province and city for the caller's IP; on a network error the callback
            // is never invoked.
            WWW www = new WWW(url);
            yield return www;
            if (www.isDone && www.error == null)
            {
                JsonData data = JsonMapper.ToObject(www.text);
                // Expects content.address_detail.province and .city in the response; a missing key
                // would throw here.
                string province = data["content"]["address_detail"]["province"].ToString();
                string city = data["content"]["address_detail"]["city"].ToString();
                located(province, city);
            }
        }
    }
}
