/*
 * Per-piece data: size, good ID and the axis read by JieGouDrag. ColliderMgr re-enables the
 * BoxCollider, and OnDestroy unsubscribes it from DelegateFunc.ActiveMgr.
 */
using UnityEngine;
using script.common;

public class JieGouInfo : MonoBehaviour {

    public Vector3 size = Vector3.zero;
    public string goodID = string.Empty;

    public string axis;

    Material mat;
    Texture tex;

    void Start () {
		
	}
	
	void OnDestroy()
    {
        DelegateFunc.ActiveMgr -= ColliderMgr;
    }

    public void ColliderMgr()
    {
        this.GetComponent<BoxCollider>().enabled = true;
    }
}
