/*
 * Runs the ceiling-editing mode. Initialize and UnInitialize pass MainState.Ceiling to
 * Message_Deal.IsTagType to switch the mode on and off. Entering also opens UICeiling, sets
 * payProject to YingZhuang (a roof, wall or floor then opens its menu) and hooks OnItemClick and
 * Update; leaving undoes those, ends the current region edit, returns to the 3D view and closes
 * the tips window. OnItemClick keeps exactly one
 * selected texture, id and type and shows the texture as the mouse cursor. Update routes mouse
 * button edges to handlers; left-press and right-release close the tips window unless the pointer
 * is over UI.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class CeilingInfo
{
    public GameObject thisObj;
    public CommIngType ceilingType;
}
public class Ceiling
{
    private static CommIngType curType;
    /// <summary>
    /// Maps a string key to a placed ceiling object and its type.
    /// </summary>
    public static Dictionary<string, CeilingInfo> ceilingObjsInfo = new Dictionary<string, CeilingInfo>();
    private static List<Texture> textures = new List<Texture>();
    private static List<string> ids = new List<string>();



    public static void Initialize()
    {
        Debug.Log("进入吊顶模式");
        EnumList.payProject = EnumList.PayProjec.YingZhuang;
        Message_Deal.IsTagType(true, MainState.Ceiling);
        CommInter.OnOpenWindow(PanelName.UICeiling);
        GameMessage<MessageDef.IsCommTexture>.msgHandler += OnItemClick;
        script.common.SystemEvt.updateEvt += Update;

    }
    public static void UnInitialize()
    {
        Debug.Log("退出吊顶模式");
        if (EditRegion.curEditRg != null)
        {
            EditRegion.curEditRg.OnDownEditeBtn();
        }

        Mess.OnViewState(EnumList.ViewType.ThreeD);
        CommInter.OnCloseWindow(PanelName.Comm_Tips, false);
        Message_Deal.IsTagType(false, MainState.Ceiling);
        EnumList.payProject = EnumList.PayProjec.NONE;
        GameMessage<MessageDef.IsCommTexture>.msgHandler -= OnItemClick;
        script.common.SystemEvt.updateEvt -= Update;
    }
    private static void OnItemClick(MessageDef.IsCommTexture arg)
    {
        Debug.Log(arg.arg_Type);
        // Clearing both lists first keeps a single selection, so index 0 is always the latest
        // pick; the texture must be a Texture2D, or the cast below throws.
        textures.Clear();
        ids.Clear();
        textures.Add(arg.arg_texture);
        ids.Add(arg.arg_id);
        curType = arg.arg_Type;
        MouseController.SetMouseCursor((Texture2D)textures[0], EnumList.MouseStyle.Tex);
    }

    private static void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            _LeftMouseButtonDown();
        }

        if (Input.GetMouseButtonUp(0))
        {
            _LeftMouseButtonUp();
        }
        if (Input.GetMouseButtonDown(1))
        {
            _RightMouseButtonDown();
        }

        if (Input.GetMouseButtonUp(1))
        {
            _RightMouseButtonUp();
        }
        EveryFrame();

    }
    private static void _LeftMouseButtonDown()
    {
        if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
        {
            return;
        }
        CommInter.OnCloseWindow(PanelName.Comm_Tips, false);
        return;

    }
    private static void _LeftMouseButtonUp()
    {

    }
    private static void _RightMouseButtonDown()
    {
    }
    private static void _RightMouseButtonUp()
    {
        if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
        {
            return;
        }
        CommInter.OnCloseWindow(PanelName.Comm_Tips, false);
    }
    private static void EveryFrame()
    {

    }
    private static void OnObjClick(RaycastHit hit)
    {

    }

    public static void Clear()
    {
        if (EditRegion.curEditRg != null)
        {
            EditRegion.curEditRg.Clear();
        }
    }
}
