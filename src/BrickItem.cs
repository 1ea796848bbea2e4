/*
 * Keeps a brick option's Toggle and the Image of its child "Background", filling each at Awake
 * only when unassigned.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 砖块选项(brickItem)：图标与开关
/// </summary>
public class BrickItem : MonoBehaviour
{
    [HideInInspector] public Image img;
    [HideInInspector] public Toggle togg;

    void Awake()
    {
        if (togg == null) togg = GetComponent<Toggle>();
        if (img == null) img = transform.Find("Background")?.GetComponent<Image>();
    }
}
