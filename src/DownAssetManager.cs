/*
 * Drives one item in the model library: hovering shows its collect and property buttons, hovering
 * the property button opens a property panel, and pressing starts placing or applying the item.
 * The GameObject name holds the goods ID and is parsed as an int. A press goes through
 * OnPointerDown, which checks view mode and type code, then RunOnPointerDown and AddAssets.
 * AddAssets routes the item by tool state, pay project and type to model replacement, a wallpaper
 * message, DWMng or DownAssetController.LoadGoodInfo.
 */
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using script;
using script.common;
using script.loginRegister;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

public class DownAssetManager : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler
{
    public string type;
    public JsonData jsonData;
    private GameObject shoucang;//收藏按钮
    private GameObject shuxing;//属性按钮

    public CommIngType commingType;
    private static Dictionary<string, int> pw;

    private Vector3 mDown = Vector3.zero;         //模型库保存坐标
    public bool m_ison = true;                    //收藏按钮是否有效

    //初始化
    void Start()
    {
        // When m_ison is false the buttons are never looked up, which is why the hover handlers
        // check it too.
        if (m_ison)
        {
            shoucang = transform.Find("shoucang").gameObject;
            shuxing = transform.Find("shuxing").gameObject;
            shoucang.GetComponent<Button>().onClick.AddListener(() => {
                // The collection request URL is built from the login token and this object's name,
                // the goods ID.
                SystemEvt.StartCoroutineAction.Invoke(CommonUtils.OnAddCollection(string.Format(IUrl.AddMyCollection, LoginSucces.tokens, this.gameObject.name)));
            });
            //属性按钮添加监听事件
            ShareFunction.EventSelf(shuxing, EventTriggerType.PointerEnter, OnPropertyPointerEnter);
            ShareFunction.EventSelf(shuxing, EventTriggerType.PointerExit, OnPropertyPointerExit);
        }
    }
    //鼠标划入
    public void OnPointerEnter(PointerEventData eventData)
    {
        //拼图以及墙面
        if (m_ison)
        {
            shuxing.SetActive(true);
            shoucang.SetActive(true);
        }
    }
    //鼠标划出
    public void OnPointerExit(PointerEventData eventData)
    {
        //拼图以及墙面
        if (m_ison)
        {
            shuxing.SetActive(false);
            shoucang.SetActive(false);
        }
    }
    //属性按钮鼠标划入
    public void OnPropertyPointerEnter(BaseEventData data)
    {
        // OnClose only closes the panel while this flag is still true, so clearing it elsewhere
        // keeps the panel open.
        Message_Deal.IsCloseDetails = true;
        CommInter.OnOpenWindow(PanelName.UIProperty,
            new UIPropertyData(
                this.transform.name,
                jsonData["name"].ToString(),
                jsonData["seller_id"].ToString(),
                transform.Find("frame").GetComponent<RawImage>().texture,
                jsonData["size"].ToString()
            ), true, null);
    }
    //属性按钮鼠标划出
    public void OnPropertyPointerExit(BaseEventData data)
    {
        // The half-second fade to full alpha acts as a delay before OnClose runs.
        gameObject.GetComponent<Image>().DOFade(1, 0.5f).OnComplete(OnClose);
    }
    void OnClose()
    {
        if (Message_Deal.IsCloseDetails)
        {
            CommInter.OnCloseWindow(PanelName.UIProperty, true);
        }
    }

    //鼠标点击
    public void OnPointerDown(PointerEventData data)
    {

        if (data.pointerId == -1 && Input.touchCount == 0)
        {
            // Outside top view, types "61" and "2" are refused with a prompt; in top view only
            // "0", "2" and "61" pass, e.g. type "5" shows a tip and returns.
            if (EnumList.mType != EnumList.ViewType.Top)
            {
                switch (type)
                {
                    case "61":
                    case "2":
                        CommonUtils.SetTips(true, "请切换到顶面视图", false); return;
                }
            }
            else
            {
                switch (type)
                {
                    case "0":
                    case "2":
                    case "61":
                        break;
                    default:
                        CommonUtils.SetTips(true, "顶面模式不能选取家具模型放置", false); return;
                }
            }
            RunOnPointerDown();
        }
        // Runs for accepted left clicks and for other presses, but not for refused types, which
        // return earlier.
        GameTool.GameToolCtr.ActiveTool(null);
    }
    private void RunOnPointerDown()
    {
        MBaseEvent.Instane.mVisibleCtr(MEventType.EngineType.NONE, false);
        AddAssets();
    }

    /// <summary>
    /// 获取物体下载
    /// </summary>
    private void AddAssets()
    {
        if (OverrideModelToolPlaneController.sType == OverrideModelToolPlaneController.ToolSelect.TiHuanModel)
        {
            if (CommData.m_seleObject != null)
            {
                // In replace mode the selected object is swapped for this goods ID; with no
                // selection nothing happens.
                Model.Repalce(CommData.m_seleObject, int.Parse(gameObject.name));
            }
        }
        else
        {
            // A press at exactly the screen position of the last started download is ignored, so
            // repeated clicks without moving start no duplicate load; zero means none has started
            // yet.
            if (mDown != Vector3.zero && mDown == Input.mousePosition)
            {
                return;
            }
            // Placement only happens when no tool is active; other tool states do nothing.
            if (OverrideModelToolPlaneController.sType == OverrideModelToolPlaneController.ToolSelect.None)
            {
                mDown = Input.mousePosition;
                switch (EnumList.payProject)
                {
                    case EnumList.PayProjec.NONE:
                        switch (type)
                        {
                            // Types "-1" and "0" send this item's texture and ID as a wallpaper
                            // message, types 41–43 and 51–53 go to DWMng, and all other types are
                            // downloaded as models.
                            case "-1":
                            case "0":
                                GameMessage<MessageDef.IsCommTexture>.Dispatch(new MessageDef.IsCommTexture()
                                { arg_Type = CommIngType.yz_wallpaper, arg_texture = this.GetComponentInChildren<RawImage>().texture, arg_id = this.gameObject.name });

                                break;
                            case "41":
                            case "42":
                            case "43": //饰品
                            case "51":
                            case "52":
                            case "53":  //拼图     
                                DWMng.CreateDW(int.Parse(base.name), type);
                                break;
                            default:
                                DownAssetController.LoadGoodInfo(int.Parse(base.name), type);
                                break;
                        }
                        break;
                    //指定的下载 
                    case EnumList.PayProjec.Floor:
                        // Under the Floor and Wall pay projects every type is downloaded as a
                        // model.
                        DownAssetController.LoadGoodInfo(int.Parse(base.name), type);
                        break;
                    case EnumList.PayProjec.Wall:
                        DownAssetController.LoadGoodInfo(int.Parse(base.name), type);
                        break;
                }


            }
        }
    }
}
