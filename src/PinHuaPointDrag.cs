/*
 * Highlights a handle while it is pressed and, during a drag, forwards each move to
 * MergeDrag.DragPoint with the piece belonging to the current mode.
 */
using UnityEngine;

public class PinHuaPointDrag : MonoBehaviour
{
    void Start()
    {
        GetComponent<MeshRenderer>().material = MergeDrag.UnselctedMat;
    }

    public void OnMouseDown()
    {
        CameraCtr._DragCanvas = CameraCtr.DragCanvas.no;
        GetComponent<MeshRenderer>().material = MergeDrag.SelectedMat;
    }

    public void OnMouseDrag()
    {
        switch (MergeDrag.currClickType)
        {
            case ClickModeType.JieGou:
                // Structural pieces are resized through MBaseEvent.Instane.CubeObj; the other
                // modes use MergeDrag.targetObject.
                MergeDrag.DragPoint(MBaseEvent.Instane.CubeObj, this.gameObject);
                break;
            case ClickModeType.DiaoDing:
                MergeDrag.DragPoint(MergeDrag.targetObject, this.gameObject);
                break;
            case ClickModeType.ShuiMoDao:
                MergeDrag.DragPoint(MergeDrag.targetObject, this.gameObject);
                break;
        }
    }

    public void OnMouseUp()
    {
        GetComponent<MeshRenderer>().material = MergeDrag.UnselctedMat;
    }
}
