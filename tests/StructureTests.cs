// Structures from the drawing tool bar (UIHuxing in UIComm): placed on a drawn room's plan, resized by
// their handles and their size panel, deleted through their bar.
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StructureTests
{
    /// <summary>A drawn 6.4 m square room, drawing left by a second right click: the plan view at 62.5 px a metre,
    /// the screen point (900, 500) at (-0.3, 0) and the walls' centre lines at screen x 700 and 1100, y 300 and 700.</summary>
    internal static void Room()
    {
        Harness.EnterMain();
        Harness.Draw((700, 300), (1100, 300), (1100, 700), (700, 700), (700, 300));
        Harness.Run("down 1", "up 1", "frames 2");
    }

    /// <summary>Presses the mouse, then a tool bar toggle, drags to (x, y) and lets go there.</summary>
    internal static void Place(string toggle, float x, float y) =>
        Harness.Run("mouse 900 500", "down 0", "click UIRoot/Canvas/UIComm/UIHuxing/" + toggle, "frames 3", $"mouse {x} {y}", "frames 3", "up 0", "frames 5");

    internal static void Click(float x, float y) => Harness.Run($"mouse {x} {y}", "down 0", "frames 1", "up 0", "frames 3");

    static string Text(string path) => GameObject.Find(path).GetComponent<InputField>().text;

    [Fact]
    public void PillarPlacedAndResizedByItsHandle()
    {
        if (Harness.Elsewhere()) return;
        Room();
        Place("structureDrawTogg/zhuzi", 850, 450);
        var pillar = GameObject.Find("JieGouParent/zhuzi0").transform;
        Click(850, 450);
        Assert.NotNull(Harness.Panel("UIAttrParts"));
        Assert.Equal(8, JieGouRayline.dragList.Count);   // the outline's drag handles
        float left = pillar.position.x - pillar.localScale.x / 2;
        // its handle on the +x side, at screen x 881, dragged half a metre on
        Harness.Run("mouse 881 450", "down 0", "frames 1", "mouse 900 450", "frames 1", "mouse 912.5 450", "frames 2", "up 0", "frames 2");
        Assert.Equal(1.5f, pillar.localScale.x, 2);
        Assert.Equal(left, pillar.position.x - pillar.localScale.x / 2, 2);
        Assert.Equal("1500", Text("UIRoot/Canvas/UIAttrParts/m_bg/length/InputField"));
    }

    [Fact]
    public void BeamSpansBetweenTwoWallsAndTakesTheHeightTypedInItsPanel()
    {
        if (Harness.Elsewhere()) return;
        Room();
        Place("structureDrawTogg/hengliang", 850, 450);
        var beam = GameObject.Find("JieGouParent/hengliang0").transform;
        Assert.Equal(6.4f - DHConfig.wallWidth, beam.localScale.z * beam.GetComponent<BoxCollider>().size.z, 2);
        Assert.Equal(0, beam.position.z, 2);
        Click(850, 450);
        Click(850, 450);
        Harness.Run("set UIRoot/Canvas/UIAttrParts/m_bg/height/InputField 400", "frames 3");
        Assert.Equal(0.4f, beam.localScale.y, 3);
    }

    [Fact]
    public void PlatformPlacedFromThe3DViewAndAPillarDeletedThroughItsBar()
    {
        if (Harness.Elsewhere()) return;
        Room();
        Harness.Run("click UIRoot/Canvas/ViewMode/3D", "frames 60");
        Harness.Run("mouse 900 500", "down 0", "click UIRoot/Canvas/UIComm/UIHuxing/structureDrawTogg/ditai", "frames 3");
        Assert.Equal(EnumList.ViewType.TwoD, EnumList.mType);
        Vector3 p = Camera.main.WorldToScreenPoint(new Vector3(2.24f, 0, -1.5f));
        Harness.Run($"mouse {p.x} {p.y}", "frames 3", "up 0", "frames 5");
        var platform = GameObject.Find("JieGouParent/ditai0");
        // under a quarter metre from the wall: its distance label there leaves it to a click a quarter metre off its centre
        Assert.InRange(int.Parse(Text("UIRoot/Canvas/m_import/right")), 200, 250);
        Vector3 c = Camera.main.WorldToScreenPoint(platform.transform.position + new Vector3(0.25f, 0, 0));
        Click(c.x, c.y);
        Assert.NotNull(Harness.Panel("UIAttrParts"));
        p = Camera.main.WorldToScreenPoint(new Vector3(-2, 0, -2));
        Place("structureDrawTogg/zhuzi", p.x, p.y);
        var pillar = GameObject.Find("JieGouParent/zhuzi2");
        Click(p.x, p.y);
        Assert.NotNull(Harness.Panel("UIDel"));
        // one placed meanwhile closes the picked one's bar, which would delete the new one
        Vector3 q = Camera.main.WorldToScreenPoint(new Vector3(-2, 0, 1));
        Place("structureDrawTogg/zhuzi", q.x, q.y);
        Assert.Null(Harness.Panel("UIDel"));
        Click(p.x, p.y);
        Assert.NotNull(Harness.Panel("UIAttrParts"));
        Harness.Run("click UIRoot/Canvas/UIDel/m_bg/delBtn", "frames 2");
        Assert.True(pillar == null && platform != null);
        Assert.Null(Harness.Panel("UIAttrParts"));
        Assert.False(MergeDrag.pointsParent.activeSelf);
    }

    [Fact]
    public void DistancesTypedAtACabinetOutlinePutThatSideSoFarFromWhatItFaces()
    {
        if (Harness.Elsewhere()) return;
        Room();
        Place("structureDrawTogg/zhuzi", 850, 450);
        var box = MBaseEvent.Instane.CubeObj.GetComponent<BoxCollider>();
        var (custom, faces) = (StrokeMgr.CabinetType.HOME_CUSTOMIZATION, StrokeMgr.DrawLineWay.Center);
        Physics.Raycast(box.bounds.center, Vector3.back, out var wall, 10, 1 << LayerMask.NameToLayer("WallLayer"));
        JieGouRayline.keyModel = JieGouRayline.KeyModel.enter;
        JieGouRayline.InputValue("500", "back", custom, faces);
        Assert.Equal(wall.point.z + 0.5f, box.bounds.min.z, 3);
        JieGouRayline.InputValue("850", "down", custom, faces);   // no pending enter: it stays, and so does its height
        Assert.Equal(0, ClosetScale.offGround);
        JieGouRayline.keyModel = JieGouRayline.KeyModel.enter;
        JieGouRayline.InputValue("100.4", "down", custom, faces);
        Assert.Equal(0.1004f, box.bounds.min.y, 3);
        Assert.Equal(100, ClosetScale.offGround);
    }
}
