/*
 * Clicking this button toggles dropDownList, but only when the GameObject is named "dropDownList";
 * any other name does nothing.
 */
using UnityEngine;

public class CenterDrop : MonoBehaviour
{
    //绑定主要UI
    public GameObject dropDownList;
    // Use this for initialization
    void Start()
    {
        GetComponent<UnityEngine.UI.Button>().onClick.AddListener(delegate ()
        {
            ClickEvents();
        });
    }

    void ClickEvents()
    {
        switch (gameObject.name)
        {
            case "dropDownList":
                {
                    dropDownList.SetActive(!dropDownList.activeSelf);
                }
                break;
        }
    }
}
