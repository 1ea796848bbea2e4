/*
 * A recycled scroll list on the content of a ScrollRect. Init(count) clones goItemPrefab into this
 * object once per cell in view (viewCount cells, or one per item while viewCount is 0), gives each
 * clone a UIWarpContentItem (WarpContent first, then Index), and the item places itself and calls
 * onInitializeItem. While the list scrolls, the cells that leave the view take the indexes that
 * come into it. Cells are cellWidth x cellHeight, maxPerLine to a row, from the content's top
 * left corner.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIWrapContent : MonoBehaviour
{
    public delegate void OnInitializeItem(GameObject go, int dataIndex);

    public OnInitializeItem onInitializeItem;
    public GameObject goItemPrefab;
    public ScrollRect scrollRect;
    public int maxPerLine = 1;
    public float cellWidth = 124f;
    public float cellHeight = 124f;
    /// <summary> Cells kept alive; 0 keeps one per item. </summary>
    public int viewCount;

    private int dataCount;
    private readonly List<UIWarpContentItem> items = new List<UIWarpContentItem>();
    private ScrollRect listened;

    private void Awake()
    {
        Setup();
    }

    private void Setup()
    {
        if (scrollRect == null)
            scrollRect = GetComponentInParent<ScrollRect>();
        if (scrollRect == null)
        {
            scrollRect = GetComponent<ScrollRect>();
            if (scrollRect != null)
                scrollRect.content = transform as RectTransform;
        }
        if (scrollRect != listened)
        {
            if (listened != null)
                listened.onValueChanged.RemoveListener(OnScroll);
            listened = scrollRect;
            if (listened != null)
                listened.onValueChanged.AddListener(OnScroll);
        }
    }

    /// <summary> Sets the number of items and sizes the content to hold them. </summary>
    public void setDataCount(int count)
    {
        dataCount = Mathf.Max(count, 0);
        RectTransform rect = transform as RectTransform;
        if (rect == null)
            return;
        int lines = (dataCount + Mathf.Max(maxPerLine, 1) - 1) / Mathf.Max(maxPerLine, 1);
        rect.sizeDelta = new Vector2(rect.sizeDelta.x, lines * cellHeight);
    }

    /// <summary> Shows count items from the first one, dropping the cells of the previous list. </summary>
    public void Init(int count)
    {
        Setup();
        setDataCount(count);
        for (int i = 0; i < items.Count; i++)
        {
            if (items[i] != null)
            {
                items[i].gameObject.SetActive(false);
                Destroy(items[i].gameObject);
            }
        }
        items.Clear();

        RectTransform rect = transform as RectTransform;
        if (rect != null)
            rect.anchoredPosition = Vector2.zero;

        if (goItemPrefab == null)
            return;
        int cells = viewCount > 0 ? Mathf.Min(viewCount, dataCount) : dataCount;
        for (int i = 0; i < cells; i++)
        {
            GameObject go = Instantiate(goItemPrefab, transform);
            UIWarpContentItem item = go.GetComponent<UIWarpContentItem>();
            if (item == null)
                item = go.AddComponent<UIWarpContentItem>();
            item.WarpContent = this;
            items.Add(item);
            item.Index = i;
        }
    }

    /// <summary> The centre of cell index, relative to the content's top left corner. </summary>
    public Vector3 getLocalPositionByIndex(int index)
    {
        int perLine = Mathf.Max(maxPerLine, 1);
        int line = index / perLine;
        int col = index % perLine;
        return new Vector3(col * cellWidth + cellWidth / 2f, -(line * cellHeight + cellHeight / 2f), 0f);
    }

    private void OnScroll(Vector2 pos)
    {
        if (items.Count == 0 || items.Count >= dataCount)
            return;
        RectTransform rect = transform as RectTransform;
        if (rect == null)
            return;
        float scrolled = rect.anchoredPosition.y / cellHeight;
        int first = Mathf.Clamp(Mathf.FloorToInt(scrolled) * Mathf.Max(maxPerLine, 1), 0, dataCount - items.Count);
        int last = first + items.Count;

        HashSet<int> shown = new HashSet<int>();
        List<UIWarpContentItem> free = new List<UIWarpContentItem>();
        foreach (UIWarpContentItem item in items)
        {
            if (item == null)
                continue;
            if (item.Index >= first && item.Index < last)
                shown.Add(item.Index);
            else
                free.Add(item);
        }
        int k = 0;
        for (int i = first; i < last && k < free.Count; i++)
        {
            if (!shown.Contains(i))
                free[k++].Index = i;
        }
    }

    private void OnDestroy()
    {
        if (listened != null)
            listened.onValueChanged.RemoveListener(OnScroll);
    }
}
