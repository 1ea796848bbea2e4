/*
 * Holds a window's 3D position for rendering, with a view of its ground-plane coordinates.
 */
using UnityEngine;

public class WindowForRenderInfo
{
    private Vector3 pos;
    public WindowForRenderInfo(Vector3 pos)
    {
        this.pos = pos;
    }

    public Vector3 RootPos
    {
        get { return pos; }
        set { pos = value; }
    }

    public Vector2 RootPlatPos 
    {
        get { return new Vector2(pos.x,pos.z); }
        // Writes plane x and y into world x and z, leaving height unchanged.
        set { pos.x = value.x;pos.z = value.y; }
    }
}
