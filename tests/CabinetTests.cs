// The custom-cabinet modes (wardrobe 衣柜, kitchen 橱柜) as a user runs them from the UIComm tool bar.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CabinetTests
{
    const string Panel = "UIRoot/Canvas/UIYiGUI/", Attr = "UIRoot/Canvas/UICommonAttribute/";

    static string Items() => string.Join(",", GameObject.Find(Panel + "m_wrapCotent").GetComponentsInChildren<YiGui_BanJianDownLoad>().Select(d => d.name));

    /// <summary>A room drawn, then the mode of that UIComm button entered.</summary>
    static void Enter(string button)
    {
        Harness.EnterMain();
        Harness.Draw((700, 300), (1100, 300), (1100, 700), (700, 700), (700, 300));
        Harness.Run("click UIRoot/Canvas/UIComm/" + button, "wait", "frames 40");
    }

    /// <summary>Press on a catalogue item, hold while it loads, drag it along the screen points, release.</summary>
    static GameObject Drop(string id, params (int x, int y)[] path)
    {
        Harness.Run($"mouse {path[0].x} {path[0].y}", "click " + Panel + "m_wrapCotent/" + id, "down 0", "wait");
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
        Harness.EnterMain();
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
        var second = Drop("7001", (920, 300), (900, 260));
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
