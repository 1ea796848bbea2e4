/*
 * Drives the 2D drawing tool through Harness to draw two side-by-side rooms. It checks the objects
 * built under ROOT, the size and area labels under m_import, a dragged corner, the wall panel's
 * edits and the view bar's camera modes. Count searches descendants by name prefix, inactive ones
 * included. Labels dumps the label tree as text, so the checks look for quoted values in it. Each
 * test returns at once when Harness.Elsewhere() is true.
 */
using System.Linq;
using AnalyticGeometry2D;
using UnityEngine;
using Xunit;

public class WallTests
{
    // Two rooms side by side in one stroke (their shared wall first); a second right click leaves drawing.
    static void DrawTwoRooms()
    {
        Harness.EnterMain();
        // Six strokes. The fourth runs from 700 to 1500 across the top, through the shared wall's
        // upper end, so it ends as two walls: seven walls on six distinct corners, with the 12800
        // label for its full length.
        Harness.Draw((1100, 300), (1100, 700), (700, 700), (700, 300), (1500, 300), (1500, 700), (1100, 700));
        Harness.Run("down 1", "up 1", "frames 2");
    }

    static string Labels() => Program.Tree("UIRoot/Canvas/m_import");
    static GameObject House(string path) => GameObject.Find("ROOT").transform.Find(path).gameObject;
    /// <summary>
    /// Passing true to GetComponentsInChildren also counts inactive children.
    /// </summary>
    static int Count(string path, string prefix) => House(path).GetComponentsInChildren<Transform>(true).Count(t => t.name.StartsWith(prefix));
    static void Pick(int x, int y) => Harness.Run($"mouse {x} {y}", "frames 1", "down 0", "up 0", "frames 3");

    [Fact]
    public void TwoRoomsDrawnByMouseGiveTheirWallsFloorsAndAreas()
    {
        if (Harness.Elsewhere()) return;
        DrawTwoRooms();
        Assert.Equal(7, Count("Draft2D", "Wall"));
        Assert.Equal(6, Count("Draft2D", "Point"));
        Assert.Equal(2, Count("HouseFloor", "Room"));
        Assert.Equal(4, Count("House3D/House0/Room1/walls", "Room1wall"));
        string labels = Labels();
        // Splitting on the label and subtracting one counts its occurrences, one for each room.
        // 39.44 matches a 6.28 m square inside, which is 6.4 m centre lines less 0.06 m on each
        // side.
        Assert.Equal(2, labels.Split("area \"39.44m²\"").Length - 1);
        Assert.Contains("\"6400\"", labels);   // sizes rounded to the mm, not cut (6399)
        Assert.Contains("\"12800\"", labels);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ADraggedCornerGivesTheNewAreaAndAWallDeletedAfterClosesItsPanel()
    {
        if (Harness.Elsewhere()) return;
        DrawTwoRooms();
        // The right room's lower outer corner is moved 100 px along y (1.6 m at 62.5 px a metre).
        // Only that room's area changes; the left room keeps 39.44.
        Harness.Run("mouse 1500 700", "frames 1", "down 0", "mouse 1500 750", "mouse 1500 800", "up 0", "frames 3");
        Assert.Contains("area \"44.45m²\"", Labels());
        Assert.Contains("area \"39.44m²\"", Labels());
        Harness.Run("mouse 1500 800", "frames 1", "down 0", "up 0", "frames 3");   // pressed again and let go where it is
        Assert.Contains("area \"44.45m²\"", Labels());
        Assert.Contains("area \"39.44m²\"", Labels());
        Assert.Empty(EngineHost.Exceptions);
        // The point (1300, 300) lies on the top wall over the right room. Picking it opens UIWall,
        // and Delete then leaves six walls with both wall panels closed.
        Pick(1300, 300);
        Assert.NotNull(Harness.Panel("UIWall"));
        Harness.Run("key Delete", "frames 2");
        Assert.Equal(6, Count("Draft2D", "Wall"));
        Assert.Null(Harness.Panel("UIWall"));
        Assert.Null(Harness.Panel("UIEditorWall"));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void AWallsThicknessChangedInItsPanelRebuildsItAndItsLengthStaysLocked()
    {
        if (Harness.Elsewhere()) return;
        DrawTwoRooms();
        Pick(1300, 300);
        DHEdge e = EdgeUnit.selectedEdge;
        var p1 = new Point(e.p1.x, e.p1.y);
        string field = "UIRoot/Canvas/UIWall/attrObj/";
        Assert.Equal("6400", GameObject.Find(field + "length/InputField").GetComponent<UnityEngine.UI.InputField>().text);
        Assert.Equal(1.45f, e.halfHeight);   // showing the panel leaves the wall as it was
        // The length field is locked, so the set step throws. The end points stay where they were,
        // as the checks below confirm.
        Assert.Throws<System.ArgumentException>(() => Harness.Run("set " + field + "length/InputField 8000"));   // UIWall.IsLock(0)
        Harness.Run("set " + field + "thickness/InputField 300", "frames 3");
        Assert.Equal(0.3f, e.width, 3);
        // The wall width is checked again after the bad input, so a parse failure must not reset
        // it.
        Harness.Run("set " + field + "thickness/InputField abc", "frames 3");   // not a number: the wall keeps its thickness
        Assert.Equal(0.3f, e.width, 3);
        Assert.Equal(p1, e.p1);
        Assert.Equal(6.4f, Point.Distance(e.p1, e.p2), 3);
        // The mesh's smaller horizontal extent is the thickness whichever way the wall runs.
        var wall = e.instanceObj.GetComponent<MeshFilter>().sharedMesh.bounds.size;
        Assert.Equal(0.3f, Mathf.Min(wall.x, wall.z), 3);
        // Traced: the inside goes from 6.28 by 6.28 to 6.28 by 6.19, and 6.28 × 6.19 = 38.87.
        Assert.Contains("area \"38.87m²\"", Labels());   // the room beside it loses 6.4 m x 0.09 m of its inside
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void TheViewBarSwitchesTo3DWalkthroughAndTopAndTheCameraFollowsTheMouseAndKeys()
    {
        if (Harness.Elsewhere()) return;
        DrawTwoRooms();
        var cam = Camera.main.transform;
        Harness.Run("click UIRoot/Canvas/ViewMode/3D", "frames 40");
        Assert.True(House("House3D").activeSelf);
        Assert.False(House("Draft2D").activeSelf);
        Assert.False(Camera.main.orthographic);
        Assert.Equal(70f, cam.eulerAngles.x, 1);
        // A 100 px drag with the right button held turns the yaw to 40 degrees.
        Harness.Run("mouse 900 500", "down 1", "mouse 1000 500", "up 1", "frames 40");
        Assert.Equal(40f, cam.eulerAngles.y, 1);   // the right button orbits
        float height = cam.position.y;
        Harness.Run("scroll 3", "frames 40");
        Assert.True(cam.position.y < height - 1);   // the wheel zooms in
        Harness.Run("click UIRoot/Canvas/ViewMode/MY", "frames 40");
        Vector3 at = cam.position;
        Harness.Run("key W", "frames 1");
        Assert.True(Vector3.Dot(cam.position - at, cam.forward) > 0.1f);   // walks forward
        int views = 0;
        // Counts OnViewState messages, so a click that sends two view changes would fail the check
        // below.
        GameMessage<MessageDef.OnViewState>.msgHandler += v => views++;
        Harness.Run("mouse 810 950", "frames 1", "click UIRoot/Canvas/ViewMode/2D/Pnl/dingmian", "frames 40");
        Assert.Equal(1, views);   // one view change a click
        Assert.Equal(EnumList.ViewType.Top, EnumList.mType);
        Assert.True(Camera.main.orthographic);
        // The top view keeps the 3D house and only swaps in an orthographic camera.
        Assert.True(House("House3D").activeSelf);
        Assert.Empty(EngineHost.Exceptions);
    }
}
