/*
 * Geometry records of the cabinet tools (Alchemy.ClosetTools / SpaceAlgrim).
 * SidePos: the coordinates of the six faces of a part's box. FrameSize: the inner size and
 * centre of a cabinet frame, and the offset of its box collider from the centre.
 * SpaceAndSize: the free space around a dragged board (its size and its centre in world space).
 */
using UnityEngine;

public struct SidePos
{
    public float xPlus;
    public float xMinus;
    public float yPlus;
    public float yMinus;
    public float zPlus;
    public float zMinus;
}

public struct FrameSize
{
    public Vector3 size;
    public Vector3 center;
    public Vector3 offset;
}

public struct SpaceAndSize
{
    public Vector3 space;
    public Vector3 pos;
}
