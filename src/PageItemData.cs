/*
 * The data of a pager (PageItem): the current page, the number of pages and what to call with the
 * page the user picks.
 */
public class PageItemData
{
    public int currPage;
    public int countPage;
    public CommonUtils.OnJumpBtn onJump;

    public PageItemData(int currPage, int countPage, CommonUtils.OnJumpBtn onJump)
    {
        this.currPage = currPage;
        this.countPage = countPage;
        this.onJump = onJump;
    }
}
