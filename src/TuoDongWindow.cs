/*
 * A press outside UI selects the door or window as a doorWindow model. This handler does no
 * dragging of its own.
 */
using script.common;
using UnityEngine;

/// <summary>
/// 门窗模型：按下选中(可替换模型)；移动和拉伸由2D下的DWinfo完成
/// </summary>
public class TuoDongWindow : MonoBehaviour
{
    void OnMouseDown()
    {
        if (ShareFunction.CheckGuiRaycastObjects())
            return;
        TuoDongFloor.Select(gameObject, ModelSelect.ModelType.doorWindow);
    }
}
