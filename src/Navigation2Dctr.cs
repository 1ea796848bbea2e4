/*
 * Moves the main camera to a point picked on the minimap: when navigation is open and the click is
 * inside its view, this camera's ray sets the main camera's x and z, keeping its height.
 */
using UnityEngine;

/// <summary>
/// 小地图相机：在小地图上点击，主相机移到点击的平面位置(高度不变)
/// </summary>
public class Navigation2Dctr : MonoBehaviour
{
    private Camera cam;

    void Awake()
    {
        cam = GetComponent<Camera>();
    }

    void Update()
    {
        if (cam == null || !cam.enabled || Navigation2DView.GetNav() != Navigation2DView.NavigationType.OPEN)
            return;
        if (!Input.GetMouseButtonDown(0) || !Navigation2DView.InView() || Camera.main == null)
            return;
        RaycastHit hit;
        Ray ray = cam.ScreenPointToRay(Input.mousePosition);
        // Only floor and DiMian layers count; a click that misses both does nothing.
        if (Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << LyMgr.L_FloorLayer | 1 << LyMgr.L_DiMianLayer))
        {
            Transform main = Camera.main.transform;
            main.position = new Vector3(hit.point.x, main.position.y, hit.point.z);
        }
    }
}
