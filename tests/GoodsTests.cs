/*
 * Drives the main menu's goods catalogue as a user does, through UI paths and mouse commands
 * passed to Harness.Run, and checks the lists and what lands in the scene. Room draws the same 400
 * by 400 pixel square for a new user and opens one main-menu tab, optionally in 3D. PlaceSofa
 * builds on Room to put one good on the floor, and the test that turns, copies and deletes a good
 * starts from it. Lists are read through Cells, which keeps only active cells that carry a
 * UIWarpContentItem. The last test reuses CabinetTests.Drop and CabinetTests.Click, so it depends
 * on wardrobe mode as those helpers drive it.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GoodsTests
{
    /// <summary>
    /// Each path extends the one before it. Level2 is the list content under the first catalogue
    /// level, and Slider is the panel that lists a picked category's goods.
    /// </summary>
    const string Main = "UIRoot/Canvas/UIMain/", Level1 = Main + "modelObj/1/", Level2 = Level1 + "1/Viewport/Content/",
        Slider = Main + "panelTrans/UICommSliderPanel/", Tool = "UIRoot/Canvas/UIComm/ProductTool/";

    static string Text(string path) => GameObject.Find(path).GetComponents<Text>()[0].text;
    /// <summary>
    /// The top canvas's instruction line, which shows tips such as the empty-search prompt.
    /// </summary>
    static string Tip() => Text("UIRoot/TopCanvas/tipsPanel/Instruction");

    /// <summary>The active cells of a list (content), by name.</summary>
    static string[] Cells(string content) => Enumerable.Range(0, GameObject.Find(content).transform.childCount)
        .Select(i => GameObject.Find(content).transform.GetChild(i).gameObject)
        .Where(g => g.activeSelf && g.GetComponents<UIWarpContentItem>().Length > 0).Select(g => g.name).ToArray();

    /// <summary>A new user's room drawn, then the tab TAB of the main menu.</summary>
    static void Room(int tab, bool threeD = false)
    {
        Harness.EnterMain();
        Harness.Draw((700, 300), (1100, 300), (1100, 700), (700, 700), (700, 300));
        // The 3D view is switched on before the tab is clicked, so the tab opens over it.
        if (threeD) Harness.Run("click UIRoot/Canvas/ViewMode/3D", "frames 5");
        Harness.Run("click " + Main + "Togg1Obj/Togg1/Toggle" + tab, "frames 5");
    }

    /// <summary>In 3D, the sofa picked from the living-room furniture and put down on the floor at (-1.5, -1.4).</summary>
    static Transform PlaceSofa()
    {
        Room(3, true);
        // Hovering the first level opens its list, 101 is picked there, then good 1001 from the
        // goods it lists; the good is put down by the click that follows.
        Harness.Run("hover " + Level1, "click " + Level2 + "101", "wait", "click " + Slider + "content/1001");
        var at = Camera.main.WorldToScreenPoint(new Vector3(-1.5f, 0, -1.5f));
        Harness.Run($"mouse {at.x} {at.y}", "wait", "down 0", "up 0", "frames 5");
        // The placed good is the first child of the Model root; later goods follow it as further
        // children.
        return GameObject.Find("Model").transform.GetChild(0);
    }

    [Fact]
    public void TheCataloguesSecondAndThirdLevelsListTheirOwnGoods()
    {
        if (Harness.Elsewhere()) return;
        Room(3);
        Harness.Run("hover " + Level1, "click " + Level2 + "101", "wait");
        Assert.Equal(new[] { "1001", "1002", "1003" }, Cells(Slider + "content"));
        // Category 1012 narrows the list to 1003. Hovering that cell and its shuxing child opens
        // the property panel that shows the size.
        Harness.Run("click " + Level2 + "erjiPlane101/Viewport/Content/1012", "wait");
        Assert.Equal(new[] { "1003" }, Cells(Slider + "content"));
        Harness.Run("hover " + Slider + "content/1003", "hover " + Slider + "content/1003/shuxing", "frames 2");
        Assert.Equal("尺寸：1200*600*450(mm)", Text("UIRoot/Canvas/UIProperty/m_size"));
    }

    [Fact]
    public void AKeywordSearchListsItsMatchesAndPagesThem()
    {
        if (Harness.Elsewhere()) return;
        Room(3);
        Harness.Run("click " + Slider + "searchBtn", "wait");
        Assert.Equal("请输入搜索内容", Tip());
        Harness.Run("set " + Slider + "searchInput CZ-200", "click " + Slider + "searchBtn", "wait");
        // Seven matches at six per page: page 1 shows six and reads "1/2", and nextBtn shows the
        // seventh, reading "2/2".
        Assert.Equal(new[] { "2001", "2002", "2003", "2004", "2005", "2006" }, Cells(Slider + "content"));
        Assert.Equal("1/2", Text(Slider + "itemPage/pageText"));
        Harness.Run("click " + Slider + "itemPage/nextBtn", "wait");
        Assert.Equal(new[] { "2007" }, Cells(Slider + "content"));
        Assert.Equal("2/2", Text(Slider + "itemPage/pageText"));
        // A new keyword starts again from page 1.
        Harness.Run("set " + Slider + "searchInput 沙发", "click " + Slider + "searchBtn", "wait");
        Assert.Equal(new[] { "1001", "1002" }, Cells(Slider + "content"));
        Assert.Equal("1/1", Text(Slider + "itemPage/pageText"));
    }

    [Fact]
    public void AGoodPlacedFromTheCatalogueStandsOnTheFloorWithItsCollider()
    {
        if (Harness.Elsewhere()) return;
        var sofa = PlaceSofa();
        var box = sofa.GetComponent<BoxCollider>();
        Assert.Equal(new Vector3(2.1f, 0.8f, 0.9f), box.size);
        // The collider's bottom is position.y + center.y − size.y / 2. For example, size.y 0.8
        // with center.y 0.4 leaves just the good's own y, which must sit within 2 cm above the
        // floor.
        Assert.InRange(sofa.position.y + box.center.y - box.size.y / 2, -0.001f, 0.02f);
        Assert.InRange(sofa.position.x, -1.6f, -1.4f);
        Assert.InRange(sofa.position.z, -1.6f, -1.3f);
        Assert.Equal("Sofa_3seat(Clone)", sofa.GetChild(0).name);
    }

    [Fact]
    public void APlacedGoodIsTurnedResizedCopiedKeptAndDeleted()
    {
        if (Harness.Elsewhere()) return;
        var sofa = PlaceSofa();
        // The click aims 0.4 m above the sofa's position, half of its 0.8 m collider height.
        var at = Camera.main.WorldToScreenPoint(sofa.position + Vector3.up * 0.4f);
        Harness.Run($"mouse {at.x} {at.y}", "down 0", "up 0", "frames 5");
        Assert.True(GameTool.GameToolCtr.instanceTool.activeSelf);
        Assert.Equal("2100", GameObject.Find("UIRoot/Canvas/UIProduct/mObj/width/InputField").GetComponents<InputField>()[0].text);
        Harness.Run("click " + Tool + "XuanZhuan", "frames 2");
        Assert.Equal(90f, sofa.eulerAngles.y, 3);
        Harness.Run("set UIRoot/Canvas/UIProduct/mObj/width/InputField 2400", "frames 2");
        // Scale follows the typed width: 2400 / 2100 ≈ 1.143.
        Assert.Equal(2400f / 2100f, sofa.localScale.x, 3);
        Harness.Run("click " + Tool + "ShouCang", "wait");
        Assert.Equal("已加入我的库房", Tip());
        Harness.Run("click " + Tool + "Copy", "frames 2");
        // The copy becomes the second child of Model, at the sofa's position, and its name ends
        // with the good's id after "&".
        var copy = GameObject.Find("Model").transform.GetChild(1);
        Assert.EndsWith("&1001", copy.name);
        Assert.Equal(sofa.position, copy.position);
        Harness.Run("click " + Tool + "Del", "frames 2");
        // Delete hides the selected sofa and leaves the copy active. It also clears the tool
        // selection and closes the product panel.
        Assert.False(sofa.gameObject.activeSelf);
        Assert.True(copy.gameObject.activeSelf);
        Assert.Equal(script.OverrideModelToolPlaneController.ToolSelect.None, script.OverrideModelToolPlaneController.sType);
        Assert.Null(GameObject.Find("UIRoot/Canvas/UIProduct"));
    }

    [Fact]
    public void ABrandsGoodsAreListedAndBrandsFoundByName()
    {
        if (Harness.Elsewhere()) return;
        Room(4);
        string hall = Main + "panelTrans/panel_4/";
        // Entry 3 of the hall's left panel lists a single brand, 4; clicking that brand lists its
        // goods in the same content.
        Harness.Run("wait", "click " + hall + "panel_0/obj/3", "wait");
        Assert.Equal(new[] { "4" }, Cells(hall + "content"));
        Harness.Run("click " + hall + "content/4", "wait");
        Assert.Equal(new[] { "1301" }, Cells(hall + "content"));
        Harness.Run("set " + hall + "searchInput 木", "click " + hall + "searchBtn", "wait");
        Assert.Equal(new[] { "2" }, Cells(hall + "content"));
        Harness.Run("click " + hall + "content/2", "wait");   // a found brand lists its own goods
        Assert.Contains("1003", Cells(hall + "content"));
    }

    [Fact]
    public void ATemplateRoomIsFilteredAndRestoredWithItsGoods()
    {
        if (Harness.Elsewhere()) return;
        Harness.EnterMain();
        string rooms = Main + "panelTrans/panel_2/", tabs = "click " + Main + "Togg1Obj/Togg1/";
        Harness.Run(tabs + "Toggle2", "wait", tabs + "Toggle1", "wait", tabs + "Toggle2", "wait"); // the tabs switch each other off
        Assert.False(GameObject.Find(Main + "Togg1Obj/Togg1/Toggle1").GetComponent<Toggle>().isOn);
        Assert.Equal(new[] { "900001", "900002" }, Cells(rooms + "content"));
        // Sorting by 全屋 leaves only 900002. Switching to 单间 and searching 一居 then leaves only
        // 900001.
        Harness.Run("click " + rooms + "leftObj/sortItem(Clone)/Obj/全屋", "wait");
        Assert.Equal(new[] { "900002" }, Cells(rooms + "content"));
        Harness.Run("click " + rooms + "leftObj/sortItem(Clone)/Obj/单间", "set " + rooms + "searchInput 一居", "click " + rooms + "searchBtn", "wait");
        Assert.Equal(new[] { "900001" }, Cells(rooms + "content"));
        // Opening the template rebuilds its room, whose area label is read here, and its goods
        // under Model.
        Harness.Run("click " + rooms + "content/900001", "wait", "frames 10");
        Assert.Equal("18.93m²", Text("UIRoot/Canvas/m_import/RoomInfo(Clone)/area"));
        Assert.EndsWith("&1001", GameObject.Find("Model").transform.GetChild(0).name);
    }

    [Fact]
    public void PackagesAndTilesArePlacedAsGoods()
    {
        if (Harness.Elsewhere()) return;
        Room(5, true);
        Harness.Run("click " + Main + "combinationObj/1", "wait");
        Assert.Equal(new[] { "3001", "3002" }, Cells(Slider + "content"));
        Harness.Run("click " + Slider + "content/3001", "wait");
        // A package from combinationObj/1 is placed directly on click, with one collider that
        // spans the whole set.
        Assert.Equal(new Vector3(3.2f, 0.8f, 2.4f), GameObject.Find("Model").transform.GetChild(0).GetComponent<BoxCollider>().size);
        // Tiles come from another catalogue group, but 2001 is still placed as a good: the second
        // child of Model.
        Harness.Run("click " + Main + "Togg1Obj/Togg1/Toggle3", "frames 5", "hover " + Main + "modelObj/2", "click " + Main + "modelObj/2/2/Viewport/Content/201", "wait");
        Harness.Run("click " + Slider + "content/2001", "wait");
        Assert.EndsWith("&2001", GameObject.Find("Model").transform.GetChild(1).name);
    }

    [Fact]
    public void ADoorAGoodAndACabinetDroppedAtTheViewsCentreLandThereOnceTheCatalogueWasOpened()
    {
        if (Harness.Elsewhere()) return;
        Harness.EnterMain();   // a room whose wall z 0.64 (screen y 540) crosses the view's centre
        Harness.Draw((700, 300), (1100, 300), (1100, 540), (700, 540), (700, 300));
        Harness.Run("down 1", "up 1", "frames 2", "click " + Main + "Togg1Obj/Togg1/Toggle3", "frames 3", "click " + Main + "modelObj/1", "wait");
        // The door is pressed on its catalogue cell at (400, 500), loaded while held, then
        // released at (960, 540), the view's centre.
        Harness.Run("mouse 400 500", "down 0", "click " + Slider + "content/1101", "frames 3", "mouse 960 540", "wait", "frames 5", "up 0", "frames 5");
        Assert.Equal(0.64f, DWMng.dwObjs.Single(d => d).transform.parent.position.x, 1);
        // The sofa is put down with one click at (960, 420), after it loads.
        Harness.Run("hover " + Level1, "click " + Level2 + "101", "wait", "click " + Slider + "content/1001", "mouse 960 420", "wait", "down 0", "up 0", "frames 5");
        var sofa = GameObject.Find("Model").transform.GetChild(0).position;
        Assert.Equal(0.64f, sofa.x, 1);
        Assert.Equal(-1.28f, sofa.z, 1);
        Harness.Run("click UIRoot/Canvas/UIComm/yiguiBtn", "wait", "frames 40");
        var cab = CabinetTests.Drop("7001", (960, 420), (980, 440));
        var at = cab.transform.position;
        // Moving the mouse after the release leaves the cabinet where it landed.
        Harness.Run("mouse 700 600", "frames 3");   // no longer follows the mouse
        Assert.Equal(at, cab.transform.position);
        // Clicking the cabinet's diban-qian board selects the whole cabinet in SelectionMgr.
        CabinetTests.Click(cab.transform.Find("diban-qian").position);
        Assert.Equal(cab, SelectionMgr.selectedObj);
    }
}
