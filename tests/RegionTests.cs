using System.Linq;
using UnityEngine;
using Xunit;

// Region editing (a floor or roof's Comm_Tips → EditRegion) reached in the ceiling mode, which turns the menus on.
public class RegionTests
{
    // The screen point of a place in the edited region, given as fractions of its outline's extent.
    static string At(float fx, float fz)
    {
        var outline = EditRegion.curEditRg.outPoly;
        float x0 = outline.Min(p => p.x), x1 = outline.Max(p => p.x), z0 = outline.Min(p => p.y), z1 = outline.Max(p => p.y);
        var v = Camera.main.WorldToScreenPoint(new Vector3(x0 + fx * (x1 - x0), 0, z0 + fz * (z1 - z0)));
        return $"mouse {(int)v.x} {(int)v.y}";
    }

    // A room, the ceiling mode from the tool bar, then the surface under the mouse position given.
    static void Enter(string view, params string[] toSurface)
    {
        Harness.EnterMain();
        Harness.Draw((700, 300), (1100, 300), (1100, 700), (700, 700), (700, 300));
        Harness.Run("click UIRoot/Canvas/ViewMode/" + view, "frames 20", "click UIRoot/Canvas/UIComm/GongJu/tool/Ceiling", "frames 5");
        Harness.Run(toSurface);
        Harness.Run("down 0", "up 0", "frames 3", "click UIRoot/Canvas/Comm_Tips/m_bg/func3", "frames 3");
    }

    // A rectangle over the middle of the region's outline, in its top view.
    static void DrawRect(string tool)
    {
        Harness.Run(tool, "frames 2", At(0.2f, 0.2f), "frames 2", "down 0", "up 0", "frames 2", At(0.6f, 0.6f), "frames 2", "down 0", "up 0", "frames 3");
        Assert.Equal(2, EditRegion.curEditRg.planeObjs.Count);
    }

    // Drawing ended, the new plane picked, its height typed, the edit ended.
    static EditRegion Extrude(string label)
    {
        var region = EditRegion.curEditRg;
        Harness.Run("down 1", "up 1", At(0.3f, 0.3f), "frames 2", "down 0", "up 0", "frames 3");
        Assert.Contains(label, Program.Tree("UIRoot/TopCanvas/UIComm_Input(Clone)"));
        Harness.Run("set UIRoot/TopCanvas/UIComm_Input(Clone)/InputField 200", "frames 2", "click UIRoot/TopCanvas/EditorBtn", "frames 3");
        Assert.Null(EditRegion.curEditRg);
        Assert.Equal(EnumList.ViewType.ThreeD, EnumList.mType);
        return region;
    }

    static Bounds Extrusion(EditRegion region)
    {
        foreach (Transform t in region.parent) if (t.name.StartsWith("Extrude_")) return t.GetComponent<MeshRenderer>().bounds;
        throw new Xunit.Sdk.XunitException("no extrusion");
    }

    [Fact]
    public void FloorAreaDrawnSizedByItsCaliperAndRaisedGivesItsExtrusion()
    {
        if (Harness.Elsewhere()) return;
        Enter("3D", "mouse 900 300");
        var region = EditRegion.curEditRg;
        Assert.Equal("Room0_Floor", region.parent.parent.name);
        DrawRect("click UIRoot/Canvas/UIFreeDrawing/toggs/rect");
        // The first caliper box gives the rectangle's distance (mm) to the outline below it; typing half of it moves that edge.
        int gap = int.Parse(GameObject.Find("UIRoot/Canvas/m_import/m_Input(Clone)").GetComponent<UnityEngine.UI.InputField>().text);
        Harness.Run("set UIRoot/Canvas/m_import/m_Input(Clone) " + gap / 2, "frames 3");
        var bounds = Extrusion(Extrude("抬高"));  // 200 mm up
        Assert.Equal(0.1f, bounds.center.y, 1);
        Assert.Equal(0.2f, bounds.size.y, 2);
        Assert.Equal(region.parent.parent.GetComponent<MeshRenderer>().bounds.min.z + gap / 2 / 1000f, bounds.min.z, 2);
        Harness.Run("click UIRoot/Canvas/UICeiling/m_closeBtn", "frames 3");
    }

    [Fact]
    public void CeilingAreaDroppedSitsUnderTheRoofAndTheModeEnds()
    {
        if (Harness.Elsewhere()) return;
        // The walkthrough view, looking up at the roof.
        Enter("MY", "mouse 300 300", "down 1", "mouse 300 600", "frames 1", "mouse 300 900", "frames 1", "up 1", "mouse 600 100", "frames 2");
        Assert.Equal("roof0", EditRegion.curEditRg.parent.parent.name);
        DrawRect("key R");
        var region = Extrude("下吊");
        Assert.Equal(DHConfig.wallHeight, region.parent.position.y, 2);
        var bounds = Extrusion(region);
        Assert.Equal(DHConfig.wallHeight - 0.1f, bounds.center.y, 1);
        Assert.Equal(0.2f, bounds.size.y, 2);

        Assert.False(Harness.Panel("UIComm").transform.Find("GongJu").gameObject.activeSelf);
        Harness.Run("click UIRoot/Canvas/UICeiling/m_closeBtn", "frames 3");
        Assert.Null(Harness.Panel("UICeiling"));
        Assert.Equal(EnumList.PayProjec.NONE, EnumList.payProject);
        Assert.True(Harness.Panel("UIComm/GongJu/tool/Ceiling").activeInHierarchy);
    }

    [Fact]
    public void ACeilingLineHangsUnderTheCeilingAlongTheWalls()
    {
        if (Harness.Elsewhere()) return;
        Harness.EnterMain();
        Harness.Draw((700, 300), (1100, 300), (1100, 700), (700, 700), (700, 300));
        Harness.Run("click UIRoot/Canvas/ViewMode/3D", "frames 20", "click UIRoot/Canvas/UIComm/GongJu/tool/Ceiling", "frames 5",
            "set UIRoot/Canvas/UICeiling/m_grid/m_togg/Toggle2 true", "wait", "click UIRoot/Canvas/UISliderPanel/wrapContent/2101", "wait",
            "mouse 900 500", "down 0", "up 0", "frames 3");
        var line = GameObject.Find("CeilingLine_0").GetComponent<MeshRenderer>().bounds;
        Assert.Equal(DHConfig.wallHeight, line.max.y, 3);
        Assert.Equal(DHConfig.wallHeight - 0.12f, line.min.y, 3);
    }
}
