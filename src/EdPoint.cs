/*
 * Adds a drag flag and a test that two points differ on both axes to the geometry point.
 */
using System.Drawing;
using UnityEngine;

public class EdPoint : AnalyticGeometry2D.Point
{
    public bool isDrag;


    public EdPoint(float x, float y) : base(x, y)
    {

    }
    public bool RectLegal(AnalyticGeometry2D.Point point)
    {
        // Floats are compared exactly, so nearly equal coordinates still pass.
        if (x == point.x) return false;

        if (y == point.y) return false;

        return true;
    }
}
