/*
 * Drags the parent object across the world while the left mouse button is held, projecting the
 * mouse through the top camera at the parent's starting screen depth. The grab offset keeps the
 * point under the cursor fixed, and x and z are clamped to RenderCtrl bounds.
 */
using System.Collections;
using UnityEngine;

public class DragCam : MonoBehaviour
{

    IEnumerator OnMouseDown()
    {
        Vector3 ScreenSpace = RenderSet.renderTopCam.WorldToScreenPoint(transform.parent.position);

        // The offset stops the parent jumping so its centre sits under the cursor.
        Vector3 offset = transform.parent.position - RenderSet.renderTopCam.ScreenToWorldPoint(
            new Vector3(Input.mousePosition.x,Input.mousePosition.y,ScreenSpace.z));
        while (Input.GetMouseButton(0))
        {

            Vector3 curScreenSpace = new Vector3(Input.mousePosition.x, Input.mousePosition.y, ScreenSpace.z);
            CurPosition = RenderSet.renderTopCam.ScreenToWorldPoint(curScreenSpace) + offset;
            ////限制范围
            CurPosition.x = Mathf.Clamp(CurPosition.x, RenderCtrl.XMin, RenderCtrl.XMax);
            // World z is clamped to the YMin–YMax range.
            CurPosition.z = Mathf.Clamp(CurPosition.z, RenderCtrl.YMin, RenderCtrl.YMax);
            transform.parent.position = CurPosition;
            yield return new WaitForFixedUpdate();
        }
    }

    Vector3 mousePos;
    Vector3 CurPosition;
}
