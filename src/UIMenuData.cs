/*
 * Opens UIMenu, the menu of a selected door or window: the good's card data, the rotate and delete
 * actions, one further action (none when null) and the canvas point where it shows.
 */
using UnityEngine;

public class UIMenuData : UIData
{
    public delegate void RotateFunc();
    public delegate void DelFunc();
    public delegate void OtherFunc();

    public EnumList.TipsData data;
    public RotateFunc rotate;
    public DelFunc del;
    public OtherFunc other;
    public Vector2 pos;

    public UIMenuData(EnumList.TipsData _data, RotateFunc _rotate, DelFunc _del, OtherFunc _other, Vector2 _pos)
    {
        data = _data;
        rotate = _rotate;
        del = _del;
        other = _other;
        pos = _pos;
    }
}
