/*
 * Holds references for a handle style group: add and option buttons, a parent transform and a
 * flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIStyleBashou : MonoBehaviour
{
    public Button addBtn;
    public Button optionBtn;

    public Transform parentTrans;

    public bool styleFlag = true;
}
