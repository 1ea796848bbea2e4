/*
 * Shows, on hover, the child that has this object's own name, found once in Start, and hides it on
 * exit. If no such child exists, nothing happens.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
///  Text控制自身GameObet的 显示与隐藏
/// </summary>
public class PointerEnterExit : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    private Transform m_trans;
     void Start()
    {
        m_trans = this.transform.Find(transform.name);
    }
  
    public void OnPointerEnter(PointerEventData data)
    {
        if (m_trans)
        {
            m_trans.gameObject.SetActive(true);
        }
    }

    public void OnPointerExit(PointerEventData data)
    {
        if(m_trans)
        {
            m_trans.gameObject.SetActive(false);
        }
    }
}
