/*
 * A static event per closed type T; Dispatch invokes that type's subscribers synchronously and
 * does nothing when none exist.
 */
using UnityEngine;

/// <summary>
/// 是否响应泛型回调，设置泛型名
/// </summary>
/// <typeparam name="T"></typeparam>
public class GameMessage<T>
{
    //带参消息的回调句柄
    public delegate void GameMessageHandle(T arg);

    //消息处理器，如果消息带参数的，那么我们消息处理器取的应该是带参消息的回调函数
    public static event GameMessageHandle msgHandler = null;

    public static void Dispatch(T arg)
    {
        if (msgHandler != null)
        {
            msgHandler(arg);
        }
    }
}
