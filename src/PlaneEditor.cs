/*
 * Drives a selectable plane mesh. Selecting it saves its renderer materials, swaps in a shared
 * highlight material and opens a screen-space input panel. A matching IsConvexValue message turns
 * the entered value into an extrusion built by the EditRegion stored under key, replacing any
 * earlier extrusion. Unselecting restores the materials and closes the panel, and destruction also
 * removes this object from its region's planeObjs.
 */
using AnalyticGeometry2D;
using RegionAlgorism;
using System.Collections.Generic;
using UnityEngine;

public class PlaneEditor : MonoBehaviour
{
    /// <summary>
    /// Shared by every PlaneEditor; the first Start instantiates a copy so recoloring does not
    /// change the loaded asset.
    /// </summary>
    public static Material selectedMat;
    public string key;
    GameObject uiObj;
    GameObject createdObj;
    public List<Vector2> outLine;
    public List<List<Point>> holes;
    Material[] curMats;

    void Start()
    {
        if (selectedMat == null)
            selectedMat = Instantiate(Resources.Load<Material>("Materials/Gizm"));
        selectedMat.color = new Color32(185, 201, 229, 255);
    }

    public void CreateUI()
    {
        if (uiObj != null)
            Destroy(uiObj);

        var width = GetComponent<MeshFilter>().mesh.bounds.extents;

        // Screen position of the bounds corner at +x, +y, -z from the transform, shifted so the
        // screen centre is the origin: on a 1920x1080 screen, (1200, 700) becomes (240, 160).
        var vec = Camera.main.WorldToScreenPoint(new Vector3(transform.position.x + width.x, transform.position.y + width.y, transform.position.z - width.z));
        vec -= new Vector3(Screen.width / 2, Screen.height / 2, 0);
        string tag = EditRegion.allEdRegions[key].oTag;
        // Tag FLOOR maps to IsGround, WALL to IsWall, and any other tag to IsCeiling.
        uiObj = CommonUtils.IsConvex(vec, tag == "FLOOR" ? ConvexType.IsGround : tag == "WALL" ? ConvexType.IsWall : ConvexType.IsCeiling, gameObject, EnumList.IsDrawingPoint.BottomRight);

        // Each call adds a handler and DelUI removes one, so every CreateUI needs a matching DelUI
        // to stop receiving messages.
        GameMessage<MessageDef.IsConvexValue>.msgHandler += this.CreatExtrude;
    }

    public void DelUI()
    {
        GameMessage<MessageDef.IsConvexValue>.msgHandler -= CreatExtrude;
        if (uiObj != null)
            Destroy(uiObj);
        uiObj = null;
    }

    /// <summary>
    /// Messages for other objects are ignored. An empty value counts as 0, and a magnitude under
    /// 0.01 removes the current extrusion; otherwise the value is divided by 1000 and negated for
    /// ceilings, so "2500" gives 2.5, or -2.5 on a ceiling. float.Parse throws on non-numeric text.
    /// </summary>
    void CreatExtrude(MessageDef.IsConvexValue arg)
    {
        if (arg.arg_obj != null && arg.arg_obj == this.gameObject)
        {
            float ceilHeight = 0;
            Debug.Log(arg.arg_value);
            if (!string.IsNullOrEmpty(arg.arg_value))
                ceilHeight = float.Parse(arg.arg_value);
            if (Mathf.Abs(ceilHeight) < 0.01f)
            {
                if (createdObj != null) Destroy(createdObj);
                createdObj = null;
            }
            else if (outLine != null)
            {
                var edRegion = EditRegion.allEdRegions[key];

                // curMats is filled in Selected, so this path needs Selected to have run first.
                var attachObj = edRegion.CreatExtrude(outLine, holes, arg.arg_type == ConvexType.IsCeiling ? -(ceilHeight / 1000) : ceilHeight / 1000, curMats[0], this.name);

                if (createdObj != null) Destroy(createdObj);
                createdObj = attachObj;
            }
        }
    }

    public void Selected()
    {
        EditRegion.selectedObj = gameObject;
        // Saves the original materials before the highlight replaces them; UnSelected restores
        // them and extrusions use the first one.
        curMats = GetComponent<MeshRenderer>().materials;
        GetComponent<MeshRenderer>().material = selectedMat;
        CreateUI();
    }

    public void UnSelected()
    {
        MeshRenderer mr = GetComponent<MeshRenderer>();
        if (curMats != null)
            mr.materials = curMats;
        DelUI();
    }

    private void OnDestroy()
    {

        // Unregisters only while the region still exists, then drops the message handler and the
        // panel.
        if (EditRegion.allEdRegions.ContainsKey(key))
        {
            if (EditRegion.allEdRegions[key].planeObjs.Contains(gameObject))
                EditRegion.allEdRegions[key].planeObjs.Remove(gameObject);
        }
        DelUI();
    }
}
