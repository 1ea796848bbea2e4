// Hard decoration on a drawn room, driven as the Player does: the mode's button, coverings and their
// settings, tile patterns, strips, floor painting on an edited region and the tile editor.
using System.Collections.Generic;
using System.Linq;
using script.loginRegister;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test calls Harness.Elsewhere first: the outer call runs the same test again in a fresh load
/// of the program and returns true, so only that fresh run goes past the return. Dispose then
/// closes the mode, if its panel still exists, before the load is dropped.
/// </summary>
public class HardDecorationTests : System.IDisposable
{
    /// <summary>
    /// Pick clicks a tab under Tabs, waits, then clicks a good under Goods by its id and waits
    /// again.
    /// </summary>
    const string Tabs = "UIRoot/Canvas/UIHardFitting/m_togg/", Goods = "UIRoot/Canvas/UISliderPanel/wrapContent/";
    // A floor point clear of the view bar in the middle of the screen.
    static readonly Vector3 FloorSpot = new Vector3(-1.8f, 0, -1.2f);

    /// <summary>A drawn room with the mode entered by its button.</summary>
    static void EnterMode()
    {
        // EnterMain resets the program's static state and logs in a new user. The five screen
        // points trace a square and end on the first point, which closes the outline.
        Harness.EnterMain();
        Harness.Draw((700, 300), (1100, 300), (1100, 700), (700, 700), (700, 300));
        Harness.Run("click UIRoot/Canvas/UIComm/FloorTile", "wait", "frames 5");
    }

    /// <summary>The mode is left by its close button, so the next run starts outside it.</summary>
    public void Dispose() => Harness.Panel("UIHardFitting")?.GetComponent<UIHardFitting>().OnClose();

    static void ClickAt(Vector3 world)
    {
        // The world point is projected through the main camera and cut to whole pixels, then
        // clicked with a left press and release.
        var p = Camera.main.WorldToScreenPoint(world);
        Harness.Run($"mouse {(int)p.x} {(int)p.y}", "down 0", "up 0", "frames 3");
    }

    /// <summary>
    /// GameObject.Find returns null for a missing name, so a surface that was never built fails the
    /// test with an exception here.
    /// </summary>
    static Vector3 Centre(string name) => GameObject.Find(name).GetComponent<MeshRenderer>().bounds.center;
    static void Pick(string tab, string goods) => Harness.Run("click " + Tabs + tab, "wait", "click " + Goods + goods, "wait");

    [Fact]
    public void CoveringsGoOnAWallAndAFloorAndTheirSettingsAreKept()
    {
        if (Harness.Elsewhere()) return;
        EnterMode();
        // Entering the mode through the FloorTile button sets payProject to YingZhuang.
        Assert.Equal(EnumList.PayProjec.YingZhuang, EnumList.payProject);
        Pick("Toggle5", "2031");
        ClickAt(Centre("Room0wall0"));
        Pick("Toggle2", "2001");
        ClickAt(FloorSpot);
        // Good 2001 on the floor records ZhiPu as its pattern type.
        Assert.Equal(ProgramMapType.ZhiPu, MatData.yzInfo["Room0_Floor"].matInfo.programMapType);
        Pick("Toggle3", "2011");
        ClickAt(FloorSpot);
        // A later pick on the floor leaves the wall's covering as it was. Its texture is still 512
        // high, while the floor's changes below.
        Assert.Equal(512, MatData.yzInfo["Room0wall0"].mainTex.height);
        var floor = MatData.yzInfo["Room0_Floor"];
        Assert.Equal((ProgramMapType.WuFengZhiPu, 128), (floor.matInfo.programMapType, floor.mainTex.height));
        // The renderer must show the same texture object that MatData holds, not a copy.
        Assert.Same(floor.mainTex, GameObject.Find("Room0_Floor").GetComponent<MeshRenderer>().material.mainTexture);
        Assert.Null(GameObject.Find("DowningMoveCtr"));

        // Clicking a floor that already has a covering opens UIRegionalSetting, whose fields the
        // next commands fill in.
        ClickAt(FloorSpot);
        const string set = "UIRoot/Canvas/UIRegionalSetting/";
        Harness.Run("set " + set + "widthInput 3", "set " + set + "mObj/ofstX/InputField 250", "set " + set + "mObj/angle/InputField 30",
            "click " + set + "m_dropDownPanel/gridLayoutContent/align4", "click " + set + "m_dropDownPanel/gridLayoutContent/align2",
            "click " + set + "m_dropDownPanel/gridLayoutContent/align4", "frames 3");   // an alignment chosen again with one click
        var m = MatData.yzInfo["Room0_Floor"].matInfo;
        // The expected values come straight from the typed inputs: width 3, ofstX 250, angle 30.
        // CenterCenter is the alignment of align4, the last one clicked.
        Assert.Equal((3f, 250f, 30f, AlignmentType.CenterCenter), (m.lineWidth, m.ofstX, m.angle, m.aliType));

        // The close button resets payProject to NONE and brings back UITitle. The FloorTile button
        // can then enter the mode again.
        Harness.Run("click UIRoot/Canvas/UIHardFitting/m_closeBtn", "frames 3");
        Assert.Equal(EnumList.PayProjec.NONE, EnumList.payProject);
        Assert.True(Harness.Panel("UITitle").activeInHierarchy);
        Harness.Run("click UIRoot/Canvas/UIComm/FloorTile", "frames 3");
        Assert.True(Harness.Panel("UIHardFitting").activeInHierarchy);
    }

    [Fact]
    public void APatternIsComposedOnAFloor()
    {
        if (Harness.Elsewhere()) return;
        EnterMode();
        Assert.Equal(FloorTileMng.LeftMouseClickMode.None, FloorTileMng.clickMode); // no pattern armed before a pick
        // First throws if no BrickItem in UIProgramme carries this label text.
        var item = Harness.Panel("UIProgramme").GetComponentsInChildren<BrickItem>()
            .First(b => b.transform.Find("Background/Label").GetComponent<Text>().text == "工字铺");
        // Clicking the item starts its pattern, and "wait" lets it finish loading before the floor
        // is clicked.
        Program.Click(item.gameObject);
        Harness.Run("wait");
        ClickAt(FloorSpot);
        var floor = MatData.yzInfo["Room0_Floor"];
        Assert.Equal(ProgramMapType.GongZiPu, floor.matInfo.programMapType);
        // The composed texture's name joins the floor's name and the pattern type. texturIds holds
        // the single good the pattern uses.
        Assert.Equal("Room0_Floor_GongZiPu", floor.mainTex.name);
        Assert.Equal(new List<string> { "4763" }, floor.texturIds);
    }

    [Fact]
    public void PatternsOfDifferentNamesComposeDifferentUnits()
    {
        if (Harness.Elsewhere()) return;
        Texture2D Plain(byte r, byte g)
        {
            // Each 16×16 texture is one flat colour, so each source can be told apart by its
            // pixels.
            var t = new Texture2D(16, 16);
            t.SetPixels32(Enumerable.Repeat(new Color32(r, g, 0, 255), 256).ToArray());
            return t;
        }
        Texture2D a = Plain(255, 0), b = Plain(0, 255), c = Plain(0, 0), nb = null;
        // A unit's key is its width followed by one char per pixel, computed as r + 2g + 3. Source
        // a gives 258, b gives 513 and c gives 3, so the key records which source landed on each
        // pixel.
        string Unit(Texture t) => t.width + string.Concat(((Texture2D)t).GetPixels32().Select(p => (char)(p.r + 2 * p.g + 3)));
        var units = new[]
        {
            FloorTiledMgr.DaZhuanQianXiaoZhuan_201(a, b, c, null, ref nb, 2), FloorTiledMgr.DaZhuanQianXiaoZhuan_202(a, b, c, null, ref nb, 2),
            FloorTiledMgr.DaZhuanQianXiaoZhuan_301(a, b, c, null, ref nb, 2), FloorTiledMgr.DaZhuanQianXiaoZhuan_302(a, b, c, null, ref nb, 2),
            FloorTiledMgr.DaZhuanQianXiaoZhuan_303(a, b, c, null, ref nb, 2), FloorTiledMgr.MoFangPu211(a, b, null, ref nb, 2),
            FloorTiledMgr.MoFangPu241(a, b, null, ref nb, 2), FloorTiledMgr.MoFangPu246(a, b, null, ref nb, 2),
            FloorTiledMgr.MoFangPu253(a, b, null, ref nb, 2), FloorTiledMgr.MoFangPu3184(a, b, c, null, ref nb, 2),
            FloorTiledMgr.MoFangPu38122(a, b, c, null, ref nb, 2), FloorTiledMgr.MoFangPu3984(a, b, c, null, ref nb, 2),
            FloorTiledMgr.LiTiPu(a, b, c, null, ref nb, 2), FloorTiledMgr.SanWeiYiTi(a, b, c, null, ref nb, 2),
        }.Select(Unit).ToList();
        // All 14 keys must be distinct, so no two pattern methods compose the same unit from the
        // same inputs.
        Assert.Equal(units.Count, units.Distinct().Count());
    }

    [Fact]
    public void ASkirtingLaidTwiceReplacesTheFirstAndAMouldingSitsOnItsWallAndTheDesignIsSavedWithThem()
    {
        if (Harness.Elsewhere()) return;
        EnterMode();
        Program.Click(Harness.Panel("UIProgramme").GetComponentsInChildren<BrickItem>().First().gameObject); // a pattern's download,
        var at = Camera.main.WorldToScreenPoint(FloorSpot);
        Harness.Run($"mouse {(int)at.x} {(int)at.y}", "down 1", "up 1", "frames 2");   // stopped by a right press: later picks still lay
        Pick("Toggle7", "2051");
        ClickAt(FloorSpot);
        // The same skirting good is picked again and laid a second time on the same floor.
        Harness.Run("click " + Goods + "2051", "wait");
        ClickAt(FloorSpot);
        // After two placements, the object found by the name KickingLine_0 must be the one
        // createdObjs keeps under that name.
        Assert.Same(GameObject.Find("KickingLine_0"), FloorTileMng.createdObjs["KickingLine_0"]);

        Pick("Toggle9", "2081");
        ClickAt(Centre("Room0wall0"));
        var line = GameObject.Find("DecoratingLine_Room0wall0").GetComponent<MeshRenderer>();
        // The moulding's mesh is centred within 0.2 of the wall's own centre.
        Assert.True(Vector3.Distance(line.bounds.center, Centre("Room0wall0")) < 0.2f);
        Assert.Equal(64, line.material.mainTexture.height);
        // With the skirting and the moulding laid, SaveMatInfo returns exactly two entries.
        Assert.Equal(2, FloorTileMng.SaveMatInfo().Count);

        // saved with a tile on the floor: the order and its pattern record (the skirting stands at the scene's root)
        Pick("Toggle2", "2001");
        ClickAt(FloorSpot);
        Harness.Run("click UIRoot/Canvas/UIHardFitting/m_closeBtn", "frames 3");
        SaveRenderTests.SaveFromRender("Ann flat");
        // A nonzero orderID shows the save went through and was given an order.
        string order = LoginSucces.orderID.ToString();
        Assert.NotEqual("0", order);
        var floors = LitJson.JsonMapper.ToObject(System.IO.File.ReadAllText(System.IO.Path.Combine(Harness.ServerData, "store.json")))["floors"];
        // Single throws unless exactly one stored floor has this order_id. The entry's "json"
        // field is a string, so it is parsed a second time.
        var record = LitJson.JsonMapper.ToObject(Enumerable.Range(0, floors.Count).Select(i => floors[i]).Single(f => f["order_id"].ToString() == order)["json"].ToString());
        Assert.Equal("2001", record["HouseFloor"]["Room0_Floor"]["1"].ToString()); // ZhiPu
        Assert.Equal("", record["KickingLine_0"]["KickingLine_0"]["0"].ToString()); // a skirting names no good
    }

    [Fact]
    public void APaintingIsLaidOnAnEditedFloorRegionAndDragged()
    {
        if (Harness.Elsewhere()) return;
        EnterMode();
        // After the two clicks, Comm_Tips is on screen, and its func3 enters region editing. This
        // sets EditRegion.curEditRg, which the painting's click point is taken from.
        ClickAt(FloorSpot);
        ClickAt(FloorSpot);
        Harness.Run("click UIRoot/Canvas/Comm_Tips/m_bg/func3", "frames 3");
        Pick("Toggle8", "2071");
        ClickAt(EditRegion.curEditRg.parent.GetComponentInChildren<PlaneEditor>().GetComponent<MeshRenderer>().bounds.center + new Vector3(-1.5f, 0, -1.5f));
        // The laid painting is the first child under pinHuaObjParent.
        var painting = PinHuaMgr.pinHuaObjParent.transform.GetChild(0);
        Assert.Equal(128, painting.GetComponent<Renderer>().material.mainTexture.width);
        var from = painting.position;
        var p = Camera.main.WorldToScreenPoint(from);
        // The mouse moves 40 pixels right while the left button is held, with frames in between so
        // the drag is followed.
        Harness.Run($"mouse {(int)p.x} {(int)p.y}", "down 0", "frames 2", $"mouse {(int)p.x + 40} {(int)p.y}", "frames 2", "up 0", "frames 2");
        Assert.True(painting.position.x > from.x + 0.2f);
        // The drag moves the painting over the floor without changing its height, to three
        // decimals.
        Assert.Equal(from.y, painting.position.y, 3);
    }

    [Fact]
    public void TheTileEditorFillsARoom()
    {
        if (Harness.Elsewhere()) return;
        EnterMode();
        ClickAt(FloorSpot);
        ClickAt(FloorSpot);
        // Button func1 on Comm_Tips enters the tile editor instead of region editing.
        Harness.Run("click UIRoot/Canvas/Comm_Tips/m_bg/func1", "frames 3");
        Assert.Equal(EnumList.PayProjec.TileEidtor, EnumList.payProject);
        Pick("Toggle2", "2001");
        Vector3 a = Camera.main.WorldToScreenPoint(new Vector3(-3.2f, 0, -2.85f)), b = Camera.main.WorldToScreenPoint(new Vector3(2.5f, 0, 2.8f));
        Harness.Run($"mouse {(int)a.x} {(int)a.y}", "frames 2");
        // Hovering snaps the dragged tile to (-3.22, 0, -2.9), which is 0.02 and 0.05 away from
        // the point under the mouse.
        Assert.True(Vector3.Distance(Tile.dragObj.transform.position, new Vector3(-3.22f, 0, -2.9f)) < 0.01f);
        Harness.Run("down 0", "frames 2", $"mouse {(int)b.x} {(int)b.y}", "frames 3", "up 0", "frames 3");
        // Destroyed Unity objects compare equal to null, so only live tiles are counted.
        var tiles = FloorTileMng.createdObjs.Values.Where(t => t != null).ToList();
        Assert.True(tiles.Count > 40, tiles.Count + " tiles");

        // One placed tile is destroyed, and then the good is picked again. The new drag tile must
        // still be registered in createdObjs under its own name.
        Object.Destroy(tiles[1]);
        Harness.Run("frames 2", "click " + Goods + "2001", "frames 3");
        Assert.Same(Tile.dragObj, FloorTileMng.createdObjs[Tile.dragObj.name]);
    }
}
