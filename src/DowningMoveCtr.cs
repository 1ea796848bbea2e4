/*
 * Makes the static obj (first the progress bar, later the downloaded model) follow the cursor
 * during a download. Each frame it raycasts against a layer chosen by the layer code and moves obj
 * to the hit point at a height set by that code. The first left click writes the hit into the
 * shared HitInfo and destroys this follower, ending the follow. When ViewMode raises DelDowning,
 * an unfinished placement is cleaned up.
 */
using UnityEngine;
using System;
using DG.Tweening;
using UnityEngine.Rendering;
using script;
using script.common;

/// <summary>
/// 挂载物体 转化为Object控制体
/// </summary>
public class DowningMoveCtr : MonoBehaviour
{
    /// <summary>
    /// Static and shared by all instances; DownAssetController sets it to the bar, then to the
    /// model.
    /// </summary>
    public static GameObject obj;
    public HitInfo hitInfo;
    private int fllowAble = 0;
    private int layerMask;
    /// <summary>
    /// Set true on Awake and false on the placing click; mGetBool exposes it.
    /// </summary>
    private static bool fllow;
    public string layer = string.Empty;
    //初始化
    void Awake()
    {
        fllow = true;
    }
    void Start ()
    {
        ViewMode.DelDowning += this.DelObj;
        // Codes 1 and 63 raycast the floor layer, 2 and 61 the roof layer, 3 and 62 the wall
        // layer; any other code leaves layerMask at 0, so the raycast hits nothing.
        switch (layer)
        {
            case "1":
                layerMask = 1 << LayerMask.NameToLayer("FloorLayer");
                break;
            case "2":
                layerMask = 1 << LayerMask.NameToLayer("RoofLayer");
                break;
            case "3":
                layerMask = 1 << LayerMask.NameToLayer("WallLayer");
                break;
            case "61":
                layerMask = 1 << LayerMask.NameToLayer("RoofLayer");
                break;
            case "62":
                layerMask = 1 << LayerMask.NameToLayer("WallLayer");
                break;
            case "63":
                layerMask = 1 << LayerMask.NameToLayer("FloorLayer");
                break;
        }
    }
    //删减
    void DelObj()
    {
        if(EnumList.mType == EnumList.ViewType.ThreeD || (EnumList.mType == EnumList.ViewType.Top))
        {
            // obj is only destroyed while it is untagged (still the bar), and the follower is only
            // destroyed if no click has happened.
            if (obj && !obj.CompareTag("model"))
            {
                Destroy(obj);
            }
            ViewMode.DelDowning -= this.DelObj;
            if (fllow)
            {
                Destroy(this.transform.gameObject);
            }
        }
    }
    void OnDestroy()
    {
        ViewMode.DelDowning -= this.DelObj;
    }
    void Update ()
    {
        // While the pointer is over UI the follower pauses, so clicks on panels place nothing.
        if (ShareFunction.CheckGuiRaycastObjects())
            return;
        SetPosition();
    }
    //按下抬起 绑定事件
    void SetPosition()
    {
        if (MainFrame.histroyType == MainFrame.HistroyType.Build && fllowAble == 0)
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, Mathf.Infinity, layerMask))
            {
                var point = hit.point;
                // Codes 1 and 62 set the height to 0.01, 2, 61 and 63 to the wall height, and 3
                // keeps the hit height.
                switch (layer)
                {
                    case "1":
                        point.y = 0.01f;
                        break;
                    case "2":
                        point.y = DHConfig.wallHeight;
                        break;
                    case "61":
                        point.y = DHConfig.wallHeight;
                        break;
                    case "62":
                        point.y = 0.01f;
                        break;
                    case "63":
                        point.y = DHConfig.wallHeight;
                        break;
                    case "3":
                        point.y = hit.point.y;
                        break;
                }
                // Objects carrying TuoDongQiangMian are not moved here.
                if (obj && !obj.GetComponent<TuoDongQiangMian>())
                {
                    obj.transform.position = point;
                }
                if (Input.GetMouseButtonDown(0))
                {
                    fllow = false;
                    if (hitInfo != null)
                    {
                        hitInfo.hitNormal = hit.normal;
                        var points = hit.point;
                        points.y = point.y;
                        // The stored point keeps the hit's x and z with the adjusted height, e.g.
                        // a hit at (2, 1.3, 4) on layer "1" gives (2, 0.01, 4).
                        hitInfo.hitPosition = points;
                        hitInfo.hitObj = hit.collider.gameObject;
                        type = LayerType.None;
                        if(obj && obj.tag == "model"  && !obj.GetComponent<TuoDongQiangMian>())
                        {
                            obj.transform.position = points;
                        }
                    }
                    // Destroying the follower stops further updates, so only the first click is
                    // recorded.
                    UnityEngine.Object.Destroy(this.gameObject);
                }
            }
        }
    }
    public enum LayerType
    {
        Floor,
        Door,
        Window,
        Roof,
        Face,
        None
    }
    public static LayerType type = LayerType.None;

    public static bool mGetBool()
    {
        return fllow;
    }
}
