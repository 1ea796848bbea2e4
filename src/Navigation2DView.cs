/*
 * Builds a small orthographic top-down camera that draws the floor plan into a corner viewport
 * lined up with a UI RawImage. mGetTex starts the CreatTopCAD coroutine through SystemEvt. That
 * coroutine creates the camera once, keeps it in the static topCamera for reuse, sizes it from
 * DrawHouseUnit and fits its viewport rect around the image. InView reports whether the mouse is
 * over that viewport. SetTop sets the flag to CLOSE and turns the same camera into a full-screen
 * camera behind the others. The navigation flag is static state, read and written through GetNav
 * and SetNav.
 */
using script.common;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public class Navigation2DView
{
    public enum NavigationType
    {
        OPEN,
        CLOSE
    }

    /// <summary>
    /// Shared by every caller. It stays null until CreatTopCAD first runs, so InView returns false
    /// and SetTop does nothing before then.
    /// </summary>
    public static Camera topCamera;

    private static NavigationType navigation;

    public static NavigationType GetNav()
    {
        return Navigation2DView.navigation;
    }

    public static void SetNav(NavigationType value)
    {
        Navigation2DView.navigation = value;
    }

    public static bool InView()
    {
        return Navigation2DView.InTopCameraView();
    }

    public static void mGetTex(UnityEngine.UI.RawImage m_Raw)
    {
        script.common.SystemEvt.StartCoroutineAction(Navigation2DView.CreatTopCAD(m_Raw));
    }

    public static System.Collections.IEnumerator CreatTopCAD(UnityEngine.UI.RawImage img)
    {
        // Waits half a second before reading the house centre and the image's screen position.
        yield return new UnityEngine.WaitForSeconds(0.5f);
        Navigation2DView.navigation = Navigation2DView.NavigationType.OPEN;
        // Unity's bool test on Object is false for a null or destroyed camera, so a destroyed
        // camera is rebuilt here instead of reused.
        if (!Navigation2DView.topCamera)
        {
            Navigation2DView.topCamera = new GameObject("TopCamera").AddComponent<Camera>();
            // Pitch 90 points the camera straight down. The Depth clear flag keeps what
            // lower-depth cameras already drew and only clears depth.
            Navigation2DView.topCamera.transform.eulerAngles = new UnityEngine.Vector3(90f, 0f, 0f);
            Navigation2DView.topCamera.clearFlags = UnityEngine.CameraClearFlags.Depth;
            Navigation2DView.topCamera.cullingMask = LyMgr.Mask_Guid;
            Navigation2DView.topCamera.orthographic = true;
            Navigation2DView.topCamera.gameObject.AddComponent<Navigation2Dctr>();
        }
        Navigation2DView.topCamera.enabled = true;
        Navigation2DView.topCamera.transform.position = DrawHouseUnit.unique.Center(10f);
        // Adds a 0.2 margin to the size DrawHouseUnit reports, so the plan does not touch the
        // viewport edges.
        Navigation2DView.topCamera.orthographicSize = DrawHouseUnit.unique.OrthographicSize() + 0.2f;
        Navigation2DView.topCamera.depth = 0f;
        Camera uiCamera = CommonUtils.GetUICamera();
        // Maps the image's world position through the UI camera to a screen point, then to
        // viewport fractions of 0..1.
        Vector3 screen = RectTransformUtility.WorldToScreenPoint(uiCamera, img.transform.position);
        Vector2 view = uiCamera.ScreenToViewportPoint(screen);
        // The box is 0.11 wide and 0.16 tall around the image point. For example, a point at (0.9,
        // 0.2) gives x from 0.85 to 0.96 and y from 0.12 to 0.28.
        Navigation2DView.topCamera.rect = new UnityEngine.Rect(view.x - 0.05f, view.y - 0.08f, 0.11f, 0.16f);
        yield return true;
        yield break;
    }

    private static bool InTopCameraView()
    {
        bool inView = false;
        if (Navigation2DView.topCamera)
        {
            UnityEngine.Vector3 mousePosition = UnityEngine.Input.mousePosition;
            // ScreenToViewportPoint on a camera with a partial rect maps that rect to 0..1, so
            // values inside 0..1 mean the mouse is over the small view.
            UnityEngine.Vector2 viewportPoint = Navigation2DView.topCamera.ScreenToViewportPoint(mousePosition);
            if (viewportPoint.x < 0f || viewportPoint.x > 1f || viewportPoint.y < 0f || viewportPoint.y > 1f)
            {
                inView = false;
            }
            else
            {
                if (viewportPoint.x >= 0f && viewportPoint.x <= 1f && viewportPoint.y >= 0f && viewportPoint.y <= 1f)
                {
                    inView = true;
                }
            }
        }
        return inView;
    }

    public static void SetTop()
    {
        if (Navigation2DView.topCamera)
        {
            Navigation2DView.navigation = Navigation2DView.NavigationType.CLOSE;
            // Only acts if the camera exists; otherwise the flag is left as it was. Depth -2 makes
            // the now full-screen view render beneath cameras with higher depth.
            Navigation2DView.topCamera.rect = new UnityEngine.Rect(0f, 0f, 1f, 1f);
            Navigation2DView.topCamera.depth = -2f;
        }
    }

    private static UnityEngine.Vector2 Max(System.Collections.Generic.List<UnityEngine.Vector3> pAll)
    {
        float maxX = pAll[0].x;
        float maxZ = pAll[0].z;
        for (int i = 0; i < pAll.Count; i++)
        {
            if (maxX < pAll[i].x)
            {
                maxX = pAll[i].x;
            }
            if (maxZ < pAll[i].z)
            {
                maxZ = pAll[i].z;
            }
        }
        return new UnityEngine.Vector2(maxX, maxZ);
    }

    private static UnityEngine.Vector2 Min(System.Collections.Generic.List<UnityEngine.Vector3> pAll)
    {
        float minX = pAll[0].x;
        float minZ = pAll[0].z;
        for (int i = 0; i < pAll.Count; i++)
        {
            if (minX > pAll[i].x)
            {
                minX = pAll[i].x;
            }
            if (minZ > pAll[i].z)
            {
                minZ = pAll[i].z;
            }
        }
        return new UnityEngine.Vector2(minX, minZ);
    }
}
