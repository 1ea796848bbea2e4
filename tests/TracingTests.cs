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
        var plane = GameObject.Find("copyCAD");
        Assert.Equal(2000, plane.GetComponent<Renderer>().material.mainTexture.width);
        Assert.Equal(new Vector3(2, 1, 1), plane.transform.localScale);
        Assert.NotNull(GameObject.Find(lmt + "proportPanel/rulerInput"));

        Harness.Run("set " + lmt + "proportPanel/rulerInput 3000", "click " + lmt + "proportPanel/OnsureBtn", "frames 30");
        Assert.Equal(new Vector3(6, 3, 3), plane.transform.localScale);
        Assert.Equal(3 * 10 / 2 + 3, Camera.main.orthographicSize, 2); // the camera frames the image

        Harness.Run("click " + lmt + "delBtn", "frames 2");
        Assert.Null(GameObject.Find("copyCAD"));
        Assert.Null(GameObject.Find("Scale(Clone)"));
    }
}
