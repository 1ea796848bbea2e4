/*
 * Implements a floor-plan toolbar. Clicks on the first toggle group start house drawing through
 * Message_Deal.OnDrawHouseHold when the clicked toggle is on. Shape toggles get the same click
 * listener with no effect. Door/window and structure toggles are each passed to FunctionInterFace
 * with their index. Closing deactivates the object.
 */
using Alchemy;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// HuXing类将用来进行户型的绘制和编辑
/// </summary>
public class UIHuxing : MonoBehaviour
{
    public Toggle[] drawTogg;//第一组绘制按钮
    public Toggle[] shapeDrawTogg;//第二组绘制按钮
    public Toggle[] structureDrawTogg;//结构按钮
    public Toggle[] doorsAndwindowsTogg;//门窗按钮

    public Button closeBtn;

    void Start() {
        Togg(drawTogg, HuXingType.draw);
        Togg(shapeDrawTogg, HuXingType.shapeDraw);
        closeBtn.onClick.AddListener(OnClose);
        // The index passed is the toggle's position in its array, so array order decides which
        // door, window or structure each toggle creates.
        for (int i = 0; i < doorsAndwindowsTogg.Length; i++) {
            FunctionInterFace.CreatDoorWindow(doorsAndwindowsTogg[i].gameObject, i);
        }

        for (int i = 0; i < structureDrawTogg.Length; i++) {
            FunctionInterFace.CreatJieGou(structureDrawTogg[i].gameObject, i);
        }
    }

    private void OnClose() {
        gameObject.SetActive(false);
    }


    /// <summary>
    /// 用于监听并传递绘制类型
    /// </summary>
    /// <param name="toggs"></param>
    /// <param name="type"></param>
    private void Togg(Toggle[] toggs, HuXingType type) {
        for (int i = 0; i < toggs.Length; i++) {

            Toggle togg = toggs[i];
            int index = i;
            // Listens to pointer clicks rather than value changes; the handler reads the toggle's
            // isOn when the click fires.
            UIEventTriggerListener.Get(togg.gameObject).onClick = (a) => {
                OnTogg(togg, type, index);
            };
        }

    }

    /// <summary>
    /// 绘制类型
    /// </summary>
    /// <param name="togg"></param>
    /// <param name="type">第一竖按钮tag--draw, 2横按钮-- shapeDraw</param>
    /// <param name="index">那个按钮</param>
    private void OnTogg(Toggle togg, HuXingType type, int index) {
        // Only the draw group reacts; clicks from the shapeDraw group reach here and do nothing.
        if (togg.isOn && type == HuXingType.draw) {
            Message_Deal.OnDrawHouseHold();
        }
    }
}
