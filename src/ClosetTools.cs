/*
 * Creates one open button on the shared canvas and routes its click through static delegates: when
 * the current selection is a Drawer the click fires UI_OpenDrawer.ClickEvt, otherwise
 * UI_OpenDoor.ClickEvt, and the button then hides. Other code shows or hides the button through
 * the static Show delegate, which each constructed UI_OpenDoor wires to its ShowHdl.
 */
using System.Collections.Generic;
using UnityEngine;
using Alchemy;
using System;
using Random = UnityEngine.Random;

public class UI_OpenDoor
{
    public enum ShowPos
    {
        MousePos
    }
    GameObject open;
    Canvas cvs;
    public UI_OpenDoor()
    {
        open = GameObject.Instantiate(Resources.Load("YiGui/OpenDoor/BtnOpen")) as GameObject;
        open.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(Click);
        // Show stays null until an instance has been constructed, and callers such as SelectionMgr
        // invoke it without a null check, so an instance must exist before them.
        Show += ShowHdl;
        cvs = CommonUtils.SetCanvas().GetComponent<Canvas>();
        open.transform.SetParent(cvs.gameObject.transform);
        open.transform.localScale = Vector3.one;
        open.SetActive(false);
    }

    void Click()
    {
        if (ClosetTools.GetData(SelectionMgr.selectedObj).type == BoxType.Drawer)
        {
            if (UI_OpenDrawer.ClickEvt != null) UI_OpenDrawer.ClickEvt();
        }
        else if (ClickEvt != null)
        {
            ClickEvt();
        }
        ShowHdl(false, ShowPos.MousePos);
    }

    void ShowHdl(bool show, ShowPos pos)
    {
        open.SetActive(show);
        if (show)
        {
            // Subtracting half the canvas pixel size turns the bottom-left based mouse position
            // into an offset from the centre; on a 1920x1080 canvas a mouse at (960,540) gives
            // (0,0).
            Vector3 v = new Vector3(cvs.pixelRect.width / 2, cvs.pixelRect.height / 2);
            open.transform.localPosition = Input.mousePosition - v;
        }
    }
    public static List<GameObject> doorList = new List<GameObject>();
    public static Action ClickEvt;
    public static Action ClickAllEvt;
    public static Action<string> doorDir;
    public static Action<bool, ShowPos> Show;
}

public class UI_OpenDrawer
{
    public static List<GameObject> drawerList = new List<GameObject>();
    public static Action ClickEvt;
    public static Action ClickAllEvt;

    public UI_OpenDrawer()
    {
    }

    void OnClick()
    {
    }

    void ShowHdl()
    {
    }
}
