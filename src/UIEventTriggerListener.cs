/*
 * Turns the pointer callbacks of Unity's EventTrigger into six per-object delegates, each handed
 * the GameObject this component sits on, and Get gives callers the one listener on an object to
 * assign handlers to.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// UI事件监听：点击、进入、离开、按下、抬起、拖拽 转成 (GameObject) 委托
/// </summary>
public class UIEventTriggerListener : EventTrigger
{
    public delegate void VoidDelegate(GameObject go);
    /// <summary>
    /// Each event is a single delegate field, so assigning with = replaces any handler set before;
    /// only += chains several.
    /// </summary>
    public VoidDelegate onClick;
    public VoidDelegate onEnter;
    public VoidDelegate onExit;
    public VoidDelegate onDown;
    public VoidDelegate onUp;
    public VoidDelegate onDrag;

    /// <summary>
    /// Reuses the listener already on the object, so repeated calls share one component instead of
    /// adding a second listener that would fire its own delegates.
    /// </summary>
    public static UIEventTriggerListener Get(GameObject go)
    {
        UIEventTriggerListener listener = go.GetComponent<UIEventTriggerListener>();
        if (listener == null)
        {
            listener = go.AddComponent<UIEventTriggerListener>();
        }
        return listener;
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
        // The base call runs EventTrigger's own entries (those set in the Inspector) before the
        // delegate, and a delegate that is null is skipped.
        base.OnPointerClick(eventData);
        if (onClick != null) onClick(gameObject);
    }
    public override void OnPointerEnter(PointerEventData eventData)
    {
        base.OnPointerEnter(eventData);
        if (onEnter != null) onEnter(gameObject);
    }
    public override void OnPointerExit(PointerEventData eventData)
    {
        base.OnPointerExit(eventData);
        if (onExit != null) onExit(gameObject);
    }
    public override void OnPointerDown(PointerEventData eventData)
    {
        base.OnPointerDown(eventData);
        if (onDown != null) onDown(gameObject);
    }
    public override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);
        if (onUp != null) onUp(gameObject);
    }
    public override void OnDrag(PointerEventData eventData)
    {
        base.OnDrag(eventData);
        if (onDrag != null) onDrag(gameObject);
    }
}
