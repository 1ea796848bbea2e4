/*
 * Highlights a brand label blue under the pointer and grey otherwise, and on click reloads page 1
 * of the brand list for this object's name.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIBrandsMouseCtrl : MonoBehaviour,  IPointerEnterHandler, IPointerExitHandler {
    public void OnPointerEnter(PointerEventData eventData) {
        GetComponent<Text>().color = new Color32(93, 148, 248, 255);//蓝色
    }

    public void OnPointerExit(PointerEventData eventData) {
        GetComponent<Text>().color = new Color32(66, 66, 66, 255);//深灰色
    }
    
    void Start () {
        GetComponent<Button>().onClick.AddListener(delegate {
            StartCoroutine(FunctionInterFace.RefreshBrandList(1, name));
        });
    }
}
