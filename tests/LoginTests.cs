/*
 * These tests drive the login scene through its forms, each starting from a freshly built Login
 * scene inside the fresh load that Harness.Elsewhere provides. Register opens the register panel,
 * fills the name, password and repeat fields, submits, and waits for the server. LogIn fills the
 * login panel and submits. Tip reads the message shown in the top canvas's tipsPanel, so each
 * check compares that message. The second test relies on order: a mismatched repeat fails first,
 * retyping it registers the name, and registering that name again is then refused.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LoginTests
{
    const string Form = "UIRoot/Canvas/UILogin/";

    /// <summary>
    /// Tip reads the first Text component on tipsPanel/Instruction under the top canvas.
    /// </summary>
    static string Tip() => Singleton<UIManager>.Instance.GetTopCanvas().Find("tipsPanel/Instruction").GetComponents<Text>()[0].text;

    static void Register(string user, string pass, string again)
    {
        Harness.Run("click " + Form + "loginPanel/Register", "frames 20",
            "set " + Form + "registerPanel/User " + user, "set " + Form + "registerPanel/Pass " + pass,
            "set " + Form + "registerPanel/Rpass " + again, "click " + Form + "registerPanel/Register", "wait", "frames 40");
    }

    static void LogIn(string user, string pass)
    {
        Harness.Run("set " + Form + "loginPanel/User " + user, "set " + Form + "loginPanel/Pass " + pass,
            "click " + Form + "loginPanel/Login", "wait", "frames 10");
    }

    [Fact]
    public void ARegisteredUserLogsInAndReachesTheMainScene()
    {
        if (Harness.Elsewhere()) return;
        Harness.BootLogin();
        Harness.Run("wait");
        Register("carol", "pw-carol", "pw-carol");
        Assert.Equal("注册成功，返回登录", Tip());
        LogIn("carol", "pw-carol");
        Assert.Equal("Main", SceneManager.GetActiveScene().name);
        // A successful login leaves a non-empty token in LoginSucces.
        Assert.False(string.IsNullOrEmpty(script.loginRegister.LoginSucces.tokens));
        Assert.True(Harness.Panel("UIMain").activeInHierarchy);
    }

    [Fact]
    public void WrongPasswordsAndTakenNamesShowTheServersMessage()
    {
        if (Harness.Elsewhere()) return;
        Harness.BootLogin();
        Harness.Run("wait");
        Register("dave", "pw-dave", "other");
        Assert.Equal("前后密码不一样", Tip());
        // Retyping the repeat field and submitting registers the name, so the next Register meets
        // a taken name.
        Harness.Run("set " + Form + "registerPanel/Rpass pw-dave", "click " + Form + "registerPanel/Register", "wait", "frames 40");
        Register("dave", "pw-dave", "pw-dave");
        Assert.Equal("用户名已存在", Tip());
        Harness.Run("click " + Form + "registerPanel/fanhui", "frames 20");
        LogIn("dave", "wrong");
        Assert.Equal("密码错误", Tip());
        // A failed login keeps the Login scene active.
        Assert.Equal("Login", SceneManager.GetActiveScene().name);
    }
}
