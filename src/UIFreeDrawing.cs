/*
 * Implements a drawing-mode toolbar in which each toggle reports its array index. While the main
 * state is Ceiling or YingZhuang, index 0 switches EditRegion to free drawing and index 1 to
 * rectangle drawing. Index 2 only logs. Closing just deactivates the GameObject.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIFreeDrawing : UIBase {
    public Toggle[] toggs;
    public Button closeBtn;
    public override bool Init(UIData data) {
        return true;
    }

    protected override void Start() {
        closeBtn.onClick.AddListener(OnClose);
        for(int i = 0; i < toggs.Length; i++) {
            Toggle togg = toggs[i];
            // Copies taken inside the loop so each listener keeps its own toggle and index instead
            // of sharing the loop variable.
            int index = i;
            // The new value is ignored, so switching a toggle off reruns the same mode change as
            // switching it on.
            togg.onValueChanged.AddListener((a) => {
                OnTogg(togg, index);
            });
        }
    }

    private void OnClose() {
        gameObject.SetActive(false);
    }

    private void OnTogg(Toggle togg, int index) {
        // In any other main state clicks do nothing.
        switch (EnumList.m_mainState) {
            case MainState.Ceiling:
            case MainState.YingZhuang:
                switch (index) {
                    case 0://自由绘制
                        EditRegion.OnToggFreeDraw();
                        break;
                    case 1://矩形绘制
                        EditRegion.OnToggRect();
                        break;
                    case 2://智能绘制
                        Debug.Log(2);
                        break;
                }
                break;
        }
    }
}
