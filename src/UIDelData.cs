/*
 * Opens UIDel, the delete bar of the selected piece: where it shows and what deleting does.
 * EnumList.m_isDel tells which kind of piece is selected.
 */
using System;
using UnityEngine;

public class UIDelData : UIData
{
    public Vector3 pos;
    public Action onDel;

    public UIDelData(Vector3 _pos, Action _onDel)
    {
        pos = _pos;
        onDel = _onDel;
    }
}
