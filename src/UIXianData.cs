/*
 * Opens UIDingXian for a top line (IsXian.dingxian) or a base line (IsXian.jiaoxian), with what to
 * do when the panel closes.
 */
using System;

public class UIXianData : UIData
{
    public EnumList.IsXian m_isXian;
    public Action OnClose { get; private set; }

    public UIXianData(EnumList.IsXian isXian, Action _onClose)
    {
        m_isXian = isXian;
        OnClose = _onClose;
    }
}
