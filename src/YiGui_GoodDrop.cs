/*
 * On click, fills a shared preview Image and Text with sp and this GameObject's name (not m_name),
 * renames obj to id and calls PopWindInfo with goodno.
 */
using UnityEngine;
using UnityEngine.UI;

public class YiGui_GoodDrop : MonoBehaviour
{
    public string m_name;
    public string id;

    //tempObj->temp img
    public Sprite sp;
    public Image img;
    public GameObject obj;
    public Text txt;

    public string goodno;

    private void Start()
    {
        GetComponent<Button>().onClick.AddListener(() =>{
            //temp item show
            img.sprite = sp;
            txt.text = this.name;
            obj.name = this.id;
            DingZhi_UIControl.PopWindInfo(obj, this.name, this.goodno, Vector3.zero);
        });
    }
}
