/*
 * Holds shared delegate types and static hooks; AddListen points at Dispach, which caches material
 * arrays by name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 委托管理器
/// </summary>
public class DelegateFunc
{
    public delegate void LayerSet(GameObject obj, int layer);

    public static Action ActiveMgr;
    static Dictionary<string, Material[]> SetJgMat = new Dictionary<string, Material[]>();
    public delegate bool FllowMouse();

    static void Dispach(string name, Material[] arg)
    {
        // Only the first array stored for a name is kept; later ones with the same name are
        // ignored.
        if (!SetJgMat.ContainsKey(name))
        {
            SetJgMat.Add(name, arg);           
        }
    }

    public static Action<string, Material[]> AddListen = Dispach;
}
