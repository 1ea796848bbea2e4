/*
 * Holds references for a style label: button, name text, arrow image, a parent transform and a
 * flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIStyleLabel : MonoBehaviour
{
    public Button btn;

    public Text nameText;
    public Image arrowImg;

    public Transform parentTrans;

    public bool styleLableFlag = true;
}
