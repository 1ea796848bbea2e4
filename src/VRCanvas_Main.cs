/*
 * Singleton main VR menu; MainCanvasHildShow keeps the enum in step with the active state so
 * VRTK_Ray can toggle it, and Awake starts it hidden.
 */
using UnityEngine;

public class VRCanvas_Main : MonoBehaviour
{
    public static VRCanvas_Main instance;

    public enum VRMainCanvasHildShow
    {
        Hild,
        Show
    }

    public VRMainCanvasHildShow vrMainCanvasHildShow = VRMainCanvasHildShow.Hild;

    private void Awake()
    {
        instance = this;
        MainCanvasHildShow(false);
    }

    public void MainCanvasHildShow(bool bl)
    {
        if(bl)
        {
            vrMainCanvasHildShow = VRMainCanvasHildShow.Show;
        }
        else
        {
            vrMainCanvasHildShow = VRMainCanvasHildShow.Hild;
        }
        this.gameObject.SetActive(bl);
    }
}
