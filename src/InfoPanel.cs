/*
 * Fills in the product card's text fields, picture and buy button at Awake when they were left
 * unset, by looking up direct children by name.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 商品信息卡(infoPanel)：名称、价格、尺寸、商家、图片、购买按钮
/// </summary>
public class InfoPanel : MonoBehaviour
{
    public Text m_nameText;
    public Text m_priceText;
    public Text m_sizeText;
    public Text m_businessText;
    public RawImage m_RawImg;
    public Button m_buyBtn;

    void Awake()
    {
        // If a child is missing, its field stays null instead of throwing, because the ?. skips
        // GetComponent.
        if (m_nameText == null) m_nameText = transform.Find("name")?.GetComponent<Text>();
        if (m_priceText == null) m_priceText = transform.Find("price")?.GetComponent<Text>();
        if (m_sizeText == null) m_sizeText = transform.Find("size")?.GetComponent<Text>();
        if (m_businessText == null) m_businessText = transform.Find("business")?.GetComponent<Text>();
        if (m_RawImg == null) m_RawImg = transform.Find("img")?.GetComponent<RawImage>();
        if (m_buyBtn == null) m_buyBtn = transform.Find("buyBtn")?.GetComponent<Button>();
    }
}
