/*
 * SavedRoom draws a square, reads its area label and sets the plan name. It then runs
 * OrderMgr.SaveOrder as a coroutine without going through the dialog, clears the name and logs the
 * same user in again. The open tests then pick the design from the welcome list or the my-designs
 * tab and compare its edge count, area label and plan name with what was saved. The feedback test
 * reads the entry the server wrote to store.json under Harness.ServerData. The estate search test
 * compares the names of the active cells after each query.
 */
using System.IO;
using System.Linq;
using script.common;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The welcome screen's saved designs and estate search, the my-designs tab, the feedback panel.
public class WelcomeTests
{
    const string Room = "UIRoot/Canvas/m_import/RoomInfo(Clone)/area";

    // A new user draws a room and saves it as the save dialog's 确定 does (UISave.OnSure), then logs in again in a new run.
    static string SavedRoom(string name)
    {
        string user = Harness.EnterMain();
        Harness.Draw((700, 300), (1100, 300), (1100, 700), (700, 700), (700, 300));
        // The area is read before saving so that the reopened design's label can be compared with
        // it.
        string area = GameObject.Find(Room).GetComponent<Text>().text;
        PlaneUIMgr.BaseInfo.planeName = name;
        SystemEvt.StartCoroutineAction(OrderMgr.SaveOrder());
        Harness.Run("wait");
        PlaneUIMgr.BaseInfo.planeName = null;   // as a new run of the program starts
        // Logging in as the same user makes the saved order show up in that user's lists.
        Harness.EnterMain(user);
        return area;
    }

    /// <summary>
    /// Lists the names of the list's UIWarpContentItem cells.
    /// </summary>
    static string[] Cells(string path) => GameObject.Find(path).GetComponentsInChildren<UIWarpContentItem>().Select(c => c.name).ToArray();

    [Fact]
    public void TheWelcomeListOpensASavedDesign()
    {
        if (Harness.Elsewhere()) return;
        string area = SavedRoom("Ann flat");
        // Single also asserts that the new user has exactly one saved design.
        string cell = Cells("UIRoot/Canvas/UIWelcomePanel/warpContent").Single();
        Assert.Equal("Ann flat", GameObject.Find("UIRoot/Canvas/UIWelcomePanel/warpContent/" + cell + "/lab").GetComponent<Text>().text);
        Harness.Run("click UIRoot/Canvas/UIWelcomePanel/warpContent/" + cell + "/btn", "wait");
        Assert.Null(Harness.Panel("UIWelcomePanel"));
        Assert.Equal(4, DrawHouseUnit.unique.allEdges.Count);
        Assert.Equal(area, GameObject.Find(Room).GetComponent<Text>().text);
        Assert.Equal("Ann flat", PlaneUIMgr.BaseInfo.planeName);
    }

    [Fact]
    public void OpeningADesignTheServerDoesNotHaveClosesTheWaitWindow()
    {
        if (Harness.Elsewhere()) return;
        Harness.EnterMain();
        // Opens an id with no saved design; the wait window must still close once the request
        // fails.
        RegainCommFun.RegainHouseData(999999, "gone");
        Harness.Run("wait", "frames 2");
        Assert.Null(Harness.Panel("UIWaitFor"));
    }

    [Fact]
    public void MyDesignsOpensASavedDesignWithoutSavingTheDrawnOneUnderItsName()
    {
        if (Harness.Elsewhere()) return;
        SavedRoom("Bob flat");
        // A three-edge triangle is drawn over the loaded square. Opening the saved design must
        // bring back its four edges and must not store the triangle under that name.
        Harness.Draw((700, 300), (1100, 300), (900, 600), (700, 300));
        Assert.Equal(3, DrawHouseUnit.unique.allEdges.Count);
        const string Tab = "UIRoot/Canvas/UIMain/panelTrans/panel_1/wrapContent";
        Harness.Run("click UIRoot/Canvas/UIMain/Togg1Obj/Togg1/Toggle1", "wait");
        string cell = Cells(Tab).Single();
        Assert.Equal("Bob flat", GameObject.Find(Tab + "/" + cell + "/UserName").GetComponent<Text>().text);
        Assert.Equal(752, GameObject.Find(Tab + "/" + cell + "/BackImage").GetComponent<RawImage>().texture.width);   // the saved plan picture
        Harness.Run("click " + Tab + "/" + cell, "wait");
        Assert.Equal(4, DrawHouseUnit.unique.allEdges.Count);
        Assert.Equal("Bob flat", PlaneUIMgr.BaseInfo.planeName);
    }

    [Fact]
    public void FeedbackIsStoredAndAnEmptyOneIsNotSent()
    {
        if (Harness.Elsewhere()) return;
        Harness.EnterMain();
        const string Form = "UIRoot/Canvas/UIFeedback/";
        // Submitting the empty form keeps the panel open.
        Harness.Run("click UIRoot/Canvas/UITitle/bg/grid/talk_btn", "frames 2", "click " + Form + "submitBtn", "wait");
        Assert.NotNull(Harness.Panel("UIFeedback"));
        // The ticked toggle picks the stored title; the typed text becomes the content.
        Harness.Run("set " + Form + "gaishanBtn true", "set " + Form + "m_input bigger buttons", "click " + Form + "submitBtn", "wait");
        Assert.Null(Harness.Panel("UIFeedback"));
        // Assert.Single also proves that the empty submit stored nothing.
        var stored = Assert.Single(System.Text.Json.Nodes.JsonNode.Parse(File.ReadAllText(Path.Combine(Harness.ServerData, "store.json")))["feedback"].AsArray());
        Assert.Equal(("改善建议", "bigger buttons"), ((string)stored["title"], (string)stored["content"]));
    }

    [Fact]
    public void TheEstateSearchListsTheChosenEstatesPlans()
    {
        if (Harness.Elsewhere()) return;
        Harness.EnterMain();
        const string Panel = "UIRoot/Canvas/UISearchBuild/";
        Harness.Run("click UIRoot/Canvas/UIWelcomePanel/btn/searchHuxing", "frames 2", "set " + Panel + "bg/search/btnSet/InputField 翠湖",
            "click " + Panel + "bg/search/btnSet/sousuo", "wait", "click " + Panel + "m_huxingText/8", "wait");
        var grid = GameObject.Find(Panel + "bg/huxing/scrollRect/gridLayoutContent").transform;
        // Only active cells are compared, so hidden cells left in the grid are ignored.
        Assert.Equal(new[] { "6" }, Enumerable.Range(0, grid.childCount).Select(grid.GetChild).Where(c => c.gameObject.activeSelf).Select(c => c.name));
        // a second search lists only its own estates; the room filter 不限 lists all of the estate's plans
        Harness.Run("set " + Panel + "bg/search/btnSet/InputField 阳光", "click " + Panel + "bg/search/btnSet/sousuo", "wait", "frames 2");
        var estates = GameObject.Find(Panel + "m_huxingText").transform;
        // After the second search only estates 6 and 7 are shown; estate 8 from the first search
        // is hidden.
        Assert.Equal(new[] { "6", "7" }, Enumerable.Range(0, estates.childCount).Select(estates.GetChild).Where(c => c.gameObject.activeSelf).Select(c => c.name));
        Harness.Run("click " + Panel + "m_huxingText/6", "wait", "click " + Panel + "bg/huxing/fangxing/0", "wait");
        Assert.Equal(new[] { "1", "2", "3", "4" }, Enumerable.Range(0, grid.childCount).Select(grid.GetChild).Where(c => c.gameObject.activeSelf).Select(c => c.name));
        Harness.Run("click " + Panel + "bg/huxing/mianji/70-90", "wait");   // an area range lists the plans within it
        // Of the four plans, only plan 3 falls within the chosen area range.
        Assert.Equal(new[] { "3" }, Enumerable.Range(0, grid.childCount).Select(grid.GetChild).Where(c => c.gameObject.activeSelf).Select(c => c.name));
        // an estate without plans shows none of the last estate's
        Harness.Run("set " + Panel + "bg/search/btnSet/InputField 望京", "click " + Panel + "bg/search/btnSet/sousuo", "wait", "click " + Panel + "m_huxingText/9", "wait");
        // The grid must have no active cells at all, so none of estate 6's plans remain visible.
        Assert.Empty(Enumerable.Range(0, grid.childCount).Select(grid.GetChild).Where(c => c.gameObject.activeSelf));
    }
}
