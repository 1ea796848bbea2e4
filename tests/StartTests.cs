/*
 * Boots the login scene through Harness and checks what each scene opens: UILogin in the login
 * scene, and after Main loads, its main panels, the brick tables in LoadDataManager and the
 * welcome panel once the catalogue request ends. The last test points the catalogue address at a
 * failing one before Main loads, so the progress window must close after a failed request as well
 * as after a good one.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests
{
    [Fact]
    public void LoginSceneOpensTheLoginPanel()
    {
        if (Harness.Elsewhere()) return;
        Harness.BootLogin();
        var login = Harness.Panel("UILogin");
        Assert.NotNull(login);
        Assert.NotNull(login.GetComponents<UILogin>()[0]);
    }

    [Fact]
    public void MainSceneOpensItsPanelsAndLoadsTheBrickTables()
    {
        if (Harness.Elsewhere()) return;
        Harness.BootLogin();
        SceneManager.LoadScene("Main");
        // The scene's start-up code gets five frames to run before the panels are looked up.
        Program.Frames(5);
        foreach (var name in new[] { "UIMain", "UIComm", "UITitle" })
            Assert.True(Harness.Panel(name).activeInHierarchy, name);
        Assert.Null(Harness.Panel("UILogin"));
        var data = Singleton<LoadDataManager>.Instance;
        Assert.Equal(5, data.ItemSingleConfig.items.Count);
        Assert.NotEmpty(data.ItemDoublekConfig.items);
        Assert.NotEmpty(data.ItemMultiConfig.items);
        // The catalogue request finishes during this wait; only then are the welcome panel shown
        // and the progress window gone.
        Harness.Run("wait");
        Assert.True(Harness.Panel("UIWelcomePanel").activeInHierarchy, "catalogue loaded");
        Assert.Null(Harness.Panel("UIProgress"));
    }

    [Fact]
    public void AFailedCatalogueRequestClosesTheProgressWindow()
    {
        if (Harness.Elsewhere()) return;
        Harness.BootLogin();
        script.common.IUrl.goodscategory = "http://www.designhub.example/missing/{0}";   // answered 404
        SceneManager.LoadScene("Main");
        Harness.Run("frames 5", "wait");
        Assert.Null(Harness.Panel("UIProgress"));
    }
}
