/*
 * Handles picking objects in the scene and the panels tied to that. ModelSelect keeps the picked
 * object in the static lastEelecObj: SelcecOBJ outlines it and turns off the outline of the object
 * picked before it, opens the product panel for objects tagged "model" and slides the tool bar in.
 * Select (on a wall or floor click), UnSelect and ViewChangeUncancle take the outline and panels
 * away again. OnYZAttribute messages from the product panel are applied back to the picked object
 * through initSize. RecommendGoods fills a grid of recommended goods one page per call, and
 * InputFiledValue stores a field's text when it is pressed.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using script;
using script.common;

public class ModelSelect
{


    public enum ModelType
    {doorWindow, floor, roof, cubeFace }

    public static GameObject lastEelecObj;

    /// <summary>
    /// SelcecOBJ does nothing while this delegate returns true; by default it asks
    /// DowningMoveCtr.mGetBool.
    /// </summary>
    public static DelegateFunc.FllowMouse fllowMouse = DowningMoveCtr.mGetBool;

    public static void SelcecOBJ(GameObject curSelecObj, ModelType type)
    {
        if (fllowMouse())
        {
            return;
        }

        // If the same object is picked twice, its outline is turned off here and turned back on
        // below.
        if (lastEelecObj && lastEelecObj.GetComponent<OpenGLOutLine>())
        {
            lastEelecObj.GetComponent<OpenGLOutLine>().enabled = false;
            OverrideModelToolPlaneController.sType = OverrideModelToolPlaneController.ToolSelect.None;
        }
        lastEelecObj = curSelecObj;
        if (!curSelecObj.GetComponent<OpenGLOutLine>())
        {
            var comp = curSelecObj.AddComponent<OpenGLOutLine>();
            comp.MGLType = StrokeMgr.GLType.STROKE;
            comp.CabinetType = StrokeMgr.CabinetType.HOME_DESIGN;
        }
        else
        {
            curSelecObj.GetComponent<OpenGLOutLine>().enabled = true;
        }
        PropertyUI(curSelecObj);
        // Only objects that are not doors or windows, have no TuoDongQiangMian and are not on the
        // Jiaju_roof layer get the move tool. Roof objects get the drag-point stroke, and only in
        // Top view. Any other object keeps the plain stroke with no tool.
        if (type != ModelType.doorWindow && !curSelecObj.GetComponent<TuoDongQiangMian>() && curSelecObj.layer != LayerMask.NameToLayer("Jiaju_roof"))
        {
            curSelecObj.GetComponent<OpenGLOutLine>().MGLType = StrokeMgr.GLType.STROKE;
            GameTool.GameToolCtr.ActiveTool(curSelecObj.transform);
        }
        else if (curSelecObj.layer == LayerMask.NameToLayer("Jiaju_roof") && EnumList.mType == EnumList.ViewType.Top)
        {
            curSelecObj.GetComponent<OpenGLOutLine>().MGLType = StrokeMgr.GLType.STROKE_RAY_INPUT_DRAGPOINT;
        }
        UIToolplane(curSelecObj);
        OverrideModelToolPlaneController.GetSelectObj(curSelecObj);
    }

    /// <summary>
    /// Size of the picked object in GetSize units, measured by PropertyUI. OnYZAttributeArg divides
    /// by it, so the scale becomes the ratio of the asked size to the measured one: width 900
    /// against initSize.x 600 sets localScale.x to 1.5.
    /// </summary>
    private static Vector3 initSize = Vector3.one;
    /// <summary>
    /// Used both as the tween time and as the coroutine's wait, so the bar is hidden just as its
    /// slide ends.
    /// </summary>
    private static readonly float delayTime = 0.3f;
    private static void OnYZAttributeArg(MessageDef.OnYZAttribute arg)
    {
        Vector3 pos = lastEelecObj.transform.position;
        Vector3 rotN = lastEelecObj.transform.eulerAngles;
        lastEelecObj.transform.localScale = new Vector3(arg.width / initSize.x, arg.hight / initSize.y, arg.depth / initSize.z);
        // offground is in hundredths of a world unit, as PropertyUI multiplies y by 100: 150 puts
        // the object at y 1.5. Only the yaw comes from the panel; x and z rotation stay as they
        // were.
        lastEelecObj.transform.position = new Vector3(pos.x, arg.offground / 100.0f, pos.z);
        lastEelecObj.transform.eulerAngles = new Vector3(rotN.x, arg.angle, rotN.z);
    }


    /// <summary>
    /// 取消选择
    /// </summary>
    public static void UnSelect()
    {
        // Does nothing unless the last object still exists and has an outline. Unlike Select, it
        // leaves lastEelecObj and CommData.m_seleObject set.
        if (lastEelecObj && lastEelecObj.GetComponent<OpenGLOutLine>())
        {
            CommInter.OnCloseWindow(PanelName.UIEditorWall);
            CommInter.OnCloseWindow(PanelName.UIProduct);
            if (lastEelecObj)
            {
                lastEelecObj.GetComponent<OpenGLOutLine>().enabled = false;
            }
            OverrideModelToolPlaneController.sType = OverrideModelToolPlaneController.ToolSelect.None;
            UIToolplane();
            OverrideModelToolPlaneController.SetNull();
            MBaseEvent.Instane.mVisibleCtr(MEventType.EngineType.NONE, false);
        }
    }

    public static void Select()
    {
        // Meant to be polled each frame. It acts only on a left press that is not over the GUI, in
        // a view type other than the default. Only a hit on WallLayer or FloorLayer clears the
        // selection; a hit on anything else, or no hit at all, keeps it.
        if (Input.GetMouseButtonDown(0) && !ShareFunction.CheckGuiRaycastObjects() && EnumList.mType != default(EnumList.ViewType))
        {
            RaycastHit hit;
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out hit))
            {
                string tag = LayerMask.LayerToName(hit.transform.gameObject.layer);
                if (tag.Equals("WallLayer") || tag.Equals("FloorLayer"))
                {
                    CommInter.OnCloseWindow(PanelName.UIEditorWall);
                    CommInter.OnCloseWindow(PanelName.UIProduct);
                    if (lastEelecObj)
                    {
                        // Assumes the outline component that SelcecOBJ added is still there.
                        lastEelecObj.GetComponent<OpenGLOutLine>().enabled = false;
                        OverrideModelToolPlaneController.sType = OverrideModelToolPlaneController.ToolSelect.None;
                        CommData.m_seleObject = null;
                        lastEelecObj = null;
                    }
                    UIToolplane();
                    OverrideModelToolPlaneController.SetNull();
                    MBaseEvent.Instane.mVisibleCtr(MEventType.EngineType.NONE, false);
                }
            }
          
        }
    }

    /// <summary>
    /// Hides the panels, outline and tool bar but keeps lastEelecObj and does not call SetNull, so
    /// the selection survives the view change.
    /// </summary>
    private static void ViewChangeUncancle()
    {
        CommInter.OnCloseWindow(PanelName.UIEditorWall);
        CommInter.OnCloseWindow(PanelName.UIProduct);
        if (lastEelecObj)
        {
            lastEelecObj.GetComponent<OpenGLOutLine>().enabled = false;
        }

        UIToolplane();
        MBaseEvent.Instane.mVisibleCtr(MEventType.EngineType.NONE, false);
    }

    private static GameMessage<MessageDef.OnYZAttribute>.GameMessageHandle tq;

    private static GameMessage<MessageDef.OnYZAttribute>.GameMessageHandle ts;

    /// <summary>
    /// Only objects tagged "model" get the panel. The width, depth and height sliders range over
    /// 80% to 120% of the measured size. The ground-offset limit with wallHeight 2.8 and height 900
    /// is 2.9 × 1000 − 900 = 2000.
    /// </summary>
    private static void PropertyUI(GameObject selectObj)
    {
        if (selectObj.tag == "model")
        {
            if (!selectObj.GetComponent<ComebinMesheDemo>())
            {
                selectObj.AddComponent<ComebinMesheDemo>();
            }
            initSize = GetSize(selectObj.transform);
            MessageDef.OnYZAttribute info = new MessageDef.OnYZAttribute()
            {
                width = (int)initSize.x,
                depth = (int)initSize.z,
                hight = (int)initSize.y,
                angle = (int)selectObj.transform.eulerAngles.y,
                offground = (int)(selectObj.transform.position.y * 100),
                arg_width = new Vector2(initSize.x * 0.8f, initSize.x * 1.2f),
                arg_depth = new Vector2(initSize.z * 0.8f, initSize.z * 1.2f),
                arg_hight = new Vector2(initSize.y * 0.8f, initSize.y * 1.2f),
                arg_offground = new Vector2(0.0f, (DHConfig.wallHeight + 0.1f) * 1000 - initSize.y)
            };
            // Removing the handler before adding it keeps one subscription, however many times
            // objects are picked.
            GameMessage<MessageDef.OnYZAttribute>.msgHandler -= OnYZAttributeArg;
            GameMessage<MessageDef.OnYZAttribute>.msgHandler += OnYZAttributeArg;
            CommInter.OnOpenWindow(PanelName.UIProduct, new UIProductData(string.Empty, info));
            GameMessage<MessageDef.IsModel>.Dispatch(new MessageDef.IsModel
            {
                arg_obj = selectObj
            });
        }
    }

    /// <summary>
    /// Needs a BoxCollider. Width is the world distance between the two back corners and depth the
    /// distance along the left side, both taken at the collider's centre height, so the object's
    /// rotation does not change them. Height is the y size of the world-aligned bounds. All three
    /// are multiplied by 1000, so a collider of size (1, 2, 0.5) with uniform scale 0.6 gives width
    /// 600 and depth 300.
    /// </summary>
    private static Vector3 GetSize(Transform trans)
    {
        Vector3 size = trans.GetComponent<BoxCollider>().size / 2;
        Vector3 ori = trans.GetComponent<BoxCollider>().center;
        Vector3 pointLeft = new Vector3(ori.x - size.x, ori.y, ori.z + size.z);
        Vector3 pointRight = new Vector3(ori.x + size.x, ori.y, ori.z + size.z);
        Vector3 pointLeft_1 = new Vector3(ori.x - size.x, ori.y, ori.z + size.z);
        Vector3 pointLeft_2 = new Vector3(ori.x - size.x, ori.y, ori.z - size.z);
        pointLeft = trans.TransformPoint(pointLeft);
        pointRight = trans.TransformPoint(pointRight);
        pointLeft_1 = trans.TransformPoint(pointLeft_1);
        pointLeft_2 = trans.TransformPoint(pointLeft_2);
        Vector3 truePoint = new Vector3(Vector3.Distance(pointLeft, pointRight),
            trans.GetComponent<BoxCollider>().bounds.size.y,
            Vector3.Distance(pointLeft_1, pointLeft_2)) * 1000;
        return truePoint;
    }

    /// <summary>
    /// With an object, it shows the bar and slides it to −parent height / 2.5. Without one, and
    /// only if the bar is shown, it slides the bar down by the full parent height and hides it
    /// after delayTime.
    /// </summary>
    public static void UIToolplane(GameObject m_SetleObj = null)
    {
        GameObject go = CommonUtils.SetProductTool();
        RectTransform rt = go.GetComponent<RectTransform>();
        if (m_SetleObj)
        {
            go.SetActive(true);

            UIProductTool p = go.GetComponent<UIProductTool>();

            //y轴位置设置
            rt.DOLocalMoveY(-go.transform.parent.GetComponent<RectTransform>().rect.height / 2.5f, delayTime);
            GameMessage<MessageDef.IsModel>.Dispatch(new MessageDef.IsModel()
            {
                arg_obj = m_SetleObj
            });

            // For the listed layer values, only Copy, XuanZhuan and Del are disabled and the other
            // buttons keep their state. In every other case each child must carry a Button.
            switch (m_SetleObj.GetComponent<ModelInfo>().info.json["layer"].ToString())
            {
                case "41":
                case "42":
                case "43":
                case "51":
                case "52":
                case "53":
                    go.transform.Find("Copy").GetComponent<Button>().interactable = false;
                    go.transform.Find("XuanZhuan").GetComponent<Button>().interactable = false; ;
                    go.transform.Find("Del").GetComponent<Button>().interactable = false; ;
                    break;
                default:
                    for (int i = 0; i < go.transform.childCount; i++)
                    {
                        go.transform.GetChild(i).GetComponent<Button>().interactable = true;
                    }
                    break;

            }
        }
        //不是SeletecObj才取消掉
        else if (go.activeSelf)
        {
            OverrideModelToolPlaneController.sType = OverrideModelToolPlaneController.ToolSelect.None;
            rt.DOLocalMoveY(-go.transform.parent.GetComponent<RectTransform>().rect.height, delayTime);
            script.common.SystemEvt.StartCoroutineAction(CloseUI(go));
        }
    }

    private static IEnumerator CloseUI(GameObject m_obj)
    {
        //coroutine!
        yield return new WaitForSeconds(delayTime);
        m_obj.SetActive(false);
    }



}

/// <summary>
/// 推荐页面以及推荐模型列表初始化
/// </summary>
public class RecommendGoods
{
    private RecommendGoods() { }
    public static readonly RecommendGoods instance = new RecommendGoods();

    private GameObject gridContent;
    private int currentID;
    private int m_ID;
    public void Recommend(Transform tran, int m_id = -1)
    {
        // Without m_id, the page continues from where the last download stopped.
        if (m_id != -1)
        {
            currentID = m_id;
        }
        gridContent = tran.Find("bg/gridContent").gameObject;
        TurnNext();
    }

    private void TurnNext()
    {
        // m_ID is the start of the last request. If currentID has not moved since then, either the
        // download failed or it wrapped to the same place, so the list starts over from 0.
        if (m_ID == currentID)
        {
            currentID = 0;
        }
        script.common.SystemEvt.StartCoroutineAction(instance.DownAndReadJson(currentID));
        m_ID = currentID;
    }

    private IEnumerator DownAndReadJson(int k)
    {
        WWW www = new WWW(script.common.IUrl.RecommendGoods);
        yield return www;
        if (www.isDone && www.error == null)
        {
            JsonData jd = JsonMapper.ToObject(www.text);
            if (jd["code"].ToString() == "200")
            {
                JsonData jsonData = jd["data"];
                int index = 0;
                if (gridContent == null) yield break;
                // Trace with 4 cells and 10 items. Start 0 fills items 0 to 3 and sets currentID
                // to 4; the next call fills 4 to 7. Start 8 fills only 8 and 9, leaves the other
                // two cells unchanged, and sets currentID to (9 + 1) % 10 = 0.
                for (int j = k; j < jsonData.Count; j++)
                {
                    if (index == gridContent.transform.childCount) yield break;
                    currentID = (j + 1) % jsonData.Count;
                    string _goods_id = jsonData[j]["goods_id"].ToString();
                    string _img_url = jsonData[j]["img"].ToString();
                    // Each image has its own coroutine, and index is fixed per item, so the order
                    // in which downloads finish does not matter.
                    script.common.SystemEvt.StartCoroutineAction(DownTexture(index, _goods_id, _img_url, jsonData[j]));
                    index++;
                }
            }
        }
    }

    private IEnumerator DownTexture(int i, string goods_id, string img_url, JsonData data)
    {
        WWW www = new WWW(img_url);
        yield return www;
        if (www.isDone && www.error == null && gridContent != null)
        {
            Transform tran = gridContent.transform.GetChild(i);
            tran.gameObject.SetActive(true);
            tran.name = goods_id;
            tran.Find("Image").GetComponent<RawImage>().texture = www.texture as Texture2D;
            // The manager is added only once per cell, with m_ison false. Later fills only replace
            // its jsonData and type.
            DownAssetManager manager = tran.GetComponent<DownAssetManager>();
            if (manager == null)
            {
                manager = tran.gameObject.AddComponent<DownAssetManager>();
                manager.m_ison = false;
            }
            manager.jsonData = data;
            if (ReadJSON.ContainsKey(data, "layer"))
            {
                manager.type = data["layer"].ToString();
            }
            else
            {
                Debug.LogError("中不存在 “layer”关键字");
            }
        }
        www.Dispose();
    }

}

public class InputFiledValue : MonoBehaviour, IPointerDownHandler
{
    /// <summary>
    /// Shared by every instance: it holds the text of the last field pressed, taken before it is
    /// edited.
    /// </summary>
    public static string currValue;

    public void OnPointerDown(PointerEventData eventData)
    {
        currValue = GetComponent<InputField>().text;
    }
}
