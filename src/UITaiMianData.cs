/*
 * Carries a cancel callback into a panel; it is set once in the constructor and is read-only after
 * that.
 */
using UnityEngine;

public class UITaiMianData : UIData {
    public delegate void OnCancelBtn();

    public UITaiMianData(OnCancelBtn _onCancel)
    {
        OnCancel = _onCancel;
    }

    public OnCancelBtn OnCancel { get; private set; }
}
