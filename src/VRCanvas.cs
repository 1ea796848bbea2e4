/*
 * Singleton VR panel with a delete button, shown above a selected object. SetVrCanvasPos stores
 * the object and its collider size and shows the panel. While isRotal is set, Update turns the
 * panel and places it one collider height above the object's pivot. Delete destroys the object,
 * clears VRTK_Ray.target and hides the panel. Awake hides it, and deleBut must be assigned in the
 * inspector.
 */
using UnityEngine;
using UnityEngine.UI;

public class VRCanvas : MonoBehaviour
{
    public static VRCanvas instance;

    private bool isRotal;
    private Transform lookAtTargetTrans;
    [SerializeField]
    private Button deleBut;
    /// <summary>
    /// Static, so the object is shared by every instance of the panel.
    /// </summary>
    private static GameObject jiaju;
    private Vector3 colliderSiz;
    private void Awake()
    {
        instance = this;
        deleBut.onClick.AddListener(OnDeleButton);
        this.gameObject.SetActive(false);
    }

    ///<summary>
    ///设置VR画布的位置
    ///</summary>
    public void SetVrCanvasPos(GameObject Jiaju, Transform lookAtTarget)
    {
        colliderSiz = script.common.ShareFunction.GetColliderSize(Jiaju);
        jiaju = Jiaju;

        isRotal = true;
        lookAtTargetTrans = lookAtTarget;
        VrCanvasHideShow(true);
    }

    ///<summary>
    ///矫正VRCanvas的位置
    ///</summary>
    private void CurPosotion()
    {
        Vector3 vecs = new Vector3(jiaju.transform.position.x, jiaju.transform.position.y+ colliderSiz.y, jiaju.transform.position.z);
        transform.position = vecs;
    }

    private void OnDeleButton()
    {
        if(jiaju != null)
        {
            Destroy(jiaju);
            jiaju = null;
        }
        VRTK_Ray.target = null;
        // Clearing isRotal stops Update from reading the destroyed object.
        isRotal = false;
        VrCanvasHideShow(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (isRotal)
        {
            if (lookAtTargetTrans!=null)
            {
                // LookRotation of panel minus target points the panel's forward axis from the
                // viewer toward the panel.
                var lookPos = transform.position - lookAtTargetTrans.position;
                var rotation = Quaternion.LookRotation(lookPos);
                transform.rotation = rotation;
                CurPosotion();
            }
        }
    }

    /// <summary>
    /// 显示隐藏VRCanvas
    /// </summary>
    public void VrCanvasHideShow(bool bl)
    {
        this.gameObject.SetActive(bl);
    }
}
