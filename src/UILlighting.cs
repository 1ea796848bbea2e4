/*
 * Implements a lighting panel in which each toggle shows or hides the object at the same array
 * index. A close button shuts the panel.
 */
using Alchemy;
using UnityEngine;
using UnityEngine.UI;

public class UILlighting : UIBase {
    public Toggle[] m_togg;
    public GameObject[] m_obj;
    public Button m_closeBtn;

    public override bool Init(UIData data) {
        return true;
    }

    protected override void Start() {
        base.Start();
        m_closeBtn.onClick.AddListener(OnClose);
        for (int i = 0; i < m_togg.Length; i++)
        {
            // m_obj needs at least as many entries as m_togg; the toggle's new state goes straight
            // into SetActive.
            m_togg[i].onValueChanged.AddListener(m_obj[i].SetActive);
        }
    }

    private void OnClose() {
        CommInter.OnCloseWindow(PanelName.UILlighting, true);
    }
}
