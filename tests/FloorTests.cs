using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using script.common;
using script.loginRegister;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Building floors from the title's floor list (UIFloor): each floor drawn on its own, switched between, saved and
// restored together, deleted.
public class FloorTests
{
    const string T = "UIRoot/Canvas/UITitle/bg/grid/", F = "UIRoot/Canvas/UIFloor/";

    static string Text(string path) => GameObject.Find(path).GetComponent<Text>().text;
    static string Area() => GameObject.Find("UIRoot/Canvas/m_import/RoomInfo(Clone)/area") ? Text("UIRoot/Canvas/m_import/RoomInfo(Clone)/area") : null;
    static int Goods() => DownAssetController.Model ? DownAssetController.Model.GetComponentsInChildren<ModelInfo>().Length : 0;

    // The floor list's rows, top floor first.
    static string[] Rows()
    {
        Harness.Run("click " + T + "m_floorBtn", "frames 3");
        var content = GameObject.Find(F + "m_content").transform;
        var rows = Enumerable.Range(0, content.childCount).Select(i => content.GetChild(i).name + " " + Text(F + "m_content/" + content.GetChild(i).name + "/Label")).ToArray();
        Harness.Run("click " + F + "m_bg", "frames 2");
        return rows;
    }

    // A click in the floor list (a row, a row's del, newFloorBtn, newBasementBtn), then the switch ends.
    static void Floor(string what)
    {
        Harness.Run("click " + T + "m_floorBtn", "frames 3", "click " + F + what, "wait", "frames 10");
        if (Harness.Panel("UIFloor")) Harness.Run("click " + F + "m_bg", "frames 2");
    }

    // A room drawn with the drawing tool bar's draw toggle.
    static void Draw(params (int x, int y)[] points)
    {
        Harness.Run("click UIRoot/Canvas/UIComm/UIHuxing/drawTogg/draw", "frames 3");
        foreach (var (x, y) in points) Harness.Run($"mouse {x} {y}", "down 0", "up 0", "frames 2");
        Harness.Run("down 1", "up 1", "down 1", "up 1", "frames 5");
    }

    static void Save(string name)
    {
        PlaneUIMgr.BaseInfo.planeName = name;
        SystemEvt.StartCoroutineAction(OrderMgr.SaveOrder());
        Harness.Run("wait", "frames 5");
    }

    // The saved order: its floors and the floors its goods stand on.
    static string Order()
    {
        var order = JsonNode.Parse(File.ReadAllText(Path.Combine(Harness.ServerData, "store.json")))["orders"].AsArray()
            .Single(o => (int)o["id"] == LoginSucces.orderID);
        return string.Join(",", JsonNode.Parse((string)order["order_detail"]).AsObject().Select(p => p.Key).OrderBy(k => k)) + " | " +
            string.Join(",", order["goods_info"].AsArray().SelectMany(g => JsonNode.Parse((string)g["goods_detail"]).AsArray()).Select(d => (string)d["FloorLayer"]));
    }

    // Where floor 1's door and pillar stand and the kind of its floor covering.
    static (Vector3, Vector3, ProgramMapType) Parts() => (DWMng.dwObjs.Single(d => d).transform.parent.position,
        GameObject.Find("JieGouParent/zhuzi0").transform.position, MatData.yzInfo["Room0_Floor"].matInfo.programMapType);

    // A new user's room on floor 1.
    static void Start()
    {
        Harness.EnterMain();
        Harness.Draw((700, 300), (1100, 300), (1100, 700), (700, 700), (700, 300));
    }

    // The saved design opened from my designs.
    static void Reopen()
    {
        string list = "UIRoot/Canvas/UIMain/panelTrans/panel_1/wrapContent";
        Harness.Run("click UIRoot/Canvas/UIMain/Togg1Obj/Togg1/Toggle1", "wait");
        Harness.Run("click " + list + "/" + GameObject.Find(list).GetComponentsInChildren<UIWarpContentItem>().Single().name, "wait", "frames 10");
    }

    [Fact]
    public void TwoFloorsAreDrawnSwitchedSavedRestoredAndOneDeleted()
    {
        if (Harness.Elsewhere()) return;
        Start();
        string a = Area();
        Harness.Run("down 1", "up 1", "frames 2");   // a door, a pillar and a floor covering on floor 1
        StructureTests.Place("doorsAndwindowsTogg/dankaimen", 900, 700);
        StructureTests.Place("structureDrawTogg/zhuzi", 850, 450);
        Harness.Run("click UIRoot/Canvas/UIComm/FloorTile", "wait", "click UIRoot/Canvas/UIHardFitting/m_togg/Toggle2", "wait", "click UIRoot/Canvas/UISliderPanel/wrapContent/2001", "wait");
        var spot = Camera.main.WorldToScreenPoint(new Vector3(-1.8f, 0, -1.2f));
        Harness.Run($"mouse {(int)spot.x} {(int)spot.y}", "down 0", "up 0", "frames 3");
        Harness.Panel("UIHardFitting").GetComponent<UIHardFitting>().OnClose();
        var floor1 = Parts();
        Floor("newFloorBtn");   // floor 1 is saved on the way; with no plan name there is nothing to send
        Assert.Equal("2层", Text(T + "m_floorText"));
        Assert.False(Singleton<UIManager>.Instance.GetTopCanvas().Find("tipsPanel").gameObject.activeSelf);
        Assert.Null(Area());
        Assert.DoesNotContain(DWMng.dwObjs, d => d);
        Draw((300, 400), (500, 400), (500, 600), (300, 600), (300, 400));
        string b = Area();
        Assert.NotEqual(a, b);
        SystemEvt.StartCoroutineAction(Model.DownGood(new GoodData { goodID = "1005", position = DrawHouseUnit.unique.Center(), scale = Vector3.one }));
        Harness.Run("wait", "frames 5");
        Assert.Equal(new[] { "2 2层", "1 1层" }, Rows());
        Assert.Equal("2层", Text(T + "m_floorText"));   // opening the list keeps the floor shown
        Floor("m_content/1");
        Assert.Equal(("1层", a, 0), (Text(T + "m_floorText"), Area(), Goods()));
        Assert.Equal(floor1, Parts());
        Save("Two floors");   // on floor 1, which has no goods
        Assert.Equal("FloorLayer1,FloorLayer2 | FloorLayer2", Order());
        Floor("m_content/2");

        Reopen();   // from floor 2: the design opens on its floor 1
        Assert.Equal(("1层", a, 0), (Text(T + "m_floorText"), Area(), Goods()));
        Assert.Equal(floor1, Parts());
        Floor("m_content/2");   // the restored floor 2, floor 1 saved on the way
        Assert.Equal(("2层", b, 1), (Text(T + "m_floorText"), Area(), Goods()));
        Assert.Null(GameObject.Find("JieGouParent/zhuzi0"));
        Assert.Equal("FloorLayer1,FloorLayer2 | FloorLayer2", Order());
        Floor("m_content/1");
        Assert.Equal((a, 0), (Area(), Goods()));
        Floor("m_content/2");   // floor 2 as this run saved it
        Assert.Equal((b, 1), (Area(), Goods()));
        Floor("m_content/2/del");
        Assert.Equal(("1层", a, 0), (Text(T + "m_floorText"), Area(), Goods()));
        Assert.Equal(new[] { "1 1层" }, Rows());
        Save("Two floors");
        Assert.Equal("FloorLayer1 | ", Order());
    }

    [Fact]
    public void ABasementComesBackWithTheDesignAndDeletingItShowsFloorOne()
    {
        if (Harness.Elsewhere()) return;
        Start();
        string a = Area();
        Floor("newBasementBtn");
        Assert.Equal("负1层", Text(T + "m_floorText"));
        Draw((300, 400), (500, 400), (500, 600), (300, 600), (300, 400));
        string c = Area();
        Save("Basement");
        Reopen();
        Assert.Equal(new[] { "1 1层", "-1 负1层" }, Rows());
        Floor("m_content/-1");
        Assert.Equal(("负1层", c), (Text(T + "m_floorText"), Area()));
        Floor("m_content/-1/del");
        Assert.Equal(("1层", a), (Text(T + "m_floorText"), Area()));
        Assert.Equal(new[] { "1 1层" }, Rows());
    }
}
