// Runs the program as the Player does: the repo root as working folder, the server replacement on a
// free loopback port reached through http_proxy, scene "Login" built by the Player's scene builders.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Harness
{
    public static readonly string Root;
    /// <summary>The server replacement's data folder (its store.json holds what the runs added).</summary>
    public static readonly string ServerData;
    static Process server;

    static Harness()
    {
        string dir = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "Assembly-CSharp.csproj"))) dir = Path.GetDirectoryName(dir);
        Root = dir;
        Directory.SetCurrentDirectory(Root);
        Directory.CreateDirectory("C:"); // the folder of "C:/log.txt", which src/RegainHouseMgr.cs writes
        string temp = Directory.CreateTempSubdirectory("design-tests-").FullName;
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA", Path.Combine(temp, "persistent"));
        if (AppContext.GetData(nameof(server)) == null) StartServer(Path.Combine(temp, "server"));
        ServerData = (string)AppContext.GetData(nameof(ServerData));
        Scenes.Register();
    }

    // The program keeps its state in statics; a run starts them afresh. Each test runs in a fresh load of the
    // program (and of this file), as the Player would be started anew.
    static bool fresh;
    static readonly string[] Own = { "Tests", "Player", "Assembly-CSharp", "UnityEngine", "Plugins", "LitJSON", "Newtonsoft.Json", "protobuf-net", "protobuf-net.Core" };

    /// <summary>Runs the calling test in a fresh load of the program and returns true; false in that load, where the test goes on.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool Elsewhere([CallerMemberName] string test = null)
    {
        if (fresh) return false;
        Anew(new StackFrame(1).GetMethod().DeclaringType, test);
        return true;
    }

    /// <summary>Runs that method of the test class in a fresh load of the program: the Player started anew (also within a test).</summary>
    public static void Anew(Type test, string method, params object[] args)
    {
        var load = new FreshLoad();
        var type = load.LoadFromAssemblyName(new AssemblyName("Tests")).GetType(test.FullName);
        type.Assembly.GetType(nameof(Harness)).GetField(nameof(fresh), BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
        object instance = Activator.CreateInstance(type);
        try { type.GetMethod(method).Invoke(instance, args); }
        catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        finally { (instance as IDisposable)?.Dispose(); load.Unload(); }
    }

    class FreshLoad : AssemblyLoadContext
    {
        public FreshLoad() : base(true) { }
        protected override Assembly Load(AssemblyName name) =>
            Own.Contains(name.Name) ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;
    }

    static void StartServer(string dataDir)
    {
        string dll = Path.Combine(Root, "stubs/Server/bin/Debug/net10.0/Server.dll");
        var info = new ProcessStartInfo("dotnet", $"\"{dll}\" --port 0 --data-dir \"{dataDir}\"")
        { RedirectStandardOutput = true, UseShellExecute = false };
        server = Process.Start(info);
        AppContext.SetData(nameof(server), server.Id);
        AppContext.SetData(nameof(ServerData), dataDir);
        AppDomain.CurrentDomain.ProcessExit += (s, e) => { try { server.Kill(); } catch { } };
        string line;
        while ((line = server.StandardOutput.ReadLine()) != null && !line.Contains("listening on 127.0.0.1:")) { }
        string port = line.Substring(line.LastIndexOf(':') + 1).Split(' ')[0];
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + port);
        Environment.SetEnvironmentVariable("no_proxy", "");
    }

    /// <summary>A fresh start: every object gone, scene "Login" built and run a few frames.</summary>
    public static void BootLogin()
    {
        EngineHost.Reset();
        Scenes.Register();
        SceneManager.LoadScene("Login");
        Program.Frames(5);
    }

    public static void Run(params string[] commands)
    {
        foreach (var c in commands) Program.Run(c, Console.Out);
    }

    public static GameObject Panel(string name) => GameObject.Find("UIRoot/Canvas/" + name);

    static int users { get => (int?)AppContext.GetData(nameof(users)) ?? 0; set => AppContext.SetData(nameof(users), value); }   // counted across loads
    /// <summary>A fresh start, a new user (or the one named) registered and logged in: the Main scene with its welcome screen.</summary>
    public static string EnterMain(string user = null)
    {
        HouseMng.Clear();   // an earlier test's rooms, kept in statics that Reset leaves (as a new design clears them)
        DrawHouseUnit.SetActive(false);   // its drawing, which would run on in the next login scene,
        FloorTileMng.clickMode = FloorTileMng.LeftMouseClickMode.None;   // a picked covering, which a click would lay,
        EnumList.m_mainState = MainState.LobbyHome;   // and the mode left, which hides the lobby tabs
        BootLogin();
        string form = "UIRoot/Canvas/UILogin/";
        user = user ?? "user" + Environment.ProcessId + "x" + ++users;
        Run("wait", "click " + form + "loginPanel/Register", "set " + form + "registerPanel/User " + user,
            "set " + form + "registerPanel/Pass pw", "set " + form + "registerPanel/Rpass pw", "click " + form + "registerPanel/Register",
            "wait", "frames 40", "set " + form + "loginPanel/User " + user, "set " + form + "loginPanel/Pass pw",
            "click " + form + "loginPanel/Login", "wait", "frames 5");
        // A gap between downloads can outlast the wait; the start's switch to 3D blends the camera over some frames;
        // a panel just opened starts on the next frame.
        for (int i = 0; i < 300 && (!Panel("UIWelcomePanel") || CameraCtr._changing || CameraCtr.ChangeProjection); i++) Program.Frames(1);
        Program.Frames(2);
        return user;
    }

    /// <summary>From the welcome screen: draw, a left click at each screen point, a right click to end.</summary>
    public static void Draw(params (int x, int y)[] points)
    {
        Run("click UIRoot/Canvas/UIWelcomePanel/btn/DrawHuxing", "frames 5");
        AwaitProjection();
        foreach (var (x, y) in points) Run($"mouse {x} {y}", "down 0", "up 0", "frames 2");
        Run("down 1", "up 1", "frames 5");
    }

    /// <summary>The start leaves a perspective camera (3D), which a plan view blends to orthographic over some frames.</summary>
    public static void AwaitProjection()
    {
        for (int i = 0; i < 300 && (CameraCtr._changing || CameraCtr.ChangeProjection); i++) Program.Frames(1);
    }
}
