// The host's part of the two scenes that the absent Unity scene files held: the objects the scripts
// find by name, with the scripts the scenes started. Registered with the engine stand-in by name.
using script.common;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Scenes
{
    public static void Register()
    {
        EngineHost.RegisterScene("Login", BuildLogin);
        EngineHost.RegisterScene("Main", BuildMain);
    }

    static GameObject Ui(string name, Transform parent)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        return go;
    }

    static Canvas MakeCanvas(string name, Transform parent, Camera cam, int order)
    {
        var go = Ui(name, parent);
        ((RectTransform)go.transform).sizeDelta = new Vector2(1920, 1080);
        var canvas = go.AddComponent<Canvas>();
        canvas.renderMode = RenderMode.ScreenSpaceCamera;
        canvas.worldCamera = cam;
        canvas.sortingOrder = order;
        go.AddComponent<CanvasScaler>();
        go.AddComponent<GraphicRaycaster>();
        return canvas;
    }

    // Scene "Login": the kept UI root (cameras, canvases with the label layer m_import, event system), the
    // start scripts, and the update check, which the Main scene doesn't keep.
    static void BuildLogin()
    {
        var root = new GameObject("UIRoot");
        Object.DontDestroyOnLoad(root);
        var camGo = new GameObject("UI Camera");
        camGo.transform.SetParent(root.transform, false);
        var cam = camGo.AddComponent<Camera>();
        cam.orthographic = true;
        cam.clearFlags = CameraClearFlags.Depth;
        cam.depth = 10;
        cam.cullingMask = 1 << LayerMask.NameToLayer("UI");
        var import = (RectTransform)Ui("m_import", MakeCanvas("Canvas", root.transform, cam, 0).transform).transform;
        import.anchorMin = Vector2.zero;
        import.anchorMax = Vector2.one;
        import.sizeDelta = Vector2.zero;
        var top = MakeCanvas("TopCanvas", root.transform, cam, 10).transform;
        var tips = Ui("tipsPanel", top);
        Ui("Instruction", tips.transform).AddComponent<Text>().raycastTarget = false;   // a tip lets clicks through
        tips.SetActive(false);
        var editor = Ui("EditorBtn", top);
        editor.AddComponent<Image>();
        editor.AddComponent<Button>();
        var corner = (RectTransform)editor.transform;   // the bottom right corner
        corner.anchorMin = corner.anchorMax = corner.pivot = new Vector2(1, 0);
        corner.anchoredPosition = new Vector2(-20, 20);
        editor.SetActive(false);
        var es = new GameObject("EventSystem");
        es.transform.SetParent(root.transform, false);
        es.AddComponent<EventSystem>();
        es.AddComponent<StandaloneInputModule>();
        root.AddComponent<SystemEvt>();
        root.AddComponent<GameInit>();
        new GameObject("AppUpdate").AddComponent<AppUpdate>();
    }

    static GameObject Button(string name, Transform parent, string text)
    {
        var go = Ui(name, parent);
        go.AddComponent<Image>();
        go.AddComponent<Button>();
        if (text != null) Ui("Text", go.transform).AddComponent<Text>().text = text;
        return go;
    }

    // The view bar, a row at the top of the screen: the buttons "2D" (its plan/top choice shown while the pointer
    // is over it, at screen 810,950), "3D" and "MY" (walkthrough).
    static void ViewBar(Transform canvas)
    {
        var bar = Ui("ViewMode", canvas);
        foreach (var (name, text) in new[] { ("2D", "平面"), ("3D", "3D"), ("MY", "漫游") })
        {
            var btn = Button(name, bar.transform, text);
            ((RectTransform)btn.transform).anchoredPosition = new Vector2(110 * bar.transform.childCount - 220, 450);
            Ui("isOn", btn.transform);
            if (name != "2D") continue;
            btn.AddComponent<BtnChangePanel>();
            var pnl = Ui("Pnl", btn.transform);
            Button("pingmian", pnl.transform, "平面");
            Button("dingmian", pnl.transform, "顶面");
            pnl.SetActive(false);
        }
        bar.AddComponent<ViewMode>();
    }

    // Scene "Main": the main camera with its view scripts, the scene scripts, the view bar and the light.
    static void BuildMain()
    {
        var camGo = new GameObject("Main Camera");
        camGo.tag = "MainCamera";
        var cam = camGo.AddComponent<Camera>();
        cam.fieldOfView = 60;
        camGo.AddComponent<UnityEngine.PostProcessing.PostProcessingBehaviour>();
        camGo.AddComponent<Camera3D>().enabled = false;
        camGo.AddComponent<CameraMY>().enabled = false;
        camGo.transform.position = new Vector3(0, 10, -10);
        camGo.transform.eulerAngles = new Vector3(45, 0, 0);
        new GameObject("Main").AddComponent<Main>();
        new GameObject("SystemInit").AddComponent<SystemInit>();
        ViewBar(GameObject.Find("UIRoot/Canvas").transform);
        var light = new GameObject("Directional Light") { tag = "LightDirectional" }.AddComponent<Light>();
        light.type = LightType.Directional;
        light.transform.eulerAngles = new Vector3(50, -30, 0);
    }
}
