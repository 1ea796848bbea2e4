/*
 * Passes the fixture type and an optional cancel callback to UIWaterTank, which calls it when
 * closing.
 */
using UnityEngine;
using script;

public class UIWaterTankData : UIData {
    public delegate void OnCancelBtn();

    public UIWaterTankData(EnumList.IsXian isXian, OnCancelBtn _onCancel)
    {
        m_isXian = isXian; ;
        OnCancel = _onCancel;
    }

    public EnumList.IsXian m_isXian;
    public OnCancelBtn OnCancel { get; private set; }
}
