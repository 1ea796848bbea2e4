// The custom-cabinet modes (wardrobe 衣柜, kitchen 橱柜) as a user runs them from the UIComm tool bar.
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CabinetTests : System.IDisposable
{
    /// <summary>Each test leaves the mode as a user does, and its managers (see DropFormerManagers).</summary>
    public void Dispose()
    {
        if (GameObject.Find(Panel + "closeBtn")) Harness.Run("click " + Panel + "closeBtn", "frames 3");
        DropFormerManagers();
    }

    const string Panel = "UIRoot/Canvas/UIYiGUI/", Attr = "UIRoot/Canvas/UICommonAttribute/";

    static string Items() => string.Join(",", GameObject.Find(Panel + "m_wrapCotent").GetComponentsInChildren<YiGui_BanJianDownLoad>().Select(d => d.name));

    /// <summary>
    /// The managers that SystemInit makes at each Main scene live in static events and SelectionMgr's callback
    /// table: the program loads Main once, the tests once each, so a former test's managers are dropped first.
    /// </summary>
    static void DropFormerManagers()
    {
        var managers = new[] { typeof(ClosetDrag), typeof(ClosetScale), typeof(FrameDoorCreator), typeof(WaterTankCreator), typeof(SelectionMgr),
            typeof(ClosetHandleMgr), typeof(UI_OpenDoor), typeof(UI_OpenDrawer), typeof(ClosetOpenDoor), typeof(ClosetOpenDrawer), typeof(BoundsLine),
            typeof(PillarScale), typeof(ClosetDoorMgr), typeof(ClosetAttrMgr), typeof(ClosetDrawerAttr), typeof(Message_Deal) };
        bool Former(System.Delegate d) { for (var t = d.Target?.GetType(); t != null; t = t.DeclaringType) if (managers.Contains(t)) return true; return false; }
        var types = typeof(SystemInit).Assembly.GetTypes();
        foreach (var type in types.Where(t => !t.ContainsGenericParameters).Concat(types.Select(t => { try { return typeof(GameMessage<>).MakeGenericType(t); } catch { return null; } }).Where(t => t != null)))
            foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where(f => typeof(System.Delegate).IsAssignableFrom(f.FieldType) && !f.IsInitOnly && !f.FieldType.ContainsGenericParameters))
                if (f.GetValue(null) is System.Delegate d && d.GetInvocationList().Any(Former))
                    f.SetValue(null, System.Delegate.Combine(d.GetInvocationList().Where(x => !Former(x)).ToArray()));
        ((System.Collections.IDictionary)typeof(SelectionMgr).GetField("dicCallback", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
    }

    /// <summary>Logged in, the catalogue loaded (its last groups are built over frames without downloads: 'wait' may end first).</summary>
    static void Start()
    {
        DropFormerManagers();
        Harness.EnterMain();
        for (int i = 0; i < 30 && Harness.Panel("UIWelcomePanel") == null; i++) Harness.Run("frames 5", "wait");
    }

    /// <summary>A room drawn, then the mode of that UIComm button entered.</summary>
    static void Enter(string button)
    {
        Start();
        Harness.Draw((700, 300), (1100, 300), (1100, 700), (700, 700), (700, 300));
        Harness.Run("click UIRoot/Canvas/UIComm/" + button, "wait", "frames 40");
    }

    /// <summary>Press on a catalogue item (the button goes down first, as Input sees a press on the UI), hold while it loads, drag it along the screen points, release.</summary>
    static GameObject Drop(string id, params (int x, int y)[] path)
    {
        Harness.Run($"mouse {path[0].x} {path[0].y}", "down 0", "click " + Panel + "m_wrapCotent/" + id, "wait");
        var loaded = SelectionMgr.selectedObj;
        foreach (var (x, y) in path.Skip(1)) Harness.Run($"mouse {x} {y}", "frames 3");
        Harness.Run("up 0", "wait", "frames 3");
        return loaded;
    }

    /// <summary>Left click on a point of the scene (the camera settles first: it may move while a drag ends).</summary>
    static void Click(Vector3 point)
    {
        for (int i = 0; i < 2; i++) { var p = Camera.main.WorldToScreenPoint(point); Harness.Run($"mouse {p.x} {p.y}", "frames 1"); }
        Harness.Run("down 0", "frames 2", "up 0", "frames 3");
    }

    static string Text(string path) => GameObject.Find(path).GetComponents<InputField>()[0].text;

    [Fact]
    public void EachModeOpensItsPanelAndListsItsCatalogue()
    {
        Start();
        Harness.Run("click UIRoot/Canvas/UIComm/yiguiBtn", "wait", "frames 5");
        Assert.Equal(EnumList.PayProjec.YiGui, EnumList.payProject);
        Assert.Equal("7001,7002,7003", Items());
        Harness.Run("click " + Panel + "DingZhi_UI/YiGui_Menu/Viewport/Content/1382", "wait", "frames 3");
        Assert.Equal("6685,6686,7201,7301,7401,7402", Items());
        Harness.Run("click " + Panel + "DingZhi_UI/YiGui_GoodsPanel/pageItem/pageItem(Clone)/nextBtn", "wait", "frames 3");
        Assert.Equal("7501", Items());
        Harness.Run("click " + Panel + "closeBtn", "frames 5", "click UIRoot/Canvas/UIComm/chuguiBtn", "wait", "frames 5");
        Assert.Equal(EnumList.PayProjec.ChuGui, EnumList.payProject);
        Assert.Equal(Define.DefaultType.ChuGui, Define.defType);
        Assert.Equal("7101", Items());
    }

    [Fact]
    public void AWardrobeDroppedNearAWallStandsAgainstItAndResizesWithItsBoards()
    {
        Enter("yiguiBtn");
        var cab = Drop("7001", (920, 500), (1000, 500), (1100, 500));
        var second = Drop("7001", (700, 500), (650, 500));
        Assert.NotEqual(cab.name, second.name);
        Assert.Same(second, CabinetData.CabinetObjsDic[second.name].thisObj);
        Assert.True(Physics.Raycast(cab.transform.position, -cab.transform.forward, out var wall, 5, 1 << LayerMask.NameToLayer("WallLayer")));
        Assert.InRange(wall.distance, 0.27f, 0.3f);

        Click(cab.transform.Find("diban-qian").position);
        Assert.Equal(cab, SelectionMgr.selectedObj);
        Assert.Equal("800", Text(Attr + "mObj/width/InputField"));
        Assert.Equal(2, GameObject.Find(Attr + "m_seniorObj").transform.childCount); // kick height, corner line
        Harness.Run("set " + Attr + "mObj/width/InputField 1200", "set " + Attr + "mObj/height/InputField 3000", "frames 3");
        Assert.Equal(1.5f, cab.transform.localScale.x, 3);
        Assert.Equal("2600", Text(Attr + "mObj/height/InputField"));
        Assert.Equal(0.018f, cab.transform.Find("zuoceban").localScale.x * cab.transform.localScale.x, 4);
    }

    [Fact]
    public void ADoorStyleAndAHandlePickedInTheAttributePanelReplaceTheWardrobesDoorsAndHandles()
    {
        Enter("yiguiBtn");
        var cab = Drop("7001", (920, 500), (1000, 500), (1100, 500));
        Click(cab.transform.Find("diban-qian").position);
        string rows = Attr + "styleLabelObj/UIStyleLabel(Clone)/", pick = "UIRoot/Canvas/UICommMaterial/m_wrapContent/";
        Harness.Run("click " + rows + "btn", "frames 3", "click " + rows + "parentTrans/3/btn", "wait", "click " + pick + "6686", "wait", "frames 3");
        Assert.Equal(2, cab.GetComponentsInChildren<Transform>().Count(t => t.name.StartsWith("Handle_6686")));
        Harness.Run("click " + rows + "parentTrans/0/btn", "wait", "click " + pick + "7201", "wait", "frames 3");
        var doors = cab.GetComponentsInChildren<Transform>().Where(t => t.name.StartsWith("pingbanmen")).ToList();
        Assert.Equal(new[] { "pingbanmen_7201(Clone)", "pingbanmen_7201(Clone)" }, doors.Select(d => d.name));
        Assert.All(doors, d => Assert.NotNull(d.Find("Handle_6686(Clone)")));
    }
}
