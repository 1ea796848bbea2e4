/*
 * The attribute panel of a wallpaper: "m_bg/title" names it and "m_bg/closeBtn" closes it.
 * Nothing in the program opens it; CommonUtils.CloseAttr and FloorTileMng close it.
 */
using UnityEngine.UI;

public class UIAttrWallpaper : UIBase
{
    public override bool Init(UIData data)
    {
        transform.Find("m_bg/title").GetComponent<Text>().text = CommonUtils.ByAttrTypeToName(AttrNameType.wallpaper);
        Button closeBtn = transform.Find("m_bg/closeBtn").GetComponent<Button>();
        closeBtn.onClick.RemoveAllListeners();
        closeBtn.onClick.AddListener(() => CommonUtils.CloseAttr(AttrNameType.wallpaper));
        return true;
    }
}
