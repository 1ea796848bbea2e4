/*
 * Lets the user place and move wall openings ("holes") on a 2D plan. CreateHole instantiates the
 * hole prefab and starts UpdatePosition, which follows the mouse over the floor layer while the
 * left button is held and asks the shared MBaseEvent instance to snap the hole to a wall. On
 * release, a hole that snapped is recorded in the static hash (hole GameObject to CubeID) through
 * AddData, and one that did not snap is destroyed. JieGouHoleMgr routes later drags and releases
 * of existing holes to OnDrag and OnUp. One shared delete button removes the selected hole and its
 * hash entry, and DataSave turns the hash into string-valued HoleOrderData records.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using script.common;
using System;

public class JieGouAddHole
{
    /// <summary>
    /// Shared event object; its CubeObj is the currently selected hole, read by AddData, OnDrag and
    /// the delete button.
    /// </summary>
    public static MBaseEvent evt = MBaseEvent.Instane;
    /// <summary>
    /// Keys are hole GameObjects and values are boxed int CubeIDs; only holes that snapped to a
    /// wall are added, and VisiCtr and DataSave read from here.
    /// </summary>
    public static Hashtable hash = new Hashtable();
    public static float distance = 0.1f;
    /// <summary>
    /// Every hole CreateHole instantiated, kept so CleanData can destroy them even if they never
    /// entered hash.
    /// </summary>
    static List<GameObject> holeList = new List<GameObject>();
    /// <summary>
    /// Single delete button, created lazily by CreateDelUI and reused for every hole.
    /// </summary>
    static GameObject delUI;
    /// <summary>
    /// Handle of the latest UpdatePosition coroutine, used to stop it when the release lands on UI.
    /// </summary>
    static Coroutine coro;

    /// <summary>
    /// Scale a hole gets when it cannot snap, and the size passed to ScaleCtr when it does.
    /// </summary>
    public static Vector3 defaultSize = new Vector3(0.9f, 2.05f, 0.25f);

    /// <summary>
    /// Last floor hit at wall height, reused for the MOUSE_UP attach because the frames after the
    /// drag loop do no raycast.
    /// </summary>
    static Vector3 mousePosi;

    ///<summary>
    ///洞口拖拽类型
    ///</summary>
    public enum CtrType
    {
        MOUSE_DOWN,
        MOUSE_DRAG,
        MOUSE_UP
    }
    /// <summary>
    /// OnDrag moves a hole only in MOUSE_DRAG; JieGouHoleMgr.Update refreshes bounds only in
    /// MOUSE_UP, which OnUp and CleanData set.
    /// </summary>
    public static CtrType ctrType = CtrType.MOUSE_UP;

    public static void CleanData()
    {
        // A null BoundList returns at once, leaving hash, holes and ctrType untouched.
        if (DragRectMgr.BoundList == null)
            return;
        hash.Clear();
        ctrType = CtrType.MOUSE_UP;
        //毁掉包围框
        for (int i = 0; i < DragRectMgr.BoundList.Count; i++)
        {
            UnityEngine.Object.Destroy(DragRectMgr.BoundList[i]);
        }
        for (int i = 0; i < holeList.Count; i++)
        {
            UnityEngine.Object.Destroy(holeList[i]);
        }
        holeList.Clear();

        /////毁尸灭迹
        DragRectMgr.BoundList.Clear();
    }

    /// <summary>
    /// 是否显示洞口
    /// </summary>
    /// <param name="bl"></param>
    public static void VisiHole(bool bl)
    {
        // Nothing is shown or hidden unless OrderMgr.openSave is true.
        if (OrderMgr.openSave == true)
        {
            foreach (DictionaryEntry de in hash)
            {
                (de.Key as GameObject).SetActive(bl);
            }
        }
    }

    #region 新建洞口
    public static void CreateHole()
    {
        // Without a structure parent the delete button is built and InitMgr is subscribed to
        // mNull; this runs again on each such call.
        if (JieGouMgr.JieGouParent == null)
        {
            CreateDelUI();
            SystemEvt.mNull += InitMgr;
        }

        GameObject cube = UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>("DoorWindow/hole"));
        Resources.UnloadUnusedAssets();
        cube.tag = "JieGou";
        // The suffix is the current hash count, so after a deletion a new hole can reuse a name:
        // with hole0 and hole1 recorded and one removed, the next hole is again named "hole1".
        cube.name = "hole" + hash.Count.ToString();

        cube.AddComponent<BoxCollider>();
        var ctr = cube.AddComponent<OpenGLOutLine>();
        ctr.MGLType = StrokeMgr.GLType.STROKE;
        ctr.CabinetType = StrokeMgr.CabinetType.HOME_DESIGN;

        cube.AddComponent<JieGouHoleMgr>();
        cube.layer = 21;

        evt.distance = 0.1f;
        // Making the new hole the current object is what lets AddData record it after release.
        evt.CubeObj = cube;
        holeList.Add(cube);
        coro = SystemEvt.StartCoroutineCorouDelgate(UpdatePosition(cube));
    }

    /// <summary>
    /// 更新位置
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    static IEnumerator UpdatePosition(GameObject obj)
    {
        bool bl = false;
        // Runs once per frame while the button is held; bl keeps the snap result of the last frame
        // whose ray hit the floor.
        while (Input.GetMouseButton(0))
        {
            yield return Message_Deal.IEwaitForEndOfFrame;
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, float.PositiveInfinity, 1 << LayerMask.NameToLayer("DiMianLayer")))
            {
                Vector3 posit = hit.point;
                // The hit point is lifted to wall height, so the hole is always positioned at
                // DHConfig.wallHeight.
                posit.y = DHConfig.wallHeight;
                obj.transform.position = posit;

                mousePosi = posit;
                if (evt != null)
                {
                    bl = evt.mAttach(obj, MEventType.EventType.MOUSE_DRAG, posit);
                    if (bl == true)
                    {
                        evt.ScaleCtr(obj, defaultSize);
                    }
                    else
                    {
                        //////吸附不到墙上，还原大小
                        obj.transform.localScale = defaultSize;
                        obj.transform.eulerAngles = Vector3.zero;
                    }
                }
            }
        }

        // Yielding a plain bool only waits one frame; it does not wait for a button-up event.
        yield return Input.GetMouseButtonUp(0);
        // A release over UI discards the hole instead of placing it.
        if (ShareFunction.CheckGuiRaycastObjects())
        {
            SystemEvt.StopCoroutineCorouDelgate(coro);
            UnityEngine.Object.Destroy(obj);
        }
        yield return null;
        if (evt != null)
        {
            evt.mAttach(obj, MEventType.EventType.MOUSE_UP, mousePosi);
            // A hole that never snapped is destroyed and all bounding boxes hidden; a snapped one
            // gets its bounds, shown boxes and a hash entry.
            if (bl == false && DragRectMgr.BoundList != null)
            {
                UnityEngine.Object.Destroy(obj);
                for (int i = 0; i < DragRectMgr.BoundList.Count; i++)
                {
                    DragRectMgr.BoundList[i].SetActive(false);
                }
            }
            else
            {
                evt.mBound(obj, MEventType.EventType.NUM_TWO);
                DragRectMgr.VisibleCtr(true);
                AddData();
            }
        }
    }

    /// <summary>
    /// Inserts the current object's CubeID or overwrites a changed one; a null or destroyed CubeObj
    /// adds nothing. Example: hash holds holeA→3 and CubeID is 5, so the entry becomes 5.
    /// </summary>
    public static void AddData()
    {
        if (evt.CubeObj && !hash.ContainsKey(evt.CubeObj))
        {
            hash.Add(evt.CubeObj, evt.CubeID);
        }
        else if (evt.CubeObj && hash.ContainsKey(evt.CubeObj))
        {
            int value = (int)hash[evt.CubeObj];
            if (value != evt.CubeID)
            {
                hash[evt.CubeObj] = evt.CubeID;
            }
        }
    }
    #endregion

    #region 恢复洞口
    public static void BackHoleCube(Vector3 pos, Vector3 scale, Vector3 angle, int cubeID)
    {
        Debug.Log("需要重新编写");
    }
    #endregion

    #region 拖拽
    /// <summary>
    /// Moves only while the button is held, the ray hits the floor layer, CubeObj is alive and
    /// ctrType is MOUSE_DRAG; canvas dragging is turned off meanwhile.
    /// </summary>
    public static void OnDrag()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        if (Input.GetMouseButton(0) && Physics.Raycast(ray, out hit, float.PositiveInfinity, 1 << LayerMask.NameToLayer("DiMianLayer"))
            && evt.CubeObj && ctrType == CtrType.MOUSE_DRAG)
        {
            bool bl = false;
            Vector3 posit = hit.point;
            CameraCtr._DragCanvas = CameraCtr.DragCanvas.no;
            posit.y = DHConfig.wallHeight;
            evt.CubeObj.transform.position = posit;
            ///解决地面被窗户, 踢脚线隐藏
            DragRectMgr.GetTwoBoundPos(evt.CubeObj);
            if (evt != null)
            {
                bl = evt.mAttach(evt.CubeObj, MEventType.EventType.MOUSE_DRAG, posit);
                if (bl == false)
                {
                    // Unlike UpdatePosition, a failed snap only clears rotation and leaves the
                    // scale as it was.
                    evt.CubeObj.transform.eulerAngles = Vector3.zero;
                }
            }
        }
    }
    #endregion

    #region 松开
    /// <summary>
    /// Ends a hole drag: shows the boxes and the delete button (creating it if needed) and turns
    /// canvas dragging back on.
    /// </summary>
    public static void OnUp()
    {
        ctrType = CtrType.MOUSE_UP;
        DragRectMgr.VisibleCtr(true);

        if (delUI)
        {
            delUI.SetActive(true);
        }
        else
        {
            CreateDelUI();
        }
        CameraCtr._DragCanvas = CameraCtr.DragCanvas.yes;
    }
    #endregion

    #region 打开洞口控制
    public static void VisiCtr()
    {
        if (hash.Count == 0)
            return;
        var coll = hash.Keys;
        foreach (GameObject obj in coll)
        {
            // Destroyed holes still present as keys are skipped.
            if (!obj)
                continue;
            Vector3 pos = obj.transform.position;
            pos.y = DHConfig.wallHeight;
            obj.transform.position = pos;
            obj.SetActive(true);
            obj.GetComponent<OpenGLOutLine>().enabled = true;
        }
    }
    #endregion

    #region 保存洞口数据
    /// <summary>
    /// Keys are "0", "1", … in Hashtable enumeration order, which need not match the order holes
    /// were added. Numbers are formatted with float.ToString under the current culture, e.g. x =
    /// 1.5 becomes "1.5".
    /// </summary>
    public static Dictionary<string, HoleOrderData> DataSave()
    {
        Dictionary<string, HoleOrderData> dic = new Dictionary<string, HoleOrderData>();
        int i = 0;
        var coll = hash.Keys;
        foreach (GameObject obj in coll)
        {
            Vector3 pos = obj.transform.position;
            Vector3 scale = obj.transform.localScale;
            Vector3 angles = obj.transform.eulerAngles;
            int cubeID = (int)hash[obj];
            HoleOrderData holeData = new HoleOrderData();
            holeData.px = pos.x.ToString();
            holeData.py = pos.y.ToString();
            holeData.pz = pos.z.ToString();

            holeData.sx = scale.x.ToString();
            holeData.sy = scale.y.ToString();
            holeData.sz = scale.z.ToString();

            holeData.rx = angles.x.ToString();
            holeData.ry = angles.y.ToString();
            holeData.rz = angles.z.ToString();
            holeData.cubeID = cubeID.ToString();

            dic.Add(i.ToString(), holeData);
            i++;
        }
        return dic;
    }

    #endregion

    #region 显示洞口包围盒
    /// <summary>
    /// Skips destroyed entries, so boxes destroyed elsewhere do not stop the loop.
    /// </summary>
    public static void VisibleCtr(bool bl)
    {
        if (DragRectMgr.BoundList != null)
        {
            for (int i = 0; i < DragRectMgr.BoundList.Count; i++)
            {
                if (DragRectMgr.BoundList[i])
                    DragRectMgr.BoundList[i].SetActive(bl);
            }
        }
    }
    #endregion

    #region 创建洞口的删除UI
    public static void CreateDelUI()
    {
        if (!delUI)
        {
            delUI = UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>("Prefabs/UI/Item/UIDelButton"));
            delUI.transform.SetParent(CommonUtils.SetCanvas());
            delUI.transform.localPosition = Vector3.zero;
            delUI.transform.localScale = Vector3.one;
            delUI.SetActive(false);
            // Clicking hides the button and the controls, destroys the selected object, then drops
            // its hash entry.
            delUI.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                delUI.SetActive(false);
                MBaseEvent.Instane.mVisibleCtr(MEventType.EngineType.NONE, false);
                if (MBaseEvent.Instane.CubeObj)
                {
                    UnityEngine.Object.Destroy(MBaseEvent.Instane.CubeObj);
                }
                RomeListElm();
            });
        }
    }
    #endregion

    #region 删除UI, 清除字典数据
    static void RomeListElm()
    {
        var coll = hash.Keys;
        foreach (GameObject key in coll)
        {
            // The loop breaks right after Remove because changing a Hashtable invalidates its
            // enumerator.
            if (key == evt.CubeObj)
            {
                hash.Remove(key);
                break;
            }
        }
        // Invokes every mNull subscriber, which includes InitMgr when CreateHole subscribed it.
        if (SystemEvt.mNull == null)
            return;
        SystemEvt.mNull();
    }
    #endregion

    #region 进入施工单界面，初始化
    static void InitMgr()
    {
        if (delUI)
        {
            delUI.SetActive(false);
        }
    }
    #endregion
}

#region 洞口保存数据
/// <summary>
/// One saved hole: position, scale and Euler angles per axis as strings, plus its CubeID.
/// </summary>
public class HoleOrderData
{
    public string px;
    public string py;
    public string pz;

    public string sx;
    public string sy;
    public string sz;

    public string rx;
    public string ry;
    public string rz;

    public string cubeID;
}
#endregion
