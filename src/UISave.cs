/*
 * Runs a save dialog with two tabs, "basic" and "scheme", whose inputs write straight into
 * PlaneUIMgr.BaseInfo and PlaneUIMgr.PlaneInfo. Start fills the style, type and province lists
 * through FunctionInterFace and shows the top CAD image. It also subscribes to OnChangeCity
 * messages; the subscription is removed in OnDestroy. Each region choice stores its id, loads the
 * next region level into a second grid, and reloads the estate dropdown from the province, city
 * and area ids. The scheme tab is filled from the UISaveData passed to Init the first time it
 * opens. Confirming saves only when a plan name is present.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using LitJson;
using DG.Tweening;
using script.common;

/// <summary>
/// Carries the area and room-count strings that the scheme tab shows; the counts are shown with 室,
/// 厅, 卫 and 厨 suffixes.
/// </summary>
public class UISaveData : UIData
{
    public string m_Built_upArea;
    public string m_inArea;
    public string m_shiLab;
    public string m_tingLab;
    public string m_weiLab;
    public string m_chuLab;
    public UISaveData(string Built_upArea, string inArea, string shiLab, string tingLab, string weiLab,string chuLab)
    {
        m_Built_upArea = Built_upArea;
        m_inArea = inArea;
        m_shiLab = shiLab;
        m_tingLab = tingLab;
        m_weiLab = weiLab;
        m_chuLab = chuLab;
    }
}

public class UISave : UIBase
{
    public enum InfoType
    {
        Base,
        Programme
    }

    private Transform trans;

    public Toggle jibenBtn;
    public Toggle fanganBtn;
    public GameObject jiBenObj;
    public GameObject fangAnObj;
    public Text jibenText;
    public Text fangAnText;

    public Button sureBtn;
    public Button closeBtn;
    public Button returnBtn;

    public Dropdown roomStyleBtn;
    public Dropdown roomTypeBtn;
    public Dropdown choiceEstateBtn;
    public Dropdown bulidType;

    public Button cityBtn;
    public GameObject cityObjGrid;
    public GameObject cityErjiGrid;
    public Text cityText;

    public Text Built_upAreaText;
    public Text inAreaText;
    public Text shiText;
    public Text tingText;
    public Text weiText;
    public Text chuText;
    UISaveData mMyData;

    /// <summary>
    /// Region ids kept from earlier choices. A level not chosen yet keeps its last value, which
    /// starts at 0.
    /// </summary>
    int provinceID;
    int cityId;
    int areaId;

    /// <summary>
    /// Static, so the selected tab is shared by all instances and outlives the panel.
    /// </summary>
    public static InfoType infoType = InfoType.Base;
    /// <summary>
    /// Set to false the first time the scheme tab opens, so OnInit fills it only once.
    /// </summary>
    public bool m_fristIson = true;
    public override bool Init(UIData data)
    {
        mMyData = data as UISaveData;
        trans = this.gameObject.transform;
        return true;
    }
    protected override void Start()
    {
        base.Start();
        // The CAD texture must be created before the next line reads CommonUtils.CADtex.
        OrderMgr.CreatTopCAD();
        this.trans.Find("bg/jibenPanel/Bg/btn").GetComponent<RawImage>().texture = CommonUtils.CADtex;
        Transform jibenPanel = trans.Find("bg/jibenPanel");
        InputField roomInput = jibenPanel.Find("InputField").GetComponent<InputField>();
        InputField nameText = jibenPanel.Find("name").GetComponent<InputField>();
        InputField numberText = jibenPanel.Find("number").GetComponent<InputField>();

        // Pre-fills the name input with a plan name already stored from an earlier edit.
        if (PlaneUIMgr.BaseInfo.planeName != null)
        {
            roomInput.text = PlaneUIMgr.BaseInfo.planeName;
        }
        roomInput.onEndEdit.AddListener((string _str) =>
        {
            OnRoomName(_str);
        });
        nameText.onEndEdit.AddListener((string _str) =>
        {
            OnUserName(_str);
        });
        numberText.onEndEdit.AddListener((string _str) =>
        {
            OnUserNumber(_str);
        });

        jibenBtn.onValueChanged.AddListener((bool ison) =>
        {
            OnJiben(ison);
        });
        fanganBtn.onValueChanged.AddListener((bool ison) =>
        {
            OnFangAn(ison);
        });

        sureBtn.onClick.AddListener(OnSure);
        closeBtn.onClick.AddListener(OnClose);
        returnBtn.onClick.AddListener(OnClose);

        // The last argument is the caption each dropdown shows for its placeholder entry.
        SystemEvt.StartCoroutineAction.Invoke(FunctionInterFace.RefreshDropList(EnumList.OnGoodsClass.getRoomStyle, IUrl.RoomStyle, roomStyleBtn, "房间风格"));
        SystemEvt.StartCoroutineAction.Invoke(FunctionInterFace.RefreshDropList(EnumList.OnGoodsClass.getRoomType, IUrl.RoomType, roomTypeBtn, "房间类型"));
        // Region parent id 0 requests the top level, which is the province list.
        SystemEvt.StartCoroutineAction.Invoke(FunctionInterFace.RefreshList(EnumList.OnGoodsClass.getCity,
             string.Format(IUrl.RegionName, script.loginRegister.LoginSucces.tokens, 0), cityObjGrid, EnumList.GetRegion.province));

        // Registers on a static handler, so OnDestroy must remove it or messages would still reach
        // this panel after it is gone.
        GameMessage<MessageDef.OnChangeCity>.msgHandler += onChangeCity;

        roomStyleBtn.onValueChanged.AddListener((int value) =>
        {
            OnRoomStyle(value);
        });
        roomTypeBtn.onValueChanged.AddListener((int value) =>
        {
            OnRoomType(value);
        });
        choiceEstateBtn.onValueChanged.AddListener((int value) =>
        {
            // Index 0 is the placeholder entry, so its caption is restored to the prompt text.
            if (value == 0)
            {
                choiceEstateBtn.captionText.text = "选择楼盘/小区";
            }
        });
        bulidType.onValueChanged.AddListener((int value) =>
        {
            if (value == 0)
            {
                bulidType.captionText.text = "房屋类型";
            }
        });

        Transform fanganPanel = trans.Find("bg/fanganPanel");
        // These dropdowns are looked up under the scheme panel and are separate from the bulidType
        // and choiceEstateBtn fields.
        Dropdown m_buildTypeBtn = fanganPanel.Find("buildType").GetComponent<Dropdown>();
        Dropdown m_choiceEstateBtn = fanganPanel.Find("choiceEstateBtn").GetComponent<Dropdown>();
        m_buildTypeBtn.onValueChanged.AddListener((int value) =>
        {
            OnStyleBuildType(value, m_buildTypeBtn);
        });
        m_choiceEstateBtn.onValueChanged.AddListener((int value) =>
        {
            OnChoiceEstate(value);
        });
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        GameMessage<MessageDef.OnChangeCity>.msgHandler -= onChangeCity;
    }

    void OnRoomName(string str)
    {
        PlaneUIMgr.BaseInfo.planeName = str;
    }
    void OnRoomStyle(int m_value)
    {
        // Entry 0 is the placeholder. It restores the caption and stores an empty style.
        if (m_value == 0)
        {
            roomStyleBtn.captionText.text = "房间风格";
        }
        string style = string.Empty;
        if (m_value != 0)
        {
            // The dropdown index is used directly as the key into the list FunctionInterFace
            // filled for this dropdown.
            if (FunctionInterFace.m_styleRoom[m_value] != null)
            {
                style = FunctionInterFace.m_styleRoom[m_value];
            }
        }
        PlaneUIMgr.BaseInfo.fengge = style;
    }
    void OnRoomType(int m_value)
    {
        if (m_value == 0)
        {
            roomTypeBtn.captionText.text = "房间类型";
        }
        string style = string.Empty;
        if (m_value != 0)
        {
            if (FunctionInterFace.m_RoomType[m_value] != null)
            {
                style = FunctionInterFace.m_RoomType[m_value];
            }
        }
        PlaneUIMgr.BaseInfo.houseType = style;
    }

    void OnUserNumber(string str)
    {
        PlaneUIMgr.BaseInfo.telphone = str;
    }
    void OnUserName(string str)
    {
        PlaneUIMgr.BaseInfo.UserName = str;
    }
    void OnStyleBuildType(int value, Dropdown m_drop)
    {
        string style = string.Empty;
        // Stores the visible caption instead of looking the index up in a list. Index 0 stores an
        // empty string.
        if (value != 0)
        {
            style = m_drop.captionText.text;
        }
        PlaneUIMgr.PlaneInfo.buildType = style;
    }
    void onChangeCity(MessageDef.OnChangeCity arg)
    {
        if (arg.arg_regin == EnumList.GetRegion.province)
        {
            provinceID = arg.arg_index;
        }
        else if (arg.arg_regin == EnumList.GetRegion.city)
        {
            cityId = arg.arg_index;
        }
        else if (arg.arg_regin == EnumList.GetRegion.area)
        {
            areaId = arg.arg_index;
        }

        PlaneUIMgr.PlaneInfo.cityType = arg.arg_name;
        this.cityText.text = arg.arg_name;
        // Shows the container two levels above the sub-region grid, which is where the next
        // level's choices appear.
        this.cityErjiGrid.transform.parent.parent.gameObject.SetActive(true);

        // Destroy takes effect at the end of the frame, so childCount stays fixed during this loop
        // and every old entry is removed.
        for (int i = 0; i < this.cityErjiGrid.transform.childCount; i++)
        {
            GameObject.Destroy(this.cityErjiGrid.transform.GetChild(i).gameObject);
        }
        // A province choice loads its cities and a city choice loads its areas. Any other level
        // loads with GetRegion.province and the chosen index as parent.
        if (arg.arg_regin == EnumList.GetRegion.city)
        {
            SystemEvt.StartCoroutineAction.Invoke(FunctionInterFace.RefreshList(EnumList.OnGoodsClass.getCity,
                                  string.Format(IUrl.RegionName, script.loginRegister.LoginSucces.tokens, arg.arg_index), this.cityErjiGrid, EnumList.GetRegion.area));
        }
        else if (arg.arg_regin == EnumList.GetRegion.province)
        {
            SystemEvt.StartCoroutineAction.Invoke(FunctionInterFace.RefreshList(EnumList.OnGoodsClass.getCity,
                           string.Format(IUrl.RegionName, script.loginRegister.LoginSucces.tokens, arg.arg_index), this.cityErjiGrid, EnumList.GetRegion.city));
        }
        else
        {
            SystemEvt.StartCoroutineAction.Invoke(FunctionInterFace.RefreshList(EnumList.OnGoodsClass.getCity,
                           string.Format(IUrl.RegionName, script.loginRegister.LoginSucces.tokens, arg.arg_index), this.cityErjiGrid, EnumList.GetRegion.province));
        }


        // Uses all three stored ids. For example, after picking province 5 and then city 12 with
        // no area chosen yet, the request is built from 5, 12 and 0.
        SystemEvt.StartCoroutineAction.Invoke(FunctionInterFace.RefreshDropList(EnumList.OnGoodsClass.getChoiceEstate,
            string.Format(IUrl.CommunityData, this.provinceID, this.cityId, this.areaId), this.choiceEstateBtn, "选择楼盘/小区"));
    }
    void OnChoiceEstate(int value)
    {
        string style = string.Empty;
        if (value != 0)
        {
            if (FunctionInterFace.m_GetChoiceEstate[value] != null)
            {
                style = FunctionInterFace.m_GetChoiceEstate[value];
            }
        }
        PlaneUIMgr.PlaneInfo.propertiesType = style;
    }
    void OnJiben(bool ison)
    {
        // Only the toggle turning on is handled. The off event from the other toggle is ignored.
        if (ison)
        {
            infoType = InfoType.Base;
            OnBtn(true);
        }
    }
    void OnFangAn(bool ison)
    {
        if (ison)
        {
            infoType = InfoType.Programme;
            OnBtn(false);
            if (m_fristIson)
            {
                m_fristIson = false;
                OnInit();
            }
        }
    }
    public void OnInit()
    {
        // Requires Init to have received a UISaveData; mMyData is null otherwise.
        this.Built_upAreaText.text = mMyData.m_Built_upArea;
        this.inAreaText.text = mMyData.m_inArea;
        this.shiText.text = string.Format("{0}室", mMyData.m_shiLab);
        this.tingText.text = string.Format("{0}厅", mMyData.m_tingLab);
        this.weiText.text = string.Format("{0}卫", mMyData.m_weiLab);
        this.chuText.text = string.Format("{0}厨",mMyData.m_chuLab);
    }
    void OnClose()
    {
        CommInter.OnCloseWindow(PanelName.UISave, true);
    }
    void OnSure()
    {
        string a = PlaneUIMgr.BaseInfo.planeName;
        // A null or empty plan name blocks the save and shows a red tip instead.
        if (a != null && a.Length > 0)
        {
            // The save coroutine is started and the window is closed straight away, without
            // waiting for it to finish.
            SystemEvt.StartCoroutineAction.Invoke(OrderMgr.SaveOrder());
            OnClose();
        }
        else
        {
            string str = "<color=red>请输入户型名称</color>";
            CommonUtils.SetTips(true, str, false);
        }
    }
    void OnBtn(bool m_flag)
    {
        // Shows one tab's panel and hides the other. The active tab's label takes the first colour
        // of the white/black pair.
        jiBenObj.SetActive(m_flag);
        fangAnObj.SetActive(!m_flag);
        jibenText.color = CommonUtils.GetColor(m_flag, CommonUtils.SetColorType.SetWhite_Black);
        fangAnText.color = CommonUtils.GetColor(!m_flag, CommonUtils.SetColorType.SetWhite_Black);
    }

}
