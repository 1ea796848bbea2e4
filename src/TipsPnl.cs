/*
 * Holds the tip's text and its RectTransform. Awake fills whichever is unset from the child "Text"
 * and from the object itself.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 小提示框(TipsPnl)：文字与背景大小
/// </summary>
public class TipsPnl : MonoBehaviour
{
    public Text m_text;
    public RectTransform m_rectTrans;

    void Awake()
    {
        if (m_text == null) m_text = transform.Find("Text")?.GetComponent<Text>();
        if (m_rectTrans == null) m_rectTrans = GetComponent<RectTransform>();
    }
}
