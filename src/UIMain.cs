/*
 * Lobby screen controller. In the LobbyHome state it wires the left toggles, and each selection
 * derives a CommIngType from the toggle's name, stores it in EnumList.m_commType, shows the
 * matching child of panelTrans and broadcasts an IsTag message. Start caches the model and
 * combination containers and their layouts, and publishes panelTrans and the containers through
 * statics shared with OverrideGoodsCatalog. OnPanel relies on these cached components to resize
 * the grids before it opens the slider or brand view.
 */
using UnityEngine;
using UnityEngine.UI;
using script.common;

public class UIMain : UIBase
{
    public GameObject logoImg;
    public GameObject Togg1Obj;
    public Toggle[] Togg1;
    public Transform panelTrans;
    public static Transform share_panelTrans;
    public GameObject modelObj;
    public GameObject combinationObj;
    private RectTransform modelRectTrans;
    private RectTransform combinationTrans;
    private GridLayoutGroup modelGrid;
    private GridLayoutGroup combinationGrid;
    public CommIngType commType;

    public GameObject m_bgObj;
    private GameObject m_qigeObj;
    private GameObject m_shuomodaObj;
    private GridLayoutGroup m_grid;



    public override bool Init(UIData data)
    {
        OnInit();
        return true;
    }

    private void OnInit()
    {
        // Toggles are wired only in the lobby; other states hide the logo and toggle bar, except
        // YingZhuang, which leaves them as they are.
        if (EnumList.m_mainState ==MainState.LobbyHome )
        {
            OnSetLeftTagShow(true);
            
            for (int i = 0; i < Togg1.Length; i++)
            {
                Toggle tog = Togg1[i];
                tog.onValueChanged.RemoveAllListeners();
                tog.onValueChanged.AddListener((bool a) => { OnTogg(tog); });
            }
            Togg1[0].isOn = true;
            // Called directly as well, because setting isOn raises onValueChanged only when the
            // value changes, and the first toggle may already be on.
            OnTogg(Togg1[0]);
        }
        else if (EnumList.m_mainState != MainState.YingZhuang)
        {
            OnSetLeftTagShow(false);
        }
    }

    protected override void Start()
    {
        base.Start();
        OverrideGoodsCatalog.modelObj = modelObj;
        OverrideGoodsCatalog.combinationObj = combinationObj;
        share_panelTrans = panelTrans;
        modelRectTrans = modelObj.GetComponent<RectTransform>();
        combinationTrans = combinationObj.GetComponent<RectTransform>();
        modelGrid = modelObj.GetComponent<GridLayoutGroup>();
        combinationGrid = combinationObj.GetComponent<GridLayoutGroup>();

    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    private void OnTogg(Toggle toggle)
    {
        CommonUtils.SetTagTogg(toggle);
        string tags = toggle.name;
        int id = tags.Length;
        // Same as Substring(6): the part of the name after its first six characters is the numeric
        // id, so "Toggle3" gives "3".
        string id2 = tags.Substring(id - (id - 6));
        if (EnumList.m_mainState == MainState.YingZhuang)
        {
            // In YingZhuang the same toggles map to ids offset by 50, so "3" becomes "53".
            id2 = (int.Parse(id2) + 50).ToString();
        }
        EnumList.m_commType = (CommIngType)int.Parse(id2);
        this.commType = EnumList.m_commType;
        if (toggle.isOn)
        {
            // These three tabs always open. Any other tab opens only when
            // CommonUtils.SetHouseTips(true) returns true, and IsTag is dispatched in both cases.
            if (this.commType == CommIngType.LobbyHome || this.commType == CommIngType.myRecord || this.commType == CommIngType.yangbanjian)
            {
                this.OnPanel(id2, toggle.isOn);
            }
            else if (CommonUtils.SetHouseTips(true))
            {
                OnPanel(id2, toggle.isOn);
            }

            GameMessage<MessageDef.IsTag>.Dispatch(new MessageDef.IsTag { m_IngType = this.commType });
        }
    }

    private void OnPanel(string str, bool iSon)
    {
        for (int i = 0; i < panelTrans.childCount; i++)
        {
            GameObject gameObject = panelTrans.GetChild(i).gameObject;
            // Only the child named "panel_" plus the id stays active, for example "panel_3"; every
            // other child is hidden.
            if (gameObject.name == "panel_" + str)
            {
                gameObject.SetActive(true);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
        if (commType == CommIngType.modelLibrary)
        {
            // The height allows one row per child: a cell of 200 with spacing 10 and 5 children
            // gives 1050.
            modelRectTrans.sizeDelta = new Vector2(modelRectTrans.sizeDelta.x, (modelGrid.cellSize.y + modelGrid.spacing.y) * modelObj.transform.childCount);
            modelObj.SetActive(true);
        }
        else
        {
            modelObj.SetActive(false);
        }
        if (commType == CommIngType.CombinatorialLibrary)
        {
            combinationTrans.sizeDelta = new Vector2(combinationTrans.sizeDelta.x, (combinationGrid.cellSize.y + combinationGrid.spacing.y) * combinationObj.transform.childCount);
            combinationObj.SetActive(true);
        }
        else
        {
            combinationObj.SetActive(false);
        }
        CommonUtils.SortUI(Togg1Obj.transform, 10);
        if (iSon)
        {
            // The library tabs open the shared slider panel under panelTrans; the brand hall
            // initialises UIBrand instead.
            if (commType == CommIngType.modelLibrary || commType == CommIngType.CombinatorialLibrary)
            {
                CommInter.OnOpenWindow(PanelName.UICommSliderPanel, new UICommSliderPanelData(commType, 10, 1, null), true, panelTrans);
            }
            else if (commType == CommIngType.brandHall)
            {
                UIBrand.OnInit();
            }
        }
    }

    private void OnSetLeftTagShow(bool mFlag)
    {
        logoImg.SetActive(mFlag);
        Togg1Obj.SetActive(mFlag);
    }
}
