using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
/// <summary>
/// 拖拽开始事件
/// </summary>
[Serializable]
public class DraggStartEvent : UnityEvent
{
}

/// <summary>
/// 短按事件
/// </summary>
[Serializable]
public class ShortClickEvent : UnityEvent<RaycastHit>
{
}

/// <summary>
/// 拖拽开始事件
/// </summary>
[Serializable]
public class DraggingStartEvent : UnityEvent<DragInfo>
{
}

/// <summary>
/// 拖拽中事件
/// </summary>
[Serializable]
public class DraggingEvent : UnityEvent<DragInfo>
{
}

/// <summary>
/// 拖拽结束事件
/// </summary>
[Serializable]
public class DraggingEndEvent : UnityEvent<DragInfo>
{
}

/// <summary>
/// 旋转开始事件
/// </summary>
[Serializable]
public class RotateStartEvent : UnityEvent<RotateInfo>
{
}

/// <summary>
/// 旋转拖拽中事件
/// </summary>
[Serializable]
public class RotateingEvent : UnityEvent<RotateInfo>
{
}

/// <summary>
/// 旋转完成事件
/// </summary>
[Serializable]
public class RotateingEdEvent : UnityEvent<RotateInfo>
{
}


/// <summary>
/// 旋转开始事件(null)
/// </summary>
[Serializable]
public class RotateStartEvent2 : UnityEvent<DragInfo>
{
}

/// <summary>
/// 旋转拖拽中事件(null)
/// </summary>
[Serializable]
public class RotateingEvent2 : UnityEvent<DragInfo>
{
}

/// <summary>
/// 旋转完成事件(null)
/// </summary>
[Serializable]
public class RotateingEdEvent2 : UnityEvent<DragInfo>
{
}

/// <summary>
/// 缩放开始事件
/// </summary>
[Serializable]
public class PinchStartEvent : UnityEvent<PinchInfo>
{
}
/// <summary>
/// 缩放中事件
/// </summary>
[Serializable]
public class PinchingEvent : UnityEvent<PinchInfo>
{
}


/// <summary>
/// 缩放完成事件
/// </summary>
[Serializable]
public class PinchEdEvent : UnityEvent<PinchInfo>
{
}

/// <summary>
/// 连击事件
/// </summary>
[Serializable]
public class ClickNoUIEvent : UnityEvent
{
}
