/*
 * Base for UI components: caches its Transform and GameObject and leaves empty virtual Unity hooks
 * and a click handler to override.
 */
using UnityEngine;

/// <summary>
/// UI基类管理UI操作
/// </summary>
public abstract class UIBase : MonoBehaviour
{

    public bool needBaseWindow;

    Transform _selfTrans = null;
    /// <summary>
    /// 获取UI自身的缓存Transform
    /// </summary>
    public new Transform transform
    {
        get
        {
            if (_selfTrans == null)
            {
                _selfTrans = base.transform;
            }

            return _selfTrans;
        }
    }

    GameObject _selfGameobejct = null;
    /// <summary>
    /// 获取UI自身的缓存GameObject
    /// </summary>
    public new GameObject gameObject
    {
        get
        {
            if (_selfGameobejct == null)
            {
                _selfGameobejct = base.gameObject;
            }

            return _selfGameobejct;
        }
    }

    /// <summary>
    /// UI初始化
    /// </summary>
    public abstract bool Init(UIData data);

    protected virtual void Start()
    {
    }

    protected virtual void OnEnable()
    {
    }

    protected virtual void OnDestroy()
    {
    }

    public virtual void OnClickEvent(GameObject arg)
    {
    }
}
