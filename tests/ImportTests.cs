using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ImportTests
{
    [Fact]
    public void ThePictureThatTheOpenFileDialogPicksLiesOnTheFloorAtItsSize()
    {
        Harness.BootLogin();
        SceneManager.LoadScene("Main");
        Program.Frames(5);
        string file = Path.Combine(Path.GetTempPath(), "tracing-300x200.png");
        File.WriteAllBytes(file, new Texture2D(300, 200).EncodeToPNG());
        Harness.Run("wait", "frames 5", "file " + file, "click UIRoot/Canvas/UIWelcomePanel/btn/lingmutu");
        var plane = GameObject.Find("copyCAD");
        Assert.NotNull(plane);
        Assert.Equal(new Vector3(0.3f, 1f, 0.2f), plane.transform.localScale);
        Assert.Null(Harness.Panel("UIWelcomePanel"));
    }
}
