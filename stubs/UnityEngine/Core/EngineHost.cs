// Stand-in engine loop (not a Unity type): the Player and the tests drive frames, scenes and input through EngineHost.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        /// <summary>Downloads in flight (WWW, UnityWebRequest, AssetBundle loads); changed with Interlocked.</summary>
        public static int PendingDownloads;
        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested;
        /// <summary>Time.deltaTime of each frame (unscaled).</summary>
        public static float FrameTime = 1f / 30f;
        /// <summary>Exceptions thrown by scripts (also printed), cleared by Reset.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();
        public static event Action BeforeUpdate;

        internal const int PhaseFixed = 1, PhaseMain = 2, PhaseEnd = 3;
        internal static int s_Phase;
        internal static readonly List<GameObject> s_Roots = new List<GameObject>();
        internal static string s_ActiveScene = "";
        static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
        static readonly List<Object> s_DestroyQueue = new List<Object>();
        static readonly List<KeyValuePair<Object, float>> s_Timed = new List<KeyValuePair<Object, float>>();
        static string s_PendingScene;
        static LoadSceneMode s_PendingMode;
        static bool s_InFrame;
        static GameObject s_MouseOver, s_MouseDown;

        public static void RegisterScene(string name, Action build) => s_Scenes[name] = build;
        /// <summary>The scene roots (kept ones too) in hierarchy order.</summary>
        public static GameObject[] RootObjects() => s_Roots.ToArray();

        public static void SetMousePosition(Vector3 p) => Input.s_MousePosition = p;
        public static void SetMouseButton(int button, bool down) => Input.SetButton(button, down);
        public static void PressKey(KeyCode k) => Input.Press(k);
        /// <summary>Turns the mouse wheel by n notches (positive: away from the user) for the next frame.</summary>
        public static void Scroll(float n) => Input.s_Scroll += n;

        /// <summary>One frame: time, Start (also of what the Starts make), FixedUpdate, mouse messages, Update, coroutines, LateUpdate, render callbacks, end of frame, destroys, scene load.</summary>
        public static void Frame()
        {
            FlushDestroys();   // what a command between frames destroyed is gone by the next frame, as a click's in Unity
            s_InFrame = true;
            try
            {
                Time.Advance(FrameTime);
                Input.BeginFrame();
                BeforeUpdate?.Invoke();
                var live = LiveBehaviours();
                for (var fresh = live; fresh.Count > 0; fresh = LiveBehaviours().FindAll(mb => !mb.m_LcStarted))
                    foreach (var mb in fresh) if (mb.m_LcLive && !mb.m_LcStarted) { mb.m_LcStarted = true; Call(mb, "Start"); }
                // FixedUpdate runs exactly once per frame here, whatever FrameTime is; Unity runs
                // it zero or more times a frame, once for each fixed time step that fits in the
                // elapsed time.
                foreach (var mb in live) if (mb.m_LcLive && mb.m_LcStarted) Call(mb, "FixedUpdate");
                s_Phase = PhaseFixed; Coroutine.RunPhase(PhaseFixed);
                s_Phase = PhaseMain;
                SendMouseEvents();
                foreach (var mb in live) if (mb.m_LcLive && mb.m_LcStarted) Call(mb, "Update");
                Coroutine.RunPhase(PhaseMain);
                foreach (var mb in live) if (mb.m_LcLive && mb.m_LcStarted) Call(mb, "LateUpdate");
                Render(LiveBehaviours());
                s_Phase = PhaseEnd; Coroutine.RunPhase(PhaseEnd);
                s_Phase = 0;
                for (int i = s_Timed.Count - 1; i >= 0; i--)
                    if (s_Timed[i].Value <= Time.time) { ScheduleDestroy(s_Timed[i].Key, 0); s_Timed.RemoveAt(i); }
                FlushDestroys();
                if (s_PendingScene != null) { var n = s_PendingScene; s_PendingScene = null; DoLoadScene(n, s_PendingMode); }
            }
            finally { s_Phase = 0; s_InFrame = false; Input.EndFrame(); }
        }

        /// <summary>Destroys every object (kept ones too) and forgets scenes, time, input and caches.</summary>
        public static void Reset()
        {
            foreach (var go in s_Roots.ToArray()) DestroyNow(go);
            s_Roots.Clear(); s_Scenes.Clear(); s_DestroyQueue.Clear(); s_Timed.Clear(); Coroutine.s_All.Clear();
            Collider.s_All.Clear(); Camera.s_All.Clear();
            s_PendingScene = null; s_ActiveScene = ""; s_MouseOver = s_MouseDown = null;
            QuitRequested = false; Exceptions.Clear(); FrameTime = 1f / 30f;
            Time.ResetAll(); Input.ResetAll(); Screen.ResetAll(); Resources.ResetAll(); PlayerPrefs.ResetAll();
        }

        // ---- scene objects ----
        internal static IEnumerable<GameObject> ActiveObjects()
        {
            var stack = new Stack<Transform>();
            for (int i = s_Roots.Count - 1; i >= 0; i--) stack.Push(s_Roots[i].m_Transform);
            while (stack.Count > 0)
            {
                var t = stack.Pop();
                if (!t.m_GameObject.m_ActiveInHierarchy || t.m_GameObject.m_Destroyed) continue;
                yield return t.m_GameObject;
                for (int i = t.m_Children.Count - 1; i >= 0; i--) stack.Push(t.m_Children[i]);
            }
        }
        static List<MonoBehaviour> LiveBehaviours()
        {
            var l = new List<MonoBehaviour>();
            foreach (var go in ActiveObjects())
                foreach (var c in go.m_Components) if (c is MonoBehaviour mb && mb.m_LcLive) l.Add(mb);
            return l;
        }

        // Each enabled camera in depth order renders (drawing nothing): OnPreRender and OnPostRender to the
        // behaviours on its object, OnRenderObject to every active behaviour in between.
        static void Render(List<MonoBehaviour> live)
        {
            foreach (var cam in Camera.allCameras)
            {
                Broadcast(cam.m_GameObject, "OnPreRender");
                foreach (var mb in live) if (mb.m_LcLive && !mb.m_Destroyed) Call(mb, "OnRenderObject");
                Broadcast(cam.m_GameObject, "OnPostRender");
            }
        }

        // ---- lifecycle ----
        internal static void Activate(MonoBehaviour mb)
        {
            if (mb.m_Destroyed || !mb.m_GameObject.m_ActiveInHierarchy) return;
            if (!mb.m_LcAwoken) { mb.m_LcAwoken = true; Call(mb, "Awake"); }
            if (mb.m_Enabled && !mb.m_LcLive && !mb.m_Destroyed && mb.m_GameObject.m_ActiveInHierarchy) { mb.m_LcLive = true; Call(mb, "OnEnable"); }
        }
        internal static void Deactivate(MonoBehaviour mb, bool stopCoroutines = true)
        {
            if (mb.m_LcLive) { mb.m_LcLive = false; Call(mb, "OnDisable"); }
            if (stopCoroutines) foreach (var c in Coroutine.s_All) if (c.m_Owner == (object)mb) c.m_Done = true;
        }

        // ---- messages ----
        static readonly Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();
        internal static MethodInfo FindMessage(Type type, string name, bool withArg)
        {
            string key = type.AssemblyQualifiedName + ":" + name + withArg;
            lock (s_Methods)
            {
                if (s_Methods.TryGetValue(key, out var m)) return m;
                for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (mi.Name == name && !mi.ContainsGenericParameters && mi.GetParameters().Length == (withArg ? 1 : 0)) { m = mi; break; }
                return s_Methods[key] = m;
            }
        }
        internal static void Call(MonoBehaviour mb, string name) => Send(mb, name, null, false);
        // Calls the message method (private ones too); a method returning IEnumerator runs as a coroutine.
        internal static bool Send(MonoBehaviour mb, string name, object arg, bool argOptional)
        {
            var m = argOptional ? FindMessage(mb.GetType(), name, true) : null;
            bool withArg = m != null;
            if (m == null) m = FindMessage(mb.GetType(), name, false);
            if (m == null) return false;
            try
            {
                var r = m.Invoke(mb, withArg ? new[] { arg } : null);
                if (r is IEnumerator e && mb.m_GameObject.m_ActiveInHierarchy) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (ArgumentException e) { Debug.LogException(e); }
            return true;
        }

        // OnMouseEnter/Over/Exit/Down/Drag/Up/UpAsButton from a ray at the mouse through each camera drawing to the
        // screen whose rect holds it, by depth: a later camera's hit wins; one that clears the screen and hits nothing clears it.
        static void SendMouseEvents()
        {
            GameObject hit = null;
            Vector3 mp = Input.mousePosition;
            foreach (Camera cam in Camera.allCameras)
            {
                Rect r = cam.pixelRect;
                if (cam.targetTexture != null || mp.x < r.x || mp.x > r.x + r.width || mp.y < r.y || mp.y > r.y + r.height) continue;
                if (Physics.Raycast(cam.ScreenPointToRay(mp), out RaycastHit h, cam.farClipPlane - cam.nearClipPlane, cam.cullingMask & ~(1 << 2)))
                    hit = h.collider.gameObject;
                else if (cam.clearFlags == CameraClearFlags.Skybox || cam.clearFlags == CameraClearFlags.SolidColor) hit = null;
            }
            if (Input.GetMouseButtonDown(0)) { if (hit != null) { s_MouseDown = hit; Broadcast(hit, "OnMouseDown"); } }
            else if (!Input.GetMouseButton(0))
            {
                if (s_MouseDown != null)
                {
                    var d = s_MouseDown;
                    s_MouseDown = null;
                    if (hit == d) Broadcast(d, "OnMouseUpAsButton");
                    Broadcast(d, "OnMouseUp");
                }
            }
            else if (s_MouseDown != null) Broadcast(s_MouseDown, "OnMouseDrag");
            if (hit == s_MouseOver) { if (hit != null) Broadcast(hit, "OnMouseOver"); }
            else
            {
                if (s_MouseOver != null) Broadcast(s_MouseOver, "OnMouseExit");
                if (hit != null) { Broadcast(hit, "OnMouseEnter"); Broadcast(hit, "OnMouseOver"); }
            }
            s_MouseOver = hit;
        }
        static void Broadcast(GameObject go, string msg)
        {
            if (go == null || !go.m_ActiveInHierarchy) return;
            foreach (var c in go.m_Components.ToArray()) if (c is MonoBehaviour mb && !mb.m_Destroyed) Call(mb, msg);
        }

        // ---- destruction ----
        internal static void ScheduleDestroy(Object o, float t)
        {
            if (Object.IsNull(o)) return;
            if (t > 0) s_Timed.Add(new KeyValuePair<Object, float>(o, Time.time + t));
            else if (!s_DestroyQueue.Contains(o)) s_DestroyQueue.Add(o);
        }
        static void FlushDestroys()
        {
            while (s_DestroyQueue.Count > 0)
            {
                var o = s_DestroyQueue[0];
                s_DestroyQueue.RemoveAt(0);
                DestroyNow(o);
            }
        }
        internal static void DestroyNow(Object o)
        {
            if (Object.IsNull(o)) return;
            if (o is GameObject go) DestroyGameObject(go);
            else if (o is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (o is Component c)
            {
                if (c is MonoBehaviour mb) { Deactivate(mb); if (mb.m_LcAwoken) Call(mb, "OnDestroy"); }
                c.m_GameObject?.m_Components.Remove(c);
                c.m_Destroyed = true;
                c.OnDetach();
            }
            else o.m_Destroyed = true;
        }
        static void DestroyGameObject(GameObject go)
        {
            if (go.m_Destroying) return;
            var all = new List<GameObject>();
            Gather(go.m_Transform, all);
            foreach (var g in all) g.m_Destroying = true;
            foreach (var g in all)
                foreach (var c in g.m_Components.ToArray()) if (c is MonoBehaviour mb) Deactivate(mb);
            foreach (var g in all)
                foreach (var c in g.m_Components.ToArray()) if (c is MonoBehaviour mb && mb.m_LcAwoken && !mb.m_Destroyed) Call(mb, "OnDestroy");
            if (go.m_Transform.m_Parent != null) go.m_Transform.m_Parent.m_Children.Remove(go.m_Transform);
            else s_Roots.Remove(go);
            foreach (var g in all)
            {
                g.m_Destroyed = true;
                g.m_ActiveInHierarchy = false;
                foreach (var c in g.m_Components) { c.m_Destroyed = true; c.OnDetach(); }
            }
        }
        static void Gather(Transform t, List<GameObject> into)
        {
            into.Add(t.m_GameObject);
            foreach (var c in t.m_Children) Gather(c, into);
        }

        // ---- scenes ----
        internal static void LoadScene(string name, LoadSceneMode mode)
        {
            if (!s_Scenes.ContainsKey(name)) { Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings."); return; }
            // When called outside a frame, the scene is built during the call itself; Unity's
            // SceneManager.LoadScene never loads within the call but in a later frame.
            if (s_InFrame) { s_PendingScene = name; s_PendingMode = mode; }
            else DoLoadScene(name, mode);
        }
        static void DoLoadScene(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (var go in s_Roots.ToArray()) if (!go.m_Kept) DestroyNow(go);
                s_ActiveScene = name;
                Time.s_LevelLoadTime = Time.time;
            }
            s_Scenes[name]();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Only Single exists here; Unity's LoadSceneMode also has Additive.
    /// </summary>
    public enum LoadSceneMode { Single = 0 }

    /// <summary>
    /// Holds only a name; Unity's Scene also gives buildIndex, path, isLoaded and the scene's root
    /// objects.
    /// </summary>
    public struct Scene
    {
        internal string m_Name;
        public string name => m_Name;
    }

    public static class SceneManager
    {
        /// <summary>
        /// Takes only a scene name; Unity also has overloads that take a build index or a
        /// LoadSceneMode.
        /// </summary>
        public static void LoadScene(string sceneName) => EngineHost.LoadScene(sceneName, LoadSceneMode.Single);
        public static Scene GetActiveScene() => new Scene { m_Name = EngineHost.s_ActiveScene };
    }
}
