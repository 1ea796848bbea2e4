/*
 * The pager of the "pageItem" prefab: shows "current/total", and its previous, next and jump
 * buttons (the jump takes the number typed in pageInput) call the PageItemData callback with the
 * chosen page, which stays within 1..total. Its parts are found by child name when not set.
 */
using UnityEngine;
using UnityEngine.UI;

public class PageItem : MonoBehaviour
{
    public Button prevBtn;
    public Button nextBtn;
    public Button jumpBtn;
    public InputField pageInput;
    public Text pageText;

    private PageItemData m_data;
    private int m_current = 1;
    private int m_total = 1;

    /// <summary>
    /// Can be called again: clearing each button's listeners first leaves one handler per button.
    /// Any part not set is looked up by child name, so those children must exist.
    /// </summary>
    public void Init(PageItemData data)
    {
        m_data = data;
        if (prevBtn == null) prevBtn = transform.Find("prevBtn").GetComponent<Button>();
        if (nextBtn == null) nextBtn = transform.Find("nextBtn").GetComponent<Button>();
        if (jumpBtn == null) jumpBtn = transform.Find("jumpBtn").GetComponent<Button>();
        if (pageInput == null) pageInput = transform.Find("pageInput").GetComponent<InputField>();
        if (pageText == null) pageText = transform.Find("pageText").GetComponent<Text>();

        prevBtn.onClick.RemoveAllListeners();
        // The lambdas read m_current when clicked, so they follow later PageData calls.
        prevBtn.onClick.AddListener(() => OnJump(m_current - 1));
        nextBtn.onClick.RemoveAllListeners();
        nextBtn.onClick.AddListener(() => OnJump(m_current + 1));
        jumpBtn.onClick.RemoveAllListeners();
        jumpBtn.onClick.AddListener(() =>
        {
            int page;
            // Text that is not a number is ignored; out-of-range numbers are dropped by OnJump.
            if (int.TryParse(pageInput.text, out page))
                OnJump(page);
        });
        PageData(data.currPage, data.countPage);
    }

    /// <summary>
    /// Sets the page with no range check and no onJump call; only the user's jumps notify the
    /// callback.
    /// </summary>
    public void PageData(int current)
    {
        m_current = current;
        Show();
    }

    public void PageData(int current, int total)
    {
        m_total = total;
        PageData(current);
    }

    public void PageDataCount(int total)
    {
        m_total = total;
        // When the total shrinks, current is pulled down: 5 with total 3 becomes 3. A total of 0
        // leaves current unchanged.
        if (m_current > total && total > 0)
            m_current = total;
        Show();
    }

    private void OnJump(int page)
    {
        // The callback runs only on a real change to a page in 1..m_total. With a total of 0,
        // every jump is dropped.
        if (page < 1 || page > m_total || page == m_current)
            return;
        m_current = page;
        Show();
        if (m_data != null && m_data.onJump != null)
            m_data.onJump(page);
    }

    private void Show()
    {
        if (pageText != null)
            pageText.text = (m_total > 0 ? m_current : 0) + "/" + m_total;
        if (pageInput != null)
            pageInput.text = string.Empty;
        if (prevBtn != null)
            prevBtn.interactable = m_current > 1;
        if (nextBtn != null)
            nextBtn.interactable = m_current < m_total;
    }
}
