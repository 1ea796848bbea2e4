// Doors and windows on a drawn room's walls (StructureTests.Room): from the drawing tool bar and the catalogue.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DoorWindowTests
{
    /// <summary>The z where a ray at height 1 m along z, from (x, z), first meets a wall face, else NaN.</summary>
    static float WallAlong(float x, float z, float dz) =>
        Physics.Raycast(new Ray(new Vector3(x, 1, z), new Vector3(0, 0, dz)), out RaycastHit hit, 10, 1 << LayerMask.NameToLayer("WallLayer")) ? hit.point.z : float.NaN;

    [Fact]
    public void DoorOnAWallCutsItsHoleAndMovingItMovesTheHole()
    {
        if (Harness.Elsewhere()) return;
        StructureTests.Room();
        StructureTests.Place("doorsAndwindowsTogg/dankaimen", 900, 700);
        // dragged 1.3 m along the wall (z 3.2), from x -0.3 to 1
        Harness.Run("mouse 900 700", "down 0", "frames 2", "mouse 930 700", "frames 2", "mouse 981.25 700", "frames 3", "up 0", "frames 5");
        var door = DWMng.dwObjs.Single(d => d);
        Assert.Equal(1, door.transform.parent.position.x, 1);
        Assert.Equal(3.2f, door.transform.parent.position.z, 2);
        Assert.Equal(0.45f, door.HalfLentgh, 3);
        StructureTests.Click(981, 700);   // the next click after a drag opens its menu
        Assert.NotNull(GameObject.Find("UIRoot/Canvas/UIMenu/m_bg/size"));
        Harness.Run("click UIRoot/Canvas/ViewMode/3D", "frames 60");
        Assert.True(float.IsNaN(WallAlong(1, 0, 1)));
        Assert.True(WallAlong(1, 5, -1) < 0);
        Assert.Equal(3.2f - DHConfig.wallWidth / 2, WallAlong(-0.3f, 0, 1), 2);
        Assert.Equal(3.2f + DHConfig.wallWidth / 2, WallAlong(-0.3f, 5, -1), 2);
    }

    [Fact]
    public void CatalogueDoorsMenuShowsItsSizeAndTheNextSelectionOpensItsOwnMenu()
    {
        if (Harness.Elsewhere()) return;
        StructureTests.Room();
        Harness.Run("click UIRoot/Canvas/UIMain/Togg1Obj/Togg1/Toggle3", "frames 3", "click UIRoot/Canvas/UIMain/modelObj/1", "wait", "frames 5");
        Harness.Run("mouse 900 500", "down 0", "click UIRoot/Canvas/UIMain/panelTrans/UICommSliderPanel/content/1101", "frames 3",
            "mouse 900 700", "wait", "frames 5", "up 0", "frames 5");
        StructureTests.Place("doorsAndwindowsTogg/pingkaichuang", 1099, 450);
        StructureTests.Click(900, 700);
        Assert.Equal("900*240*2100", GameObject.Find("UIRoot/Canvas/UIMenu/m_bg/size").GetComponent<Text>().text);
        StructureTests.Click(1099, 450);
        Assert.Equal("", GameObject.Find("UIRoot/Canvas/UIMenu/m_bg/name").GetComponent<Text>().text);
    }
}
