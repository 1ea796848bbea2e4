/*
 * Holds a filter column's title text and option container. In Awake, any reference not set in the
 * Inspector is filled from the children "Obj" and "tagText" and from the object's own
 * RectTransform.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 样板间筛选列(sortItem)：标题与选项容器
/// </summary>
public class SortItem : MonoBehaviour
{
    public GameObject Obj;
    public Text tagText;
    public RectTransform objRectTrans;

    void Awake()
    {
        if (Obj == null) Obj = transform.Find("Obj")?.gameObject;
        if (tagText == null) tagText = transform.Find("tagText")?.GetComponent<Text>();
        if (objRectTrans == null) objRectTrans = GetComponent<RectTransform>();
    }
}
