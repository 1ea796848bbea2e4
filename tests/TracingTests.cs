/*
 * Writes a blank 2000 by 1000 PNG to the temp folder and hands it to the picker through the
 * harness "file" step. It then checks that the image appears as the copyCAD plane and that the
 * ruler, once dragged and given a typed length, rescales that plane. Deleting it must remove both
 * the plane and the ruler.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class TracingTests
{
    [Fact]
    public void PickedImageIsShownInTheDrawingViewAndRescaledByTheTypedRulerLength()
    {
        if (Harness.Elsewhere()) return;
        Harness.EnterMain(); // the program starts in the 3D view
        string file = Path.Combine(Path.GetTempPath(), "tracing-2000x1000.png"), lmt = "UIRoot/Canvas/UIComm/linmotuObj/";
        File.WriteAllBytes(file, new Texture2D(2000, 1000).EncodeToPNG());
        Harness.Run("file " + file, "click UIRoot/Canvas/UIWelcomePanel/btn/lingmutu", "frames 5");
        Harness.AwaitProjection();
        var plane = GameObject.Find("copyCAD");
        Assert.Equal(2000, plane.GetComponent<Renderer>().material.mainTexture.width);
        // The plane's x and z take the image's 2:1 shape. Both are later multiplied by 1.5, to 3
        // and 1.5.
        Assert.Equal(new Vector3(2, 1, 1), plane.transform.localScale);
        Assert.NotNull(GameObject.Find(lmt + "proportPanel/rulerInput"));

        // The ruler's right end, at its 1-unit bar's end, dragged 1 unit further: the ruler is 2 units, 3000 mm gives 1.5 a unit.
        Vector3 r = GameObject.Find("Scale(Clone)").transform.position + Vector3.right / 2, from = Camera.main.WorldToScreenPoint(r), to = Camera.main.WorldToScreenPoint(r + Vector3.right);
        Harness.Run($"mouse {(int)from.x} {(int)from.y}", "down 0", "frames 2", $"mouse {(int)to.x} {(int)to.y}", "frames 2", "up 0", "frames 2");
        Harness.Run("set " + lmt + "proportPanel/rulerInput 3000", "click " + lmt + "proportPanel/OnsureBtn", "frames 30");
        Assert.Equal(3, plane.transform.localScale.x, 0.02f);
        Assert.Equal(1.5f, plane.transform.localScale.z, 0.02f);
        // Traced with the rescaled depth: 1.5 × 10 / 2 + 3 = 10.5, checked to within 1.
        Assert.Equal(1.5f * 10 / 2 + 3, Camera.main.orthographicSize, 1); // the camera frames the image

        Harness.Run("click " + lmt + "delBtn", "frames 2");
        Assert.Null(GameObject.Find("copyCAD"));
        Assert.Null(GameObject.Find("Scale(Clone)"));
    }
}
