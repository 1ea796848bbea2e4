/*
 * What UICommonAttribute shows: mClean clears the panel; otherwise the name, whether a handle can
 * be edited, the size attributes (horData), the style rows (styleContent), the handle
 * (styleHandle), the advanced parameters (m_ParaAttr), and what the close button calls (the panel
 * closes itself when CloseFunc is null). The callers' state argument ("0") is read by nothing.
 */
using System;

public class UICommonAttributeData : UIData
{
    public bool mClean;
    public string nameText;
    public bool isOnhandel;
    public MessageDef.OnEditorAttribute horData;
    public PartContent styleContent;
    public MessageDef.OnEditHandle styleHandle;
    public Action CloseFunc;
    public MessageDef.ParaAttr m_ParaAttr;

    public UICommonAttributeData(bool mClean, string nameText = null, bool isOnhandel = false,
        MessageDef.OnEditorAttribute horData = null, PartContent styleContent = null,
        MessageDef.OnEditHandle styleHandle = null, Action closeFunc = null, string state = "0",
        MessageDef.ParaAttr para = null)
    {
        this.mClean = mClean;
        this.nameText = nameText;
        this.isOnhandel = isOnhandel;
        this.horData = horData;
        this.styleContent = styleContent;
        this.styleHandle = styleHandle;
        CloseFunc = closeFunc;
        m_ParaAttr = para;
    }
}
