/*
 * Keeps a name-keyed registry of open UI windows and loads UI, item, model and effect prefabs from
 * Resources. Init must run first: it finds the canvases and the UI camera by scene name, and later
 * parents default to them. OpenWindow reuses a registered window, or instantiates
 * Prefabs/UI/{name}; a new window needs a UIBase whose Init accepts the data, and is then parented
 * and recorded. CloseWindow either destroys and unregisters a window or only hides it, and
 * destroying closes are counted so that every tenth one unloads unused assets.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

/// <summary>
/// UI管理器
/// </summary>
public class UIManager : Singleton<UIManager>
{
    /// <summary>
    /// UITransList传值
    /// </summary>
    public enum UITrasType
    {
        None = 0, 		//无值  
        UI,             //通用
        DefUI,          //专用二级菜单
        TopUI,          //专用顶级菜单
    }

    /// <summary>
    /// 获得所有UI物体
    /// </summary>
    private Dictionary<string, UIDetail> _mAllUI = new Dictionary<string, UIDetail>();

    /// <summary>
    /// Registry entry: the window's UIBase and the data it was opened with.
    /// </summary>
    public class UIDetail
    {
        public UIBase uiScript;
        public UIData uiData;
    }


    public UITrasType mUIType = UITrasType.UI;

    //获得UI父级transform
    private Transform UITrans;
    private Camera UICamera;
    private Canvas UIcanvas;

    private Canvas UITopCanvas; //顶层Canvas,用于特效和PopTip

    public RectTransform RectCanvas;

    /// <summary>
    /// Number of destroying CloseWindow calls between Resources.UnloadUnusedAssets runs.
    /// </summary>
    private const int ThreashlodNum = 10;

    #region 外部接口

    /// <summary>
    /// 初始化UIManager
    /// </summary>
    public void Init()
    {
        // Looks objects up by the scene names Canvas, UI Camera and TopCanvas; if any of them is
        // missing, the call chain throws here.
        UITrans = GameObject.Find("Canvas").transform;
        RectCanvas = UITrans.GetComponent<RectTransform>();
        UICamera = GameObject.Find("UI Camera").GetComponent<Camera>();
        UIcanvas = GameObject.Find("Canvas").GetComponent<Canvas>();
        UITopCanvas = GameObject.Find("TopCanvas").GetComponent<Canvas>();
    }

    /// <summary>
    /// Resource path templates; {0} is replaced by the prefab or window name.
    /// </summary>
    const string UIRootPath = "Prefabs/UI/{0}";
    const string UITemPath = "Prefabs/UI/Template/{0}";
    public const string UIEffect = "Prefabs/Effect/UI/{0}";

    public const string UIModel = "Prefabs/Model/UI/{0}";
    public const string UIDefault = "Prefabs/UI/Default/{0}";

    public const string UIItem = "Prefabs/UI/Item/{0}";


    /// <summary>
    /// Instantiates Prefabs/UI/Item/{szName} under rootTrans, or at the scene root when rootTrans
    /// is null; returns null when the prefab is missing.
    /// </summary>
    public GameObject AddDefaultTrans(string szName, Transform rootTrans = null, UITrasType mType = UITrasType.UI, UIData data = null)
    {
        return ResourceLoadPrefab(szName, UIItem, rootTrans);
    }

    //检查是否有界面
    public bool IsPanel(string szName)
    {
        // True only for a registered name whose script still exists; Unity's null check treats a
        // destroyed window as absent.
        if (_mAllUI.ContainsKey(szName))
        {
            UIDetail detail = _mAllUI[szName];

            if (detail != null)
            {
                if (detail.uiScript != null)
                {
                    return true;
                }
            }

        }

        return false;
    }

    /// <summary>
    /// Shows or hides every registered window except UITitle and UIComm; the entries stay
    /// registered either way.
    /// </summary>
    public void WindowState(bool m_falg = true)
    {
        foreach (var p in _mAllUI)
        {
            UIBase m_win = _mAllUI[p.Key].uiScript;
            if (m_win != null)
            {
                if (p.Key != "UITitle" && p.Key != "UIComm")
                {
                    m_win.gameObject.SetActive(m_falg);
                }
            }
        }
    }

    /// <summary>
    /// A registered window with a live script is shown again without loading a second copy. When
    /// mFlag is true it is re-initialised first, and Init's result is not checked.
    /// </summary>
    public void OpenWindow(string szName, UIData data = null, bool mFlag = true, Transform rootTrans = null, UITrasType mType = UITrasType.DefUI)
    {
        if (_mAllUI.ContainsKey(szName))
        {
            UIDetail detail = _mAllUI[szName];

            if (detail != null)
            {
                if (detail.uiScript != null)
                {
                    if (mFlag)
                    {
                        detail.uiScript.Init(data);
                    }
                    detail.uiScript.gameObject.SetActive(true);
                    return;
                }
            }
        }


        // Parent choice: the main canvas by default, and TopUI overrides even an explicit
        // rootTrans.
        if (rootTrans == null)
        {
            rootTrans = UITrans;
        }
        if (mType == UITrasType.TopUI)
        {
            rootTrans = UITopCanvas.transform;
        }


        GameObject template = ResourceLoadPrefab(szName);
        if (template != null)
        {
            UIBase uiBase = template.GetComponent<UIBase>();
            if (uiBase != null)
            {
                // Init decides whether a new window is kept: false destroys the instance without
                // registering it, as does a prefab with no UIBase on its root.
                if (uiBase.Init(data))
                {
                    uiBase.gameObject.SetActive(true);

                    // Windows flagged needBaseWindow go inside _baseWindow when one is set, and
                    // the base window is shown along with them.
                    if (uiBase.needBaseWindow && _baseWindow != null)
                    {
                        ResetInParent(uiBase.transform, _baseWindow);
                        uiBase.gameObject.SetActive(true);
                        _baseWindow.gameObject.SetActive(true);
                    }
                    else
                    {
                        ResetInParent(template.transform, rootTrans);
                    }

                    // Renaming drops the (Clone) suffix that Instantiate adds, so the object
                    // carries its registry key; the registry entry written next replaces any stale
                    // entry of the same name.
                    template.name = szName;

                    //加入数组.
                    _mAllUI[szName] = new UIDetail() { uiScript = uiBase, uiData = data };
                }
                else
                {
                    //Init返回false才销毁
                    UnityEngine.Object.Destroy(template);
                }
            }
            else
            {
                //如果脚本不对，还是销毁
                UnityEngine.Object.Destroy(template);
            }

        }
    }

    /// <summary>
    /// SetParent keeps the world position, so local position, scale and sizeDelta are reset
    /// afterwards. A sizeDelta of zero makes a RectTransform exactly the size of its anchor area.
    /// </summary>
    private void ResetInParent(Transform self, Transform parent)
    {
        self.SetParent(parent);

        RectTransform rectTran = self.GetComponent<RectTransform>();
        if (rectTran != null)
        {
            rectTran.sizeDelta = Vector2.zero;
        }
        self.localScale = Vector3.one;
        self.localPosition = Vector3.zero;
    }

    int _currentNum = 0;
    Transform _baseWindow;

    /// <summary>
    /// With m_ison true the window is destroyed and unregistered; with false it is only hidden and
    /// stays registered for OpenWindow to reuse. Unknown names are ignored.
    /// </summary>
    public void CloseWindow(string szName, bool m_ison = true)
    {
        if (_mAllUI.ContainsKey(szName))
        {
            UIDetail detail = _mAllUI[szName];

            if (m_ison)
            {
                if (detail.uiScript != null)
                {
                    if (detail.uiScript.needBaseWindow && _baseWindow != null)
                    {
                        _baseWindow.gameObject.SetActive(false);
                    }

                    UnityEngine.Object.Destroy(detail.uiScript.gameObject);
                }

                _mAllUI.Remove(szName);

                // Pre-increment: the tenth close makes the count 10, triggers the unload and
                // restarts the count from 0.
                if (++_currentNum >= ThreashlodNum)
                {
                    Resources.UnloadUnusedAssets();
                    _currentNum = 0;
                }
            }
            else
            {
                if (detail.uiScript != null)
                {
                    detail.uiScript.gameObject.SetActive(false);
                }
            }
        }
    }

    #endregion

    //加载Prefab
    private GameObject ResourceLoadPrefab(string szName)
    {
        // Loads Prefabs/UI/{szName}, logging and returning null when it is absent; the instance is
        // left unparented.
        GameObject kPrefab = Resources.Load<GameObject>(string.Format(UIRootPath, szName));
        if (kPrefab == null)
        {

            CommonUtils.SetLog(string.Format("Don't have Prefab：{0}!", szName));
            return null;
        }

        GameObject go = UnityEngine.Object.Instantiate(kPrefab) as GameObject;

        return go;
    }

    //加载Prefab
    public GameObject ResourceLoadPrefab(string szName, string parentRoot, Transform parent = null)
    {
        // parentRoot is a path template such as UIItem, filled with szName.
        GameObject kPrefab = Resources.Load<GameObject>(string.Format(parentRoot, szName));
        if (kPrefab == null)
        {
            Debug.LogError(string.Format("Don't have Prefab：{0}!", szName));
            return null;
        }

        GameObject go;
        if (parent != null)
        {
            go = UnityEngine.Object.Instantiate(kPrefab, parent) as GameObject;
        }
        else
        {
            go = UnityEngine.Object.Instantiate(kPrefab) as GameObject;
        }
        return go;
    }

    //向某父节点添加一个预制体
    public GameObject AddPrefabs(Transform parent, string name, Vector3 pos = default(Vector3))
    {
        // The parent defaults to the main canvas. The prefab must exist under Prefabs/UI/Item,
        // because the result is activated directly.
        if (parent == null)
        {
            parent = UITrans;
        }

        GameObject go = AddDefaultTrans(name, parent, UITrasType.UI, null);
        go.SetActive(true);
        go.transform.localPosition = pos;

        return go;
    }

    public Camera GetUICamera()
    {
        return UICamera;
    }

    public Canvas GetUIcanvas()
    {
        return UIcanvas;
    }

    //返回专用顶级Canvas
    public Transform GetTopCanvas()
    {
        return UITopCanvas.transform;
    }

    //主面板
    public Transform GetUIcanvasTrans()
    {
        return UITrans;
    }

    //加载Prefab，返回实例,后期根据模型加载方式修改
    private GameObject ResourceLoadEffectPrefab(string szName, string parentRoot)
    {
        GameObject kPrefab = Resources.Load<GameObject>(string.Format(UIEffect, szName));
        if (kPrefab == null)
        {

            CommonUtils.SetLog(string.Format("Don't have Prefab：{0}!", szName));
            return null;
        }

        GameObject go = UnityEngine.Object.Instantiate(kPrefab) as GameObject;

        return go;
    }

    public GameObject ResourceLoadModelPrefab(string szName, GameObject parentRoot)
    {
        GameObject kPrefab = Resources.Load<GameObject>(string.Format(UIModel, szName));
        if (kPrefab == null)
        {

            CommonUtils.SetLog(string.Format("Don't have Prefab：{0}!", szName));
            return null;
        }

        GameObject go = UnityEngine.Object.Instantiate(kPrefab) as GameObject;
        // Assigning parent this way keeps the instance's world position instead of moving it to
        // the parent's origin.
        go.transform.parent = parentRoot.transform;

        return go;
    }

    public UIDetail GetUIDetail(string szName)
    {
        // Returns null for names that are not registered.
        if (_mAllUI.ContainsKey(szName))
        {
            return _mAllUI[szName];
        }

        return null;
    }

    public GameObject ResourceLoadEffectPrefab(string mName, GameObject parent)
    {
        GameObject kPrefab = Resources.Load<GameObject>(string.Format(UIEffect, mName));
        if (kPrefab == null)
        {

            CommonUtils.SetLog(string.Format("Don't have Prefab：{0}!", mName));
            return null;
        }

        GameObject go = UnityEngine.Object.Instantiate(kPrefab, parent.transform) as GameObject;

        return go;
    }

    /// <summary>
    /// UI细节图片支持
    /// </summary>
    /// <param name="iconName">Icon name.</param>
    public Sprite ResourceUIToImage(string iconName)
    {
        // An empty name falls back to Textures/none; the result is null when no Sprite is found at
        // the path.
        if (iconName == string.Empty)
            iconName = "none";

        return Resources.Load("Textures/" + iconName, typeof(Sprite)) as Sprite;
    }

}
