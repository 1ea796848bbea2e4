/*
 * Rotates the parent about world-up while the left mouse button is held, by the angle swept by the
 * cursor around the parent's screen position, added to the yaw read when the drag began.
 */
using System.Collections;
using UnityEngine;

public class DragRot : MonoBehaviour
{
    IEnumerator OnMouseDown()
    {
        Vector2 objScrPos = RenderSet.renderTopCam.WorldToScreenPoint(transform.parent.position);

        Vector2 curMouseScrPos = new Vector3(Input.mousePosition.x, Input.mousePosition.y);
        Vector2 beginVec = curMouseScrPos - objScrPos;
        float offsetAngle = transform.parent.transform.localEulerAngles.y;

        while (Input.GetMouseButton(0))
        {
            curMouseScrPos = new Vector3(Input.mousePosition.x, Input.mousePosition.y);
            Vector2 endVec = curMouseScrPos - objScrPos;

            // Atan2 of the cross product's Y component and the dot product of the vectors lifted
            // to (x,1,y). Moving from (100,0) to (0,100) pixels gives atan2(-10000, 1), about
            // -90°.
            float angle = Mathf.Atan2(Vector3.Dot(Vector3.up, Vector3.Cross(new Vector3(beginVec.x, 1, beginVec.y), new Vector3(endVec.x, 1, endVec.y))), Vector3.Dot(new Vector3(beginVec.x, 1, beginVec.y), new Vector3(endVec.x, 1, endVec.y))) * Mathf.Rad2Deg+offsetAngle;

            transform.parent.transform.localRotation = Quaternion.AngleAxis(angle, new Vector3(0, 1, 0));
            yield return Message_Deal.IEwaitForEndOfFrame;
        }
    }
}
