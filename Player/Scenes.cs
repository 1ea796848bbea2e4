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

    // Scene "Login": the kept UI root (cameras, canvases, event system) and the start scripts.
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
        MakeCanvas("Canvas", root.transform, cam, 0);
        var top = MakeCanvas("TopCanvas", root.transform, cam, 10).transform;
        var tips = Ui("tipsPanel", top);
        Ui("Instruction", tips.transform).AddComponent<Text>();
        tips.SetActive(false);
        var editor = Ui("EditorBtn", top);
        editor.AddComponent<Image>();
        editor.AddComponent<Button>();
        editor.SetActive(false);
        var es = new GameObject("EventSystem");
        es.transform.SetParent(root.transform, false);
        es.AddComponent<EventSystem>();
        es.AddComponent<StandaloneInputModule>();
        root.AddComponent<SystemEvt>();
        root.AddComponent<GameInit>();
        root.AddComponent<AppUpdate>();
    }

    // Scene "Main": the main camera, the scene scripts and the light.
    static void BuildMain()
    {
        var camGo = new GameObject("Main Camera");
        camGo.tag = "MainCamera";
        var cam = camGo.AddComponent<Camera>();
        cam.fieldOfView = 60;
        camGo.AddComponent<UnityEngine.PostProcessing.PostProcessingBehaviour>();
        camGo.transform.position = new Vector3(0, 10, -10);
        camGo.transform.eulerAngles = new Vector3(45, 0, 0);
        new GameObject("Main").AddComponent<Main>();
        new GameObject("SystemInit").AddComponent<SystemInit>();
        var light = new GameObject("Directional Light").AddComponent<Light>();
        light.type = LightType.Directional;
        light.transform.eulerAngles = new Vector3(50, -30, 0);
    }
}
