/*
 * Move handle. It registers itself with its current material colour, forwards mouse events to
 * GameToolCtr, sets the static flag while it is dragged, and every frame turns toward the camera
 * around the vertical axis.
 */
using GameTool;
using UnityEngine;

public class Ytool : MonoBehaviour
{
    public static bool flag = false;
    void Awake()
    {
        GameToolCtr.AddDispatch.Invoke(transform, new LisbaryData
        {
            toolType = GameToolCtr.ToolType.Ytool,
            InitColor = GetComponent<Renderer>().material.color
        });
    }
    void OnMouseEnter()
    {
        GameToolCtr.OnEnter(transform);
    }

    void OnMouseExit()
    {
        GameToolCtr.Exit(transform, 0);
    }

    void OnMouseDown()
    {
        GameToolCtr.GameCtr(transform, 0);
    }
    void OnMouseDrag()
    {
        flag = true;
        GameToolCtr.GameCtr(transform, 1);
    }
    void OnMouseUp()
    {
        flag = false;
        GameToolCtr.GameCtr(transform, 2);
    }

    void Update()
    {
        Vector3 forward = new Vector3(CameraCtr.cam.transform.position.x - transform.position.x, 0,
            CameraCtr.cam.transform.position.z - transform.position.z);

        // FromToRotation gives the yaw from the flattened direction to the camera. The constant
        // quaternion is a 90 degree turn about x, applied in the handle's local frame.
        gameObject.transform.rotation = Quaternion.FromToRotation(Vector3.forward, forward) * new Quaternion(0.7071068f, 0, 0, 0.7071068f);
    }

}
