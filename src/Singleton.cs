/*
 * Lazily creates one T on the first Instance read; Release clears it, so the next read builds a
 * fresh object.
 */
using UnityEngine;

/// <summary>
///继承类要加上 new()
/// </summary>

public class Singleton<T> where T : class, new()
{
    protected static T _instance = null;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new T();

            }
            return _instance;
        }
    }

    /// 如果该对象已经被new过，释放该对象的资源
    public virtual void Release()
    {
        _instance = null;
    }
}
