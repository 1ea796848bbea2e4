/*
 * The other half of EdgeEditor: Check decides whether a caliper can be drawn between the edge
 * being edited (self) and a parallel edge (other). Both edges are axis-aligned; the caliper runs
 * along self's normal, so the two edges must overlap when projected onto self's direction (x for
 * Up/Down edges, y for Left/Right edges). closet is the caliper's start point on self: the middle
 * of the overlap. A tilted edge, or an overlap shorter than 1 mm, gives false.
 */
using UnityEngine;

public partial class EdgeEditor
{
    const float MinOverlap = 0.001f;

    bool Check(EdEdge other, EdEdge self, out Vector2 closet)
    {
        closet = Vector2.zero;
        bool horizontal = self.dir == EdgeDir.Up || self.dir == EdgeDir.Down;
        if (!horizontal && self.dir != EdgeDir.Left && self.dir != EdgeDir.Right)
            return false;

        float s1 = horizontal ? self.p1.x : self.p1.y, s2 = horizontal ? self.p2.x : self.p2.y;
        float o1 = horizontal ? other.p1.x : other.p1.y, o2 = horizontal ? other.p2.x : other.p2.y;
        float lo = Mathf.Max(Mathf.Min(s1, s2), Mathf.Min(o1, o2));
        float hi = Mathf.Min(Mathf.Max(s1, s2), Mathf.Max(o1, o2));
        if (hi - lo < MinOverlap)
            return false;

        float mid = (lo + hi) / 2f;
        closet = horizontal ? new Vector2(mid, self.p1.y) : new Vector2(self.p1.x, mid);
        return true;
    }
}
