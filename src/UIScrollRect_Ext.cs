/*
 * Scroll view whose drag handlers have empty bodies, so pointer dragging never moves content.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIScrollRect_Ext : ScrollRect
{
    public override void OnBeginDrag(PointerEventData eventData)
    {

    }
    public override void OnEndDrag(PointerEventData eventData)
    {

    }
    public override void OnDrag(PointerEventData eventData)
    {

    }
}
