using UnityEngine;

/// <summary>
/// Base whose OnGetServerData ignores the bytes unless a subclass overrides it.
/// </summary>
public class UIData
{
    public virtual void OnGetServerData(byte[] data)
    {
    }

}
