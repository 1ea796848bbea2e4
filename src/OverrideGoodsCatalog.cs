/*
 * Builds the category tree in the UI from prefabs loaded through Resources. Top-level entries go
 * under modelObj or combinationObj, which must be assigned before any call. Each model-library
 * entry gets a nested panel with the same name; that panel's Viewport/Content holds labels, each
 * followed by its own panel, and those panels hold buttons. Later calls find their parents with
 * Transform.Find paths built from these IDs, so an entry must exist before its labels, and a label
 * before its buttons. After each insertion, the affected containers are resized and repositioned
 * by hand.
 */
using System.Collections;
using System.Collections.Generic;
using script.common;
using UnityEngine;
using UnityEngine.UI;

public class OverrideGoodsCatalog
{
    /// <summary>
    /// Prefab for top-level entries, loaded once and kept here so that later calls skip
    /// Resources.Load.
    /// </summary>
    private static GameObject child;
    private static GameObject uiMain;
    public static GameObject modelObj;
    public static GameObject combinationObj;

    public OverrideGoodsCatalog()
    {
    }

    public static IEnumerator TypeCatelog(string name, string ID, EnumList.ModelOrCombination m_type)
    {
        if (!child)
        {
            child = Resources.Load<GameObject>("m_Main/Main_Buzhi/fenLeiChild");
            Resources.UnloadUnusedAssets();
        }

        if (EnumList.ModelOrCombination.ModelLibrary == m_type)
        {
            CreateChild(modelObj, name, ID, m_type);
        }
        else
        {
            CreateChild(combinationObj, name, ID, m_type);
        }

        yield return true;
    }

    private static void CreateChild(GameObject _parent, string name, string ID, EnumList.ModelOrCombination m_type)
    {
        var obj = GameObject.Instantiate<GameObject>(child);
        obj.name = ID;
        obj.transform.SetParent(_parent.transform);
        obj.transform.localScale = new Vector3(1f, 1f, 1f);
        obj.transform.localPosition = new Vector3(0, 0, 0);
        obj.transform.GetChild(0).GetComponent<Text>().text = name;
        //修改大小
        obj.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
        // With offsetMax at zero and offsetMin.y at -40, the entry's lower edge sits 40 units
        // below its bottom anchor.
        obj.GetComponent<RectTransform>().offsetMin = new Vector2(0, -40);
        //控制文本颜色
        obj.AddComponent<PointerEnterExit>();
        // The prefab must already carry EnterAndExitFontColor, because only PointerEnterExit is
        // added here and the next line assigns through this lookup.
        var _enterExit = obj.GetComponent<EnterAndExitFontColor>();
        _enterExit.m_type = m_type;
        //模型共享分类
        if (EnumList.ModelOrCombination.ModelLibrary == m_type)
        {
            CreateErJiObj(obj, ID);
        }
    }

    /// <summary>
    /// The panel takes the same name as its entry, which forms the ID/ID/Viewport/Content path that
    /// CreateLabel and SetParent look up; it sits 55 units right of the entry's pivot.
    /// </summary>
    public static void CreateErJiObj(GameObject parent, string ID)
    {
        var objClild = GameObject.Instantiate<GameObject>(Resources.Load<GameObject>(
            "m_Main/Main_Buzhi/yijiPlane_curre"));
        objClild.transform.SetParent(parent.transform);
        objClild.transform.localScale = new Vector3(1f, 1f, 1f);
        objClild.transform.localPosition = new Vector3(55, 0f, 0f);
        objClild.name = ID;
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// The entry named parent_id must already hold its nested panel. The label, and then the
    /// label's own panel, are appended to that panel's content, so labels and panels alternate
    /// there.
    /// </summary>
    public static IEnumerator CreateLabel(string name, string ID, string parent_id, int m_index)
    {
        var _parent = modelObj.transform.Find(parent_id + "/" + parent_id + "/Viewport/Content").gameObject;
        var obj = GameObject.Instantiate<GameObject>(Resources.Load<GameObject>(
            "m_Main/Main_Buzhi/biaoqian"));
        obj.transform.SetParent(_parent.transform);
        obj.transform.localPosition = new Vector3(0, 0, 0);
        obj.transform.localScale = new Vector3(1f, 1f, 1f);
        obj.transform.Find("Text").GetComponent<Text>().text = name;
        obj.name = ID;
        Resources.UnloadUnusedAssets();
        yield return CreateSanJiPlane(_parent, ID, m_index);
    }

    public static IEnumerator CreateSanJiPlane(GameObject _parent, string ID, int m_index)
    {
        var obj = GameObject.Instantiate<GameObject>(Resources.Load<GameObject>(
            "m_Main/Main_Buzhi/erjiPlane"));
        obj.transform.SetParent(_parent.transform);
        obj.transform.localPosition = new Vector3(0, 0, 0);
        obj.transform.localScale = new Vector3(1f, 1f, 1f);
        obj.name = "erjiPlane" + ID;
        Resources.UnloadUnusedAssets();
        yield return true;
    }

    /// <summary>
    /// Finds the panel named erjiPlane plus labelID inside the entry's nested content and appends a
    /// button to its content. m_countFlag marks the last button of a group and triggers the fuller
    /// relayout in SetHeight.
    /// </summary>
    public static IEnumerator CreateSanJiBtn(string ID, string name, string parent_id, string labelID, bool m_countFlag)
    {
        var _parent = modelObj.transform
            .Find(parent_id + "/" + parent_id + "/Viewport/Content/erjiPlane" + labelID + "/Viewport/Content")
            .gameObject;
        var obj = GameObject.Instantiate<GameObject>(Resources.Load<GameObject>(
            "m_Main/Main_Buzhi/erjiBtn"));
        obj.transform.SetParent(_parent.transform);
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;
        obj.name = ID;
        obj.transform.Find("Text").GetComponent<Text>().text = name;
        SetHeight(_parent, m_countFlag);
        Resources.UnloadUnusedAssets();
        yield return true;
    }

    /// <summary>
    /// Height is rows times (cell height + spacing), with rows rounded up. Example: 7 buttons in a
    /// 3-column grid with 40-unit cells and 10-unit spacing give 2 + 1 = 3 rows, so a height of
    /// 150. The width is always 280.
    /// </summary>
    static void SetHeight(GameObject _parent, bool m_flag)
    {
        if (_parent.name == "modelObj") return;
        var cellsize = _parent.GetComponent<GridLayoutGroup>().cellSize;
        var spacing = _parent.GetComponent<GridLayoutGroup>().spacing;
        var k = _parent.GetComponent<GridLayoutGroup>().constraintCount;
        var m_count = _parent.transform.childCount;
        if (m_count % k == 0)
        {
            _parent.GetComponent<RectTransform>().sizeDelta = new Vector2(280, (m_count / k) * (cellsize.y + spacing.y));
        }
        else
        {
            _parent.GetComponent<RectTransform>().sizeDelta = new Vector2(280,
                ((m_count / k) + 1) * (cellsize.y + spacing.y));
        }

        // Two levels up from the grid content is the label's own panel, which takes the same size.
        // Three levels up is the content holding the labels and panels, which SortUI restacks.
        _parent.transform.parent.parent.GetComponent<RectTransform>().sizeDelta =
            _parent.GetComponent<RectTransform>().sizeDelta;
        var rightAreaObj = _parent.transform.parent.parent.parent.gameObject;
        SortUI(rightAreaObj);
        if (m_flag)
        {
            SortParentUI(rightAreaObj, 60);
        }
    }

    public static void SetParent(string m_id)
    {
        var _parent = modelObj.transform.Find(m_id + "/" + m_id + "/Viewport/Content").gameObject;
        SortParentUI(_parent, 40);
    }

    /// <summary>
    /// Places children in groups of four: two columns 300 apart, each holding a pair 40 units
    /// apart, which matches the label-then-panel order from CreateLabel. Example with heights 40,
    /// 150, 40, 100, 40: positions are (0,0), (0,-40), (300,0) and (300,-40). The fifth child then
    /// drops by the tallest height so far plus 5, landing at (0,-195).
    /// </summary>
    public static void SortParentUI(GameObject obj, int m_dataID)
    {
        float _length = 0;
        float _width = 0;
        float maxHeight = 0;
        float curHeight = 0;
        var count = obj.transform.childCount;
        int m_last = (count / 4) * 4;
        float maxLast = 0;
        bool placedLast = false;
        for (int i = 0; i < count; i++)
        {
            var tran = obj.transform.GetChild(i);
            curHeight = tran.GetComponent<RectTransform>().sizeDelta.y;
            if (maxHeight < curHeight)
            {
                maxHeight = curHeight;
            }

            if (i != 0)
            {
                if (i % 4 == 1)
                {
                    maxLast += -40f;
                }
                else if (i % 4 == 3)
                {
                    maxLast += -40f;

                }
                else if (i % 4 == 2)
                {
                    maxLast += 40f;
                    _width += 300;
                }
                else if (i % 4 == 0)
                {
                    // maxHeight already includes this child's height before the drop, and is then
                    // cleared so the next group is measured from the following child onward.
                    _width = 0;
                    maxLast += -(maxHeight + 5);
                    maxHeight = 0;
                }
            }

            _length = maxLast;

            tran.localPosition = new Vector3(_width, _length, 0);
            if (i == count - 1)
            {
                placedLast = true;
            }
        }

        // placedLast is set only when there is at least one child, so an empty container is left
        // unsized.
        if (placedLast)
        {
            // A last child that starts a new group adds no extra height. Otherwise the tallest
            // height since the last reset is subtracted once more, and the absolute result gets 10
            // units of padding.
            if ((count - 1) % 4 != 0)
            {
                _length = maxLast - maxHeight;
            }
            else
            {
                _length = maxLast;
            }

            var m_rect = obj.transform.parent.parent.GetComponent<RectTransform>();
            // The panel two levels up is resized only when the length is under 1000 units, and it
            // is then deactivated; obj itself is resized in every case.
            if (Mathf.Abs(_length) < 1000)
            {
                m_rect.sizeDelta = new Vector2(m_rect.sizeDelta.x, Mathf.Abs(_length) + 10);
            }

            obj.GetComponent<RectTransform>().sizeDelta = new Vector2(obj.GetComponent<RectTransform>().sizeDelta.x,
                Mathf.Abs(_length) + 10);
            m_rect.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Stacks children downward from y = 0 with 5 units between them, then sets obj's height to the
    /// total and its width to 0. Example: heights 40 and 150 land at 0 and -45, giving a height of
    /// 200.
    /// </summary>
    public static void SortUI(GameObject obj)
    {
        if (obj.name == "modelObj") return;
        float max = 0;
        for (int i = 0; i < obj.transform.childCount; i++)
        {
            var vec = obj.transform.GetChild(i).localPosition;
            var size = obj.transform.GetChild(i).GetComponent<RectTransform>().sizeDelta;
            obj.transform.GetChild(i).localPosition = new Vector3(vec.x, max, vec.z);
            max -= (size.y + 5);
            obj.GetComponent<RectTransform>().sizeDelta = new Vector2(0, -max);
        }
    }
}
