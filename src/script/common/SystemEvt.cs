/*
 * Gives code that is not a MonoBehaviour a host in the scene. Awake wires the static start and
 * stop delegates to this instance's StartCoroutine and StopCoroutine, and Update and LateUpdate
 * invoke whatever is subscribed to updateEvt and lateUpdataEve each frame. InitManager builds the
 * ground collider, initialises the managers and subscribes the per-frame handlers. A SystemEvt
 * must therefore exist and have run Awake before ShareFunction or ImportMgr start coroutines
 * through it. SystemEvtAction is a smaller host of the same kind.
 */
using Alchemy;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace script.common
{
public class SystemEvt : MonoBehaviour
{
    /// <summary>
    /// 将协成对象丢进来执行
    /// </summary>
    public static Action<IEnumerator> StartCoroutineAction;
    /// <summary>
    /// 将协程对象丢进来取消
    /// </summary>
    public static Action<IEnumerator> StopCorouttineAction;
    /// <summary>
    /// 代理形式
    /// </summary>
    public static StartCoroutineDelegate StartCoroutineCorouDelgate;
    /// <summary>
    /// 代理形式
    /// </summary>
    public static Action<Coroutine> StopCoroutineCorouDelgate;
    private void Awake()
    {
        // The delegates are added with +=, so a second SystemEvt in the scene would also run every
        // coroutine passed in.
        StartCoroutineAction += StartFun;
        StopCorouttineAction += StopFun;
        StartCoroutineCorouDelgate += StartCoroutineFuncCorou;
        StopCoroutineCorouDelgate += StopCoroutineFuncCorou;
    }
    /// <summary>
    /// 需要不断处理的事件
    /// </summary>
    public static Action updateEvt;
    public static Action lateUpdataEve;
    /// <summary>
    /// 重新生成小房子
    /// </summary>
    public static Action<string, RegainHouseMgr.LayerType> mBackMoreHouse;
    /// <summary>
    /// 射线第二套
    /// </summary>
    public static Action<ShareFunction.deleMethod, ShareFunction.MouseEventListen,RaycastHit> MouseEvt;
    public static Action mNull;
    public static Action CleanData;
    private void Start()
    {
        CleanData += DataMgr.CleanScenes;
    }
    private void Update()
    {
        // Invoking a null delegate throws, so frames with no subscribers return early.
        if(updateEvt == null) return;
        updateEvt();
    }
    private void LateUpdate()
    {
        if(lateUpdataEve == null) return;
        lateUpdataEve();
    }


    public static void InitManager()
    {
        CreateEarth();
        CameraCtr.InitMgr();
        FloorTileMng.Initialize(false);
        new MouseController();

        // Existing DrawGridEvt and DrawSizeLineEvt handlers are kept; DrawHouseUnit's handlers are
        // assigned only when none is set.
        if (Alchemy.UFrame.DrawGridEvt == null)
        {
            Alchemy.UFrame.DrawGridEvt = DrawHouseUnit.unique.DrawGrid;
        }
        if (Alchemy.UFrame.DrawSizeLineEvt == null)
        {
            Alchemy.UFrame.DrawSizeLineEvt = DrawHouseUnit.unique.DrawSizeLine;
        }

        //数据初始化模块
        ReadJSON.GetData();
        OrderMgr.InitMgr();


        //订阅要更新的事件
        mBackMoreHouse += RegainHouseMgr.mBackotherHouse;
        // These handlers run in subscription order every frame. Calling InitManager again would
        // subscribe each one a second time and create another earth.
        updateEvt += QuitAppMgr.QuitApp;
        updateEvt += ShareFunction.RayCheck;
        updateEvt += OrderMgr.SaveAutoOrder;
        updateEvt += ModelSelect.Select;
        updateEvt += GameTool.GameToolCtr.FirstSort;
        updateEvt += QuickKeyCtr.KeyDel;//快捷键
    }
    public void StartFun(IEnumerator Function)
    {
        if (Function != null)
        {
            StartCoroutine(Function);
        }
    }
    public void StopFun(IEnumerator Function)
    {
        if (Function != null)
        {
            // StopCoroutine with an IEnumerator stops only a coroutine that was started from that
            // same enumerator instance.
            StopCoroutine(Function);
        }
    }

    /// <summary>
    /// 代理的实现
    /// </summary>
    /// <param name="function"></param>
    /// <returns></returns>
    Coroutine StartCoroutineFuncCorou(IEnumerator function)
    {
        return StartCoroutine(function);
    }
    /// <summary>
    /// 代理实现卸载协程
    /// </summary>
    /// <param name="coro"></param>
    void StopCoroutineFuncCorou(Coroutine coro)
    {
        if (coro != null)
        {
            StopCoroutine(coro);
        }
    }
    internal static Transform Models
    {
        get
        {
            return models;
        }
    }
    private static GameObject earth;
    private static Transform models;
    public static GameObject Earth
    {
        get
        {
            return earth;
        }
    }

    static void CreateEarth()
    {
        // Builds a 1000 by 1000 unit slab at y -0.1 on the floor layer. The added BoxCollider fits
        // the unit cube scaled by localScale, which gives raycasts a ground to hit. models is an
        // inactive container, so anything parented to it stays hidden.
        earth = new GameObject("earth");
        models = new GameObject("models").transform;
        models.gameObject.SetActive(false);
        earth.transform.position = new Vector3(0, -0.1f, 0);
        earth.transform.localScale = new Vector3(1000, 0.0001f, 1000);
        earth.layer = LyMgr.L_FloorLayer;
        earth.AddComponent<BoxCollider>();
    }
}
}

public class SystemEvtAction : MonoBehaviour
{
    public static Action LoadDoorAndWindow;
    public static Action CleanData;
    /// <summary>询问是否区分数据</summary>
    public static Action<bool> GetAreDataOpen;
    public static Action Init;
    /// <summary>
    /// 将coro对象丢进来执行
    /// </summary>
    public static Action<IEnumerator> StartCoroutineAction;
    /// <summary>
    /// 将更新的事件丢进来
    /// </summary>
    public static Action UpdateEvt;
    void Start()
    {
        // Init is called directly, so it must be assigned before Start or it throws. It also runs
        // before StartCoroutineAction is wired on this instance.
        Init();
        StartCoroutineAction += AddStartCoroutineListen;
    }
    private void AddStartCoroutineListen(IEnumerator Fun)
    {
        StartCoroutine(Fun);
    }
    public static void CleanAction()
    {
        if (LoadDoorAndWindow != null)
        {
            LoadDoorAndWindow = null;
        }
    }
}
