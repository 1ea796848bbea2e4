/*
 * Shows setPanel while the pointer is over this object and hides it on exit and whenever the
 * object is enabled. If setPanel is unassigned, Start looks for a child named "Pnl". The object
 * named "toolBtn" shows nothing in Free (walkthrough) or Top view. A missing panel produces a tip that
 * names the object.
 */
using UnityEngine;
using UnityEngine.EventSystems;
public class BtnChangePanel : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public GameObject setPanel;

    /// <summary>
    /// OnEnable runs before Start, so a panel that is only found in Start is not hidden on the
    /// first enable.
    /// </summary>
    void OnEnable()
    {
        if (setPanel != null)
        {
            setPanel.SetActive(false);
        }
    }

    // Use this for initialization
    void Start()
    {
        if (setPanel == null)
        {
            Transform setTemp = gameObject.transform.Find("Pnl");
            if (setTemp)
            {
                setPanel = setTemp.gameObject;
            }
        }
    }



    public void OnPointerEnter(PointerEventData eventData)
    {
        if (transform.name != "toolBtn")
        {
            if (setPanel != null)
            {
                setPanel.SetActive(true);
            }
            else
            {
                CommonUtils.SetTips_Data("不存在：BtnChangePanel。" + transform.name);
            }

        }
        else
        {
            // In these views the toolBtn panel stays hidden and no tip is shown.
            if (EnumList.mType == EnumList.ViewType.Free || EnumList.mType == EnumList.ViewType.Top)
            {
                return;
            }
            if (setPanel != null)
            {
                setPanel.SetActive(true);
            }
            else
            {
                CommonUtils.SetTips_Data("不存在：BtnChangePanel。" + transform.name);
            }

        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (setPanel != null)
        {
            setPanel.SetActive(false);
        }
    }
}
