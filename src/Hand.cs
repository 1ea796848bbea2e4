/*
 * Lets a controller grab a floor object. Pressing the Axis1 button picks the first nearby collider
 * with TuoDongFloor and calls its OnMouseDownFun. Releasing the button clears the hold.
 */
using UnityEngine;
using Valve.VR;
[RequireComponent(typeof(ControllerVR))]
public class Hand : MonoBehaviour {
    GameObject tuoDongFloorGo;
    private ControllerVR controllerVR;
    // Use this for initialization
    void Start () {
        controllerVR = GetComponent<ControllerVR>();
    }
	
	// Update is called once per frame
	void Update () {
        // While an object is held, only a release is watched; otherwise only a new press can start
        // a grab.
        if (tuoDongFloorGo)
        {
            if (controllerVR.controller.GetPressUp(EVRButtonId.k_EButton_Axis1))
            {
                tuoDongFloorGo = null;
                //停止地面位置更新
            }
        }
        else
        {
            if (controllerVR.controller.GetPressDown(EVRButtonId.k_EButton_Axis1))
            {
                // Searches a 0.1-unit sphere around the hand, and the null check below keeps just
                // the first match.
                Collider[] colliders = Physics.OverlapSphere(transform.position, 0.1f);
                foreach (Collider item in colliders)
                {

                    if (tuoDongFloorGo == null && item.GetComponent<TuoDongFloor>())
                    {
                        tuoDongFloorGo = item.gameObject;
                        tuoDongFloorGo.GetComponent<TuoDongFloor>().OnMouseDownFun();
                    }

                }
            }
        }
    }
}
