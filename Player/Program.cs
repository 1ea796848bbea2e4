// The host: starts scene "Login", runs the frame loop and feeds the typed input (one command a line):
// click PATH | hover PATH | set PATH VALUE | mouse X Y | down N | up N | key NAME | scroll N | frames N | wait | tree [PATH] |
// file PATH (the file the next open-file dialog picks) | quit
using System;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    // The open-file dialog's stand-in (stubs/Native/comdlg32.c): the next GetOpenFileName answers with this path.
    [DllImport("Comdlg32.dll")]
    static extern void SetOpenFileAnswer(string path);

    public static int Main(string[] args)
    {
        Directory.CreateDirectory("C:"); // the folder of "C:/log.txt", which src/RegainHouseMgr.cs writes
        Scenes.Register();
        SceneManager.LoadScene("Login");
        Frames(3);
        string line;
        while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            try { if (!Run(line, Console.Out)) break; }
            catch (Exception e) { Console.WriteLine("error: " + e.Message); }
        }
        return 0;
    }

    public static void Frames(int n)
    {
        for (int i = 0; i < n && !EngineHost.QuitRequested; i++) EngineHost.Frame();
    }

    /// <summary>Runs one input command; false on quit.</summary>
    public static bool Run(string line, System.IO.TextWriter output)
    {
        string[] w = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        string rest = line.Length > w[0].Length ? line.Substring(w[0].Length).Trim() : "";
        switch (w[0])
        {
            case "click": Click(Find(rest)); break;
            case "hover": Hover(Find(rest)); break;
            case "set":
                int sp = rest.IndexOf(' ');
                Set(Find(sp < 0 ? rest : rest.Substring(0, sp)), sp < 0 ? "" : rest.Substring(sp + 1));
                break;
            case "mouse": EngineHost.SetMousePosition(new Vector3(F(w[1]), F(w[2]), 0)); break;
            case "down": EngineHost.SetMouseButton(int.Parse(w[1]), true); break;
            case "up": EngineHost.SetMouseButton(int.Parse(w[1]), false); break;
            case "key": EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true)); break;
            case "scroll": EngineHost.Scroll(F(w[1])); break;
            case "frames": Frames(int.Parse(w[1])); return true;
            case "wait": Wait(); return true;
            case "tree": output.Write(Tree(rest)); return true;
            case "file": SetOpenFileAnswer(Path.GetFullPath(rest)); return true;
            case "quit": return false;
            default: output.WriteLine("unknown command: " + w[0]); return true;
        }
        Frames(1);
        return true;
    }

    static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    static GameObject Find(string path)
    {
        GameObject go = GameObject.Find(path);
        if (go == null) throw new ArgumentException("no active object " + path);
        return go;
    }

    /// <summary>Frames until no download has been in flight for thirty frames running (at most 60 s): the
    /// catalogue that a download brings is built a group a frame.</summary>
    public static void Wait()
    {
        var until = DateTime.UtcNow.AddSeconds(60);
        for (int idle = 0; idle < 30 && DateTime.UtcNow < until && !EngineHost.QuitRequested; )
        {
            Frames(1);
            System.Threading.Thread.Sleep(2);
            idle = EngineHost.PendingDownloads > 0 ? 0 : idle + 1;
        }
    }

    public static void Click(GameObject go)
    {
        var data = new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left };
        ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerDownHandler);
        ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerUpHandler);
        ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerClickHandler);
    }

    static GameObject hovered;
    /// <summary>The pointer moves onto GO: exit for the objects left (up to the common parent), enter for the new ones.</summary>
    public static void Hover(GameObject go)
    {
        var data = new PointerEventData(EventSystem.current);
        bool Under(Transform t, GameObject top) { while (top && t != null && t != top.transform) t = t.parent; return top && t != null; }
        for (var t = hovered ? hovered.transform : null; t != null && !Under(go.transform, t.gameObject); t = t.parent)
            ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerExitHandler);
        for (var t = go.transform; t != null && !Under(hovered ? hovered.transform : null, t.gameObject); t = t.parent)
            ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerEnterHandler);
        hovered = go;
    }

    public static void Set(GameObject go, string value)
    {
        var control = go.GetComponents<Selectable>();
        if (control.Length > 0 && !control[0].IsInteractable()) throw new ArgumentException(go.name + " is not interactable");
        var input = go.GetComponents<InputField>();
        if (input.Length > 0) { input[0].text = value; input[0].onEndEdit.Invoke(value); return; }
        var slider = go.GetComponents<Slider>();
        if (slider.Length > 0) { slider[0].value = F(value); return; }
        var drop = go.GetComponents<Dropdown>();
        if (drop.Length > 0) { drop[0].value = int.Parse(value); return; }
        var toggle = go.GetComponents<Toggle>();
        if (toggle.Length > 0) { toggle[0].isOn = bool.Parse(value); return; }
        throw new ArgumentException(go.name + " takes no value");
    }

    /// <summary>The hierarchy under PATH (all roots when empty): name, active state, Text contents.</summary>
    public static string Tree(string path)
    {
        var sb = new StringBuilder();
        if (path.Length > 0) Tree(Find(path).transform, 0, sb);
        else foreach (var root in EngineHost.RootObjects()) Tree(root.transform, 0, sb);
        return sb.ToString();
    }

    static void Tree(Transform t, int depth, StringBuilder sb)
    {
        sb.Append(' ', depth * 2).Append(t.name);
        if (!t.gameObject.activeSelf) sb.Append(" (inactive)");
        // GetComponents: GetComponent would add a missing part to a placeholder.
        foreach (var text in t.GetComponents<Text>())
            if (!string.IsNullOrEmpty(text.text)) sb.Append(" \"").Append(text.text).Append('"');
        foreach (var input in t.GetComponents<InputField>()) sb.Append(" [").Append(input.text).Append(']');
        sb.Append('\n');
        for (int i = 0; i < t.childCount; i++) Tree(t.GetChild(i), depth + 1, sb);
    }
}
