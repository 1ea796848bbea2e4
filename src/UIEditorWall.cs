/*
 * The panel of the 2D wall picked last (EdgeUnit.selectedEdge): "m_bg/length", "m_bg/thickness"
 * and "m_bg/height" show its length, thickness and height in mm; "m_bg/delBtn" deletes the wall
 * (as the Delete key does) and "m_bg/closeBtn" closes the panel. EdgeUnit opens it again with
 * each pick, which refreshes the values.
 */
using AnalyticGeometry2D;
using UnityEngine;
using UnityEngine.UI;

public class UIEditorWall : UIBase
{
    public override bool Init(UIData data)
    {
        DHEdge e = EdgeUnit.selectedEdge;
        if (e == null)
            return false;
        transform.Find("m_bg/length").GetComponent<Text>().text = Mathf.RoundToInt(Point.Distance(e.p1, e.p2) * 1000) + "mm";
        transform.Find("m_bg/thickness").GetComponent<Text>().text = Mathf.RoundToInt(e.width * 1000) + "mm";
        transform.Find("m_bg/height").GetComponent<Text>().text = Mathf.RoundToInt(DHConfig.wallHeight * 1000) + "mm";

        Button delBtn = transform.Find("m_bg/delBtn").GetComponent<Button>();
        delBtn.onClick.RemoveAllListeners();
        delBtn.onClick.AddListener(OnDel);
        Button closeBtn = transform.Find("m_bg/closeBtn").GetComponent<Button>();
        closeBtn.onClick.RemoveAllListeners();
        closeBtn.onClick.AddListener(OnClose);
        return true;
    }

    private void OnDel()
    {
        EdgeUnit.DeleteEdge(EdgeUnit.selectedEdge);
        OnClose();
    }

    private void OnClose()
    {
        CommInter.OnCloseWindow(PanelName.UIEditorWall);
    }
}
