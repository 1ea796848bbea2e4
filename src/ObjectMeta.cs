/*
 * Gives placed scene objects behaviour by tag. Start registers them in shared tables by GameObject
 * name, and OnDestroy removes their data. A mouse-up opens a context menu chosen by the active
 * project. In the 2D view it also toggles a single shared selection, which opens or closes the
 * room panel for floors. Menu entries call back into the object to start tile mode, edit a region
 * or clear the object. OnRenderObject runs any RendAction and draws Tile's grid for the dragged or
 * selected object.
 */
using Alchemy;
using script.common;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class ObjectMeta : MonoBehaviour
{
    //当渲染时
    public Action RendAction;

    /// <summary>
    /// Passed to HouseMng.OpenRoomPanel when a FLOOR object becomes selected.
    /// </summary>
    public AnalyticGeometry2D.Point index;

    //选择项
    static ObjectMeta selected;

    private static Dictionary<string, int> rg;
    private static Dictionary<string, int> rh;

    private static Dictionary<string, int> rj;

    private static Action rk;

    private static Dictionary<string, int> rl;

    /// <summary>
    /// Records the object by tag under its GameObject name so other code can find it; ceramic tiles
    /// also get an attach point, which OnDestroy deletes again.
    /// </summary>
    void Start()
    {
        switch (this.tag)
        {
            case "tile_cube":
            case "tile_floor":
            case "PinHua":
            case "YZ_DecoratingLine":
            case "YZ_KickingLine":
            case "YZ_BoDa":
                FloorTileMng.createdObjs.Add(gameObject.name, gameObject);
                break;

            case "YZ_ceramicTile":
                FloorTileMng.createdObjs.Add(gameObject.name, gameObject);
                Tile.AddAttachPoint(gameObject);
                break;

            case "Ceil_DingJiaoXian":
                Ceiling.ceilingObjsInfo[gameObject.name] = new CeilingInfo { thisObj = gameObject, ceilingType = CommIngType.cell_dingjiaoxian };
                break;
        }
    }

    void OnMouseUp()
    {
        // Clicks over UI elements are ignored, so pressing a button does not also act on the scene
        // object behind it.
        if (EventSystem.current.IsPointerOverGameObject()) return;

        switch (EnumList.payProject)
        {
            case EnumList.PayProjec.YingZhuang:
                CreateYingZhuangUI();
                break;

            case EnumList.PayProjec.TileEidtor:
                CreateTileUI();
                break;
        }

        switch (EnumList.mType)
        {
            case EnumList.ViewType.TwoD:
                Selecte();
                break;
        }
    }

    void Selecte()
    {

        // Clicking the object that is already selected toggles the selection off.
        if (this == selected)
        {
            UnSelecte();
            return;
        }

        // The previous selection is released first, so its room panel closes before a new one may
        // open.
        if (selected != null)
        {
            selected.UnSelecte();
        }

        //记录被选择
        selected = this;

        //选择后执行
        switch (this.tag)
        {
            case "FLOOR":
                HouseMng.OpenRoomPanel(index);
                break;
        }
    }

    public void UnSelecte()
    {
        // Only the current selection may clear itself, so a call on any other object changes
        // nothing.
        if (selected != this)
            return;
        selected = null;

        switch (this.tag)
        {
            case "FLOOR":
                HouseMng.CloseRoomPanel();
                break;
        }
    }

    void OnRenderObject()
    {
        if (this.RendAction != null)
            this.RendAction();

        // Tile's grid is drawn only for the object Tile is dragging or has selected, once per
        // render of this object.
        if (this.gameObject == Tile.dragObj || this.gameObject == Tile.seltObj)
            Tile.DrawGird(this.gameObject);
    }

    /// <summary>
    /// Drops this object's entries from the shared tables so they do not outlive it; each Remove is
    /// guarded by ContainsKey, so objects never recorded pass through.
    /// </summary>
    void OnDestroy()
    {
        switch (this.tag)
        {
            case "tile_cube":
            case "tile_floor":
            case "PinHua":
            case "YZ_DecoratingLine":
            case "YZ_KickingLine":
            case "YZ_BoDa":
                if (MatData.yzInfo.ContainsKey(this.gameObject.name))
                    MatData.yzInfo.Remove(this.gameObject.name);
                break;

            case "YZ_ceramicTile":
                if (MatData.yzInfo.ContainsKey(this.gameObject.name))
                    MatData.yzInfo.Remove(this.gameObject.name);

                Tile.DeleteAttachPoint(this.gameObject);
                break;

            case "Ceil_DingJiaoXian":
                if (Ceiling.ceilingObjsInfo.ContainsKey(this.gameObject.name))
                    Ceiling.ceilingObjsInfo.Remove(this.gameObject.name);

                break;
        }
    }

    void CreateYingZhuangUI()
    {
        // While FloorTileMng.flag is set, no menu opens at all.
        if (FloorTileMng.flag)
        {
            return;
        }
        switch (this.tag)
        {
            case "WALL":
            case "FLOOR":
            case "tile_cube":
            case "tile_floor":
            case "YZ_BoDa":
            case "YZ_ceramicTile":
            case "EditRegion_Edge":
            case "EditRegion_PL":
            case "roof":

                // The menu sits at the mouse in UI coordinates, offset by (180, -40); e.g. a mouse
                // at UI position (100, 200) places it at (280, 160).
                Vector2 pos = ShareFunction.TurnToUGUI(Input.mousePosition);
                pos += new Vector2(180, -40);
                // The second action slot is null, so that menu entry has no callback attached.
                CommInter.OnOpenWindow(PanelName.Comm_Tips, new Comm_TipsData(
                    pos,

                    () => Func1(), null, () => Func3(), () => Func4(), () => Func5()

                ), true, null);
                break;
        }
    }

    void CreateTileUI()
    {
        // Tile.flag swallows exactly one click: it is cleared and this click opens no editor.
        if (Tile.flag)
        {
            Tile.flag = false;
            return;
        }

        if (this.CompareTag("YZ_ceramicTile"))
        {
            Vector2 pos = ShareFunction.TurnToUGUI(Input.mousePosition);
            pos += new Vector2(80, 40);
            // Both editor actions close the editor afterwards: one starts tile padding on this
            // object, the other runs Func4 to clear it.
            CommInter.OnOpenWindow(PanelName.UICommEditor, new UICommEditorData(EditorType.tile, pos,
            delegate () { Tile.StartPadding(this.gameObject); CommInter.OnCloseWindow(PanelName.UICommEditor, false); }, () => { Func4(); CommInter.OnCloseWindow(PanelName.UICommEditor, false); }), true, null);
        }
    }

    void Func1()
    {
        Tile.StartTileMode(this.gameObject);
    }

    void Func3()
    {
        // Region editing is offered only for these three projects; the end button appears only if
        // EditeRegion returned a region.
        if (EnumList.payProject == EnumList.PayProjec.YingZhuang
            || EnumList.payProject == EnumList.PayProjec.Wall
            || EnumList.payProject == EnumList.PayProjec.Floor)
        {
            EditRegion region = EditRegion.EditeRegion(this.gameObject);
            FloorTileMng.ClosePlane();

            //加载结束按钮
            if (region != null)
                CommonUtils.SetEditorButton(true, () => OnEndEditeBtn(region));
        }
    }

    void Func4()
    {
        // Placed decorations are destroyed outright, and their data is then cleared by OnDestroy.
        // Surfaces keep their object and are reset instead: original texture restored, size set to
        // 1 by 1, UVs rebuilt at unit scale and the record removed.
        switch (this.tag)
        {
            case "tile_cube":
            case "tile_floor":
            case "PinHua":
            case "YZ_DecoratingLine":
            case "YZ_ceramicTile":
            case "YZ_KickingLine":
            case "YZ_BoDa":
                GameObject.Destroy(this.gameObject);
                break;

            case "EditRegion_Edge":
            case "EditRegion_PL":
            case "WALL":
            case "FLOOR":
                Debug.Log("clear");
                if (MatData.yzInfo.ContainsKey(this.name))
                {
                    MatData.yzInfo[this.name].mainTex = MatData.yzInfo[this.name].origTex;
                    GetComponent<MeshRenderer>().material.mainTexture = MatData.yzInfo[this.name].mainTex;
                    MatData.yzInfo[this.name].matInfo.width = 1;
                    MatData.yzInfo[this.name].matInfo.height = 1;
                    GetComponent<MeshFilter>().mesh.uv = MeshGenerator.T_BuildUVW(GetComponent<MeshFilter>().mesh, 1f, 1f, 1f);
                    MatData.yzInfo.Remove(this.name);
                }
                else
                    Debug.Log("none info");

                break;
        }

    }

    void Func5()
    {
        Debug.Log("帮助");
    }

    void OnEndEditeBtn(EditRegion _region)
    {
        // A null region is ignored; after finishing the edit, the view switches to 3D through the
        // view-state message.
        if (_region == null) return;
        _region.OnDownEditeBtn();

        Mess.OnViewState(EnumList.ViewType.ThreeD);
    }
}
