/*
 * Opens UICommSliderPanel: the catalogue kind it lists (none: the kind in EnumList.m_commType),
 * the pager's page count and current page, and what a page pick calls instead of reloading the
 * listed category (null: reload).
 */
public class UICommSliderPanelData : UIData
{
    public CommIngType type;
    public int countPage;
    public int currPage;

    public UICommSliderPanelData(CommIngType _type, int _countPage, int _currPage, CommonUtils.OnJumpBtn _onJump = null)
    {
        type = _type;
        countPage = _countPage;
        currPage = _currPage;
        mFunc = _onJump;
    }

    public CommonUtils.OnJumpBtn mFunc
    {
        get;
        private set;
    }
}
