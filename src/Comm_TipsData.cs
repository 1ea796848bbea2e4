/*
 * Opens Comm_Tips, the right-click menu of a surface: where it shows (canvas point) and one
 * callback per menu button, null where the surface has no such action (ObjectMeta gives tile
 * editor, edit region, clear covering and help).
 */
using System;
using UnityEngine;

public class Comm_TipsData : UIData
{
    public Vector2 pos;
    public Action[] funcs;

    public Comm_TipsData(Vector2 _pos, Action _func1, Action _func2, Action _func3, Action _func4, Action _func5)
    {
        pos = _pos;
        funcs = new Action[] { _func1, _func2, _func3, _func4, _func5 };
    }
}
