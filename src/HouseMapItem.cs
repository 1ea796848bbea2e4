/*
 * Fills in the list item's label, button and thumbnail references at Awake when they were left
 * unset.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 户型图列表项(houseMapItem)：名称、按钮、缩略图
/// </summary>
public class HouseMapItem : MonoBehaviour
{
    public Text lab;
    public Button btn;
    public RawImage img;

    void Awake()
    {
        if (lab == null) lab = transform.Find("lab")?.GetComponent<Text>();
        // The button is taken from this object itself, not from a child.
        if (btn == null) btn = GetComponent<Button>();
        if (img == null) img = transform.Find("img")?.GetComponent<RawImage>();
    }
}
