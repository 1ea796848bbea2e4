/*
 * Draws a piece of UI above the rest of its canvas: AddComp gives the object its own nested canvas
 * with a sorting order above its parent canvas, and a raycaster so that it stays clickable.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDepth : MonoBehaviour
{
    public int order = 1;

    public static UIDepth AddComp(GameObject go)
    {
        UIDepth depth = go.GetComponent<UIDepth>();
        if (depth == null)
            depth = go.AddComponent<UIDepth>();
        depth.Apply();
        return depth;
    }

    void Apply()
    {
        Canvas canvas = GetComponent<Canvas>();
        if (canvas == null)
            canvas = gameObject.AddComponent<Canvas>();
        Canvas parent = transform.parent != null ? transform.parent.GetComponentInParent<Canvas>() : null;
        canvas.overrideSorting = true;
        canvas.sortingOrder = (parent != null ? parent.sortingOrder : 0) + order;
        if (GetComponent<GraphicRaycaster>() == null)
            gameObject.AddComponent<GraphicRaycaster>();
    }
}
