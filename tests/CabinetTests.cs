// The custom-cabinet modes (wardrobe 衣柜, kitchen 橱柜) as a user runs them from the UIComm tool bar.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test returns without asserting when Harness.Elsewhere() is true; otherwise it builds its
/// scene through Enter, Drop and Click, in that order.
/// </summary>
public class CabinetTests : System.IDisposable
{
    /// <summary>Each test leaves the mode as a user does.</summary>
    public void Dispose()
    {
        // GameObject.Find returns null once the panel is gone, and a missing Unity object tests
        // false, so closeBtn is clicked only while the cabinet panel is still open.
        if (GameObject.Find(Panel + "closeBtn")) Harness.Run("click " + Panel + "closeBtn", "frames 3");
    }

    /// <summary>
    /// Every UI path below is built by appending a child's name to one of these prefixes: the
    /// cabinet panel, its tool bar or the shared attribute panel.
    /// </summary>
    const string Panel = "UIRoot/Canvas/UIYiGUI/", Tools = Panel + "UIYIGUiTools/", Attr = "UIRoot/Canvas/UICommonAttribute/";

    /// <summary>
    /// Names of the catalogue cells in hierarchy order, joined by commas, so a page reads as, for
    /// example, "7001,7002,7003".
    /// </summary>
    static string Items() => string.Join(",", GameObject.Find(Panel + "m_wrapCotent").GetComponentsInChildren<YiGui_BanJianDownLoad>().Select(d => d.name));

    /// <summary>A room drawn, then the mode of that UIComm button entered.</summary>
    static void Enter(string button)
    {
        Harness.EnterMain();
        // The five points close a 400 by 400 pixel square, so its left wall is at screen x 700 and
        // its right wall at x 1100; the drop paths below aim at those walls.
        Harness.Draw((700, 300), (1100, 300), (1100, 700), (700, 700), (700, 300));
        Harness.Run("click UIRoot/Canvas/UIComm/" + button, "wait", "frames 40");
    }

    /// <summary>Press on a catalogue item (the button goes down first, as Input sees a press on the UI), hold while it loads, drag it along the screen points, release.</summary>
    internal static GameObject Drop(string id, params (int x, int y)[] path)
    {
        // path[0] is the press point, so an empty path throws. The selection is read after "wait",
        // once the clicked item has loaded and before any drag step moves it.
        Harness.Run($"mouse {path[0].x} {path[0].y}", "down 0", "click " + Panel + "m_wrapCotent/" + id, "wait");
        var loaded = SelectionMgr.selectedObj;
        // Each later point moves the mouse and gives 3 frames, so the held object follows the
        // whole path before the button goes up.
        foreach (var (x, y) in path.Skip(1)) Harness.Run($"mouse {x} {y}", "frames 3");
        Harness.Run("up 0", "wait", "frames 3");
        return loaded;
    }

    /// <summary>Left click on a point of the scene (the camera settles first: it may move while a drag ends).</summary>
    internal static void Click(Vector3 point)
    {
        // The screen point is recomputed on each pass, so the second pass uses the camera as it
        // stands after the first frame.
        for (int i = 0; i < 2; i++) { var p = Camera.main.WorldToScreenPoint(point); Harness.Run($"mouse {p.x} {p.y}", "frames 1"); }
        Harness.Run("down 0", "frames 2", "up 0", "frames 3");
    }

    /// <summary>
    /// Projects a world point to the screen and truncates it to whole pixels, for use as a Drop
    /// path point.
    /// </summary>
    static (int, int) At(float x, float y, float z) { var p = Camera.main.WorldToScreenPoint(new Vector3(x, y, z)); return ((int)p.x, (int)p.y); }

    static string Text(string path) => GameObject.Find(path).GetComponents<InputField>()[0].text;

    [Fact]
    public void EachModeOpensItsPanelAndListsItsCatalogue()
    {
        if (Harness.Elsewhere()) return;
        Harness.EnterMain();
        Harness.Run("click UIRoot/Canvas/UIComm/yiguiBtn", "wait", "frames 5");
        Assert.Equal(EnumList.PayProjec.YiGui, EnumList.payProject);
        Assert.Equal("7001,7002,7003", Items());
        Harness.Run("click " + Panel + "DingZhi_UI/YiGui_Menu/Viewport/Content/1382", "wait", "frames 3");
        Assert.Equal("6685,6686,7201,7301,7401,7402", Items());
        Harness.Run("click " + Panel + "DingZhi_UI/YiGui_GoodsPanel/pageItem/pageItem(Clone)/nextBtn", "wait", "frames 3");
        Assert.Equal("7501", Items());
        // The wardrobe panel is closed before the kitchen button; that one click sets both the pay
        // project and the default type checked below.
        Harness.Run("click " + Panel + "closeBtn", "frames 5", "click UIRoot/Canvas/UIComm/chuguiBtn", "wait", "frames 5");
        Assert.Equal(EnumList.PayProjec.ChuGui, EnumList.payProject);
        Assert.Equal(Define.DefaultType.ChuGui, Define.defType);
        Assert.Equal("7101", Items());
    }

    [Fact]
    public void AWardrobeDroppedNearAWallStandsAgainstItAndResizesWithItsBoards()
    {
        if (Harness.Elsewhere()) return;
        Enter("yiguiBtn");
        // This drag ends at x 1100, on the room's right wall. The second wardrobe ends at x 650,
        // beyond the left wall at 700.
        var cab = Drop("7001", (920, 500), (1000, 500), (1100, 500));
        var second = Drop("7001", (700, 500), (650, 500));
        Assert.NotEqual(cab.name, second.name);
        // Each dropped cabinet is registered in CabinetObjsDic under its own name, and that entry
        // points back at the same object.
        Assert.Same(second, CabinetData.CabinetObjsDic[second.name].thisObj);
        // Casts 5 m backwards from the cabinet, on the wall layer only. A hit 0.27 to 0.3 m away
        // means the back stands against the wall.
        Assert.True(Physics.Raycast(cab.transform.position, -cab.transform.forward, out var wall, 5, 1 << LayerMask.NameToLayer("WallLayer")));
        Assert.InRange(wall.distance, 0.27f, 0.3f);

        Click(cab.transform.Find("diban-qian").position);
        Assert.Equal(cab, SelectionMgr.selectedObj);
        Assert.Equal("800", Text(Attr + "mObj/width/InputField"));
        Assert.Equal(2, GameObject.Find(Attr + "m_seniorObj").transform.childCount); // kick height, corner line
        // The width 800 typed as 1200 scales x by 1200 / 800 = 1.5. The height typed as 3000 reads
        // back as 2600.
        Harness.Run("set " + Attr + "mObj/width/InputField 1200", "set " + Attr + "mObj/height/InputField 3000", "frames 3");
        Assert.Equal(1.5f, cab.transform.localScale.x, 3);
        Assert.Equal("2600", Text(Attr + "mObj/height/InputField"));
        // The side board keeps a world thickness of 0.018, so its own x scale shrinks as the
        // parent's grows: 0.012 × 1.5 = 0.018.
        Assert.Equal(0.018f, cab.transform.Find("zuoceban").localScale.x * cab.transform.localScale.x, 4);
    }

    [Fact]
    public void ADoorStyleAndAHandlePickedInTheAttributePanelReplaceTheWardrobesDoorsAndHandles()
    {
        if (Harness.Elsewhere()) return;
        Enter("yiguiBtn");
        var cab = Drop("7001", (920, 500), (1000, 500), (1100, 500));
        Click(cab.transform.Find("diban-qian").position);
        string rows = Attr + "styleLabelObj/UIStyleLabel(Clone)/", pick = "UIRoot/Canvas/UICommMaterial/m_wrapContent/";
        // Row 3 opens the material list, where 6686 is picked; two transforms named after that
        // handle then appear in the cabinet.
        Harness.Run("click " + rows + "btn", "frames 3", "click " + rows + "parentTrans/3/btn", "wait", "click " + pick + "6686", "wait", "frames 3");
        Assert.Equal(2, cab.GetComponentsInChildren<Transform>().Count(t => t.name.StartsWith("Handle_6686")));
        // Row 0 replaces both doors with 7201, and each new door still carries the handle picked
        // before.
        Harness.Run("click " + rows + "parentTrans/0/btn", "wait", "click " + pick + "7201", "wait", "frames 3");
        var doors = cab.GetComponentsInChildren<Transform>().Where(t => t.name.StartsWith("pingbanmen")).ToList();
        Assert.Equal(new[] { "pingbanmen_7201(Clone)", "pingbanmen_7201(Clone)" }, doors.Select(d => d.name));
        Assert.All(doors, d => Assert.NotNull(d.Find("Handle_6686(Clone)")));
    }

    [Fact]
    public void OpenAllSwingsEachDoorOnItsHingeAndSlidesTheDrawerWhichItsButtonClosesAgain()
    {
        if (Harness.Elsewhere()) return;
        Enter("yiguiBtn");
        var cab = Drop("7002", (920, 500), (1000, 500), (1100, 500));
        var door = cab.transform.Find("pingbanmen_1");
        var drawer = cab.transform.Find("chouti_1");
        Click(cab.transform.Find("diban-qian").position);
        Vector3 doorShut = door.position, shut = drawer.position;
        Harness.Run("click " + Tools + "m_btnOpenDoor", "frames 110");
        // The yaw difference is folded into the range -180 to 180. A door at 190 on a cabinet at
        // 90 gives (100 + 540) % 360 − 180 = 100; a difference of −100 gives 80 − 180 = −100. Both
        // read 100 after Abs.
        Assert.Equal(100f, Mathf.Abs(((door.eulerAngles.y - cab.transform.eulerAngles.y + 540) % 360) - 180), 0);
        Assert.True(Vector3.Distance(door.position, doorShut) < 0.35f, "turned on its own edge");
        // The drawer's shift is measured along the cabinet's own forward, so 0.4 m holds whichever
        // way the cabinet faces.
        Assert.Equal(0.4f, Vector3.Dot(drawer.position - shut, cab.transform.forward), 3);

        // In board mode a click on the drawer front selects the drawer itself, not the cabinet.
        Harness.Run("click " + Tools + "m_btnBoard");
        Click(drawer.Find("choutimenban").position);
        Assert.Same(drawer.gameObject, SelectionMgr.selectedObj);
        Harness.Run("click UIRoot/Canvas/BtnOpen(Clone)", "frames 110");
        Assert.True(Vector3.Distance(shut, drawer.position) < 0.001f, "closed");
    }

    [Fact]
    public void ASlidingDoorGoesIntoTheSelectedFrameOnceOneIsPicked()
    {
        if (Harness.Elsewhere()) return;
        Enter("yiguiBtn");
        var frame = Drop("7003", (920, 500), (1000, 500), (1100, 500));
        Click(frame.transform.Find("difengban").position);
        Harness.Run("click " + Tools + "m_shengchengTrans/yimenBtn", "frames 3", "click UIRoot/Canvas/UISureAndCancle/sure", "frames 3");
        Harness.Run("click UIRoot/Canvas/UIYiMen/sureBtn", "wait"); // nothing picked yet: the server knows no good 0
        Assert.Empty(EngineHost.Exceptions);
        Harness.Run("click " + Tools + "m_shengchengTrans/yimenBtn", "frames 3", "click UIRoot/Canvas/UISureAndCancle/sure", "frames 3",
            "click UIRoot/Canvas/UIYiMen/materialBtn", "wait", "click UIRoot/Canvas/UICommMaterial/m_wrapContent/7501", "wait", "click UIRoot/Canvas/UIYiMen/sureBtn", "wait");
        var panels = frame.GetComponentsInChildren<Transform>().Where(t => t.name.StartsWith("89_Door")).ToList();
        Assert.Equal(2, panels.Count);
        // The larger horizontal bound of each panel is taken, so the check holds whether the frame
        // faces x or z. Two panels of 0.782 make a 1.564 base board.
        Assert.All(panels, p => Assert.Equal(0.782f, Mathf.Max(p.GetComponent<BoxCollider>().bounds.size.x, p.GetComponent<BoxCollider>().bounds.size.z), 3)); // half the base board each
    }

    [Fact]
    public void AWorktopCoversTwoBaseUnitsAndIsCutForTheSinkPickedInItsPanel()
    {
        if (Harness.Elsewhere()) return;
        Enter("chuguiBtn");
        // Drops aim at world points turned into screen points by At, so a ends near z 1.4 and b
        // near z 0.85, beside it.
        var a = Drop("7101", (920, 500), At(2.5f, 0.4f, 1.4f), At(2.6f, 0.4f, 1.4f));
        var b = Drop("7101", (920, 500), At(2.5f, 0.4f, 0.9f), At(2.6f, 0.4f, 0.85f));
        Click(b.transform.position); // the unit's own sizes, not its door's; a width typed keeps the others
        Harness.Run("set " + Attr + "mObj/width/InputField 600", "frames 2");
        Assert.Equal("578,820", Text(Attr + "mObj/depth/InputField") + "," + Text(Attr + "mObj/height/InputField"));
        // The collider's local size times the lossy scale gives the world depth, 0.578 m, matching
        // the 578 in the depth field.
        Assert.Equal(0.578f, Vector3.Scale(b.GetComponent<BoxCollider>().size, b.transform.lossyScale).z, 3);
        var kick = a.transform.Find("diban-qian");
        Click(kick.position);
        string line = Attr + "m_seniorObj/12/Dropdown"; // the corner line: 无 takes the kick board away, 有 brings it back
        Assert.Equal("有", GameObject.Find(line + "/Label").GetComponent<Text>().text);
        Harness.Run("set " + line + " 0", "frames 2");
        Assert.False(kick.gameObject.activeSelf);
        Harness.Run("set " + line + " 1", "frames 2");
        Assert.True(kick.gameObject.activeSelf);
        Harness.Run("click " + Tools + "m_shengchengTrans/IsWaterTank", "frames 3", "click UIRoot/Canvas/UISureAndCancle/sure", "frames 3",
            "click UIRoot/Canvas/UIWaterTank/styleBtn", "wait", "click UIRoot/Canvas/UICommMaterial/m_wrapContent/6007", "wait", "click UIRoot/Canvas/UIWaterTank/sureBtn", "wait");
        var sink = a.transform.Find("chutai36").GetComponent<BoxCollider>();
        Assert.Equal(0.5f, sink.size.x, 3); // the picked sink, not the panel's first (6005, 600 wide)

        // The multi-select toggle is set before the two clicks, so both units go into one worktop.
        Harness.Run("click " + Tools + "m_shengchengTrans/taimianBtn", "frames 3", "set UIRoot/Canvas/UISureAndCancle/multiSeleTogg true");
        Click(a.transform.Find("diban-qian").position);
        Click(b.transform.Find("diban-qian").position);
        Harness.Run("click UIRoot/Canvas/UISureAndCancle/sure", "frames 3", "click UIRoot/Canvas/UITaiMian/sureBtn", "wait");
        // Single throws unless exactly one root object is named taimian, so the two units share
        // one top.
        var top = EngineHost.RootObjects().Single(r => r.name == "taimian");
        var size = top.GetComponent<MeshRenderer>().bounds.size;
        Assert.Equal(1.24f, Mathf.Max(size.x, size.z), 2); // two 600 units and 20 over each end
        Assert.Equal(0.92f, top.transform.position.y, 3);  // on the units' tops
        // The collider gets the top's generated mesh, so the raycasts below meet its actual shape,
        // sink hole included.
        top.GetComponent<MeshCollider>().sharedMesh = top.GetComponent<MeshFilter>().sharedMesh;
        // A ray from 2 m straight down, 3 m long, on the Closet layer. It counts only when the
        // first collider hit is the worktop.
        bool Covers(Vector3 p) => Physics.Raycast(new Ray(new Vector3(p.x, 2, p.z), Vector3.down), out var hit, 3, 1 << LayerMask.NameToLayer("Closet")) && hit.collider.gameObject == top;
        Assert.False(Covers(sink.bounds.center), "cut for the sink");
        Assert.True(Covers(b.transform.position));
    }

    [Fact]
    public void AWorktopAfterATopLineGetsItsOwnFrontStripSection()
    {
        if (Harness.Elsewhere()) return;
        Enter("chuguiBtn");
        var a = Drop("7101", (920, 500), At(2.5f, 0.4f, 1.4f), At(2.6f, 0.4f, 1.4f));
        Harness.Run("click " + Tools + "m_shengchengTrans/dingxianBtn", "frames 3");
        Click(a.transform.Find("diban-qian").position);
        Harness.Run("click UIRoot/Canvas/UISureAndCancle/sure", "frames 3", "click UIRoot/Canvas/UIDingXian/m_bg/sectionBtn", "wait",
            "click UIRoot/Canvas/UIStyleMaterial/wrapContent/7703", "wait", "click UIRoot/Canvas/UIDingXian/m_bg/sure", "wait");
        Harness.Run("click " + Tools + "m_shengchengTrans/taimianBtn", "frames 3");
        Click(a.transform.Find("diban-qian").position);
        Harness.Run("click UIRoot/Canvas/UISureAndCancle/sure", "frames 3", "click UIRoot/Canvas/UITaiMian/sureBtn", "wait");
        var strip = EngineHost.RootObjects().Single(r => r.name == "qiandang");
        Assert.Equal(0.04f, strip.GetComponent<MeshRenderer>().bounds.size.y, 3); // the front section 6001, not the top line's 7703
    }

    [Fact]
    public void EachWorktopOfSeveralSitsOnTheUnitsItCovers()
    {
        if (Harness.Elsewhere()) return;
        Enter("chuguiBtn");
        var a = Drop("7101", (920, 500), At(2.5f, 0.4f, 1.4f), At(2.6f, 0.4f, 1.4f));
        var b = Drop("7101", (920, 500), At(2.5f, 0.4f, 0.9f), At(2.6f, 0.4f, 0.85f));
        var c = Drop("7101", (920, 500), At(1.8f, 0.4f, 2.8f), At(1.9f, 0.4f, 2.8f)); // apart from a and b, lower
        Click(c.transform.position);
        // c's height is typed while c is still selected, before the worktop tool opens.
        Harness.Run("set " + Attr + "mObj/height/InputField 700", "click " + Tools + "m_shengchengTrans/taimianBtn", "frames 3");
        Click(a.transform.Find("diban-qian").position);
        Harness.Run("set UIRoot/Canvas/UISureAndCancle/multiSeleTogg true");
        Click(b.transform.Find("diban-qian").position);
        Click(c.transform.Find("diban-qian").position);
        Harness.Run("click UIRoot/Canvas/UISureAndCancle/sure", "frames 3", "click UIRoot/Canvas/UITaiMian/sureBtn", "wait");
        // Sorted by distance from c, so tops[0] is the top over c and tops[1] the one over a and
        // b.
        var tops = EngineHost.RootObjects().Where(r => r.name == "taimian").OrderBy(t => Vector3.Distance(t.GetComponent<MeshRenderer>().bounds.center, c.transform.position)).ToList();
        Assert.Equal(2, tops.Count);
        // Each top sits 0.1 m above its units' height: 700 gives 0.8 and the other units' 820
        // gives 0.92.
        Assert.Equal(0.8f, tops[0].transform.position.y, 2);  // c's own top, not b's
        Assert.Equal(0.92f, tops[1].transform.position.y, 2);
    }

    [Fact]
    public void TheViewTogglesSwitchTheCameraAndTheShowTogglesHideTheirLayers()
    {
        if (Harness.Elsewhere()) return;
        Enter("yiguiBtn");
        Harness.Run("set " + Tools + "m_topBtn true", "frames 3");
        Assert.True(Camera.main.orthographic && Camera.main.transform.eulerAngles.x == 90, "top view");
        Harness.Run("set " + Tools + "m_3dBtn true", "frames 3");
        Assert.False(Camera.main.orthographic);
        Harness.Run("set " + Tools + "m_FrontBtn true", "frames 3");
        Assert.True(Camera.main.orthographic, "the front view's wall picker looks from above");
        Harness.Run("click UIRoot/Canvas/UIFrontPlane/m_cancleBtn", "frames 2");
        Harness.Run("set " + Tools + "m_showStateTrans/wall false", "frames 2");
        // Switching the wall toggle off clears the wall layer's bit in the camera's culling mask;
        // switching it on sets the bit again.
        Assert.Equal(0, Camera.main.cullingMask & 1 << LayerMask.NameToLayer("WallLayer"));
        Harness.Run("set " + Tools + "m_showStateTrans/wall true", "frames 2");
        Assert.NotEqual(0, Camera.main.cullingMask & 1 << LayerMask.NameToLayer("WallLayer"));
    }

    [Fact]
    public void UndoHidesTheLastCabinetAndRedoBringsItBack()
    {
        if (Harness.Elsewhere()) return;
        Enter("yiguiBtn");
        var cab = Drop("7001", (920, 500), (1000, 500), (1100, 500));
        Harness.Run("click " + Tools + "m_btnRevoke", "frames 2");
        // The cabinet is deactivated, not destroyed, because reading activeSelf here and after
        // redo needs the object to still exist.
        Assert.False(cab.activeSelf);
        Harness.Run("click " + Tools + "m_btnRecover", "frames 2");
        Assert.True(cab.activeSelf);
    }

    [Fact]
    public void ClearRemovesTheWardrobesAndKeepsTheRoom()
    {
        if (Harness.Elsewhere()) return;
        Enter("yiguiBtn");
        var cab = Drop("7001", (920, 500), (1000, 500), (1100, 500));
        string name = cab.name;
        Harness.Run("click " + Tools + "mClearBtn", "frames 2", "click UIRoot/Canvas/UICommonTips/m_bg/btn1", "frames 2");
        // Unity's == treats a destroyed object as null, so this holds even though the test still
        // holds the reference.
        Assert.True(cab == null, "wardrobe gone");
        Assert.False(CabinetData.CabinetObjsDic.ContainsKey(name), "nor saved with the design");
        Assert.NotNull(GameObject.Find("Room0wall2"));
    }
}
