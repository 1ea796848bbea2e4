/*
 * Builds a nesting tree of closed polygons. Each node keeps a boundary point list, child nodes
 * whose polygons Polygon.Contains accepts inside it, and holes, which holds the children's
 * polygons in the same order. ReLoadAllPoly closes every ring of an EditRegion and reinserts them
 * all. Insert pushes each polygon down to the deepest node that accepts it and moves existing
 * siblings beneath a new polygon that encloses them.
 */
using AnalyticGeometry2D;
using RegionAlgorism;
using System.Collections.Generic;

public class PolyTreeNode
{
    /*原始点集合 边界点*/
    public List<Point> poly;
    /// <summary>
    /// Kept parallel to holes: every add and remove touches both lists at the same index.
    /// </summary>
    public List<PolyTreeNode> childs = new List<PolyTreeNode>();
    public List<List<Point>> holes = new List<List<Point>>(5);

    public PolyTreeNode(List<Point> poly)
    {
        this.poly = poly;
    }

    public PolyTreeNode(List<UnityEngine.Vector2> _poly)
    {
        poly = new List<Point>();
        for (int i = 0; i < _poly.Count; i++)
        {
            poly.Add(new EdPoint(_poly[i].x, _poly[i].y));
        }
    }

    public void ReLoadAllPoly(EditRegion region)
    {
        // Closes each ring by appending its first point when the last differs, e.g. [A,B,C]
        // becomes [A,B,C,A]; this edits the region's own lists, and every ring needs at least one
        // point.
        for (int i = 0; i < region.regions.Count; i++)  //初级闭环重叠检测 剔除 一些存储数据的方式的问题。
        {
            if (!region.regions[i][0].Equals(region.regions[i][region.regions[i].Count - 1]))
            {
                region.regions[i].Add(region.regions[i][0]);
            }
        }

        // Clearing first keeps repeated reloads from inserting the same rings twice.
        ClearChilds();
        for (int i = 0; i < region.regions.Count; i++)
        {
            this.Insert(region.regions[i]);
        }
    }

    /// <summary>
    /// 插入一个多边形到节点树中
    /// </summary>
    /// <param name="_poly">多边形</param>
    /// <returns>插入结果:true,插入成功;false插入失败</returns>
    public bool Insert(List<Point> _poly)
    {
        if (_poly == null) return false;
        if (poly == null) return false;
        // Rejects null input and polygons that Polygon.Contains does not place inside this node.
        if (!Polygon.Contains(this.poly, _poly, false)) return false;
        if (childs.Count == 0)
        {
            childs.Add(new PolyTreeNode(_poly));
            holes.Add(_poly);
        }
        else
        {
            // Children are tried first so the polygon lands in the deepest accepting node; if none
            // accepts it, it becomes a direct child here.
            for (int i = 0; i < childs.Count; i++)
            {
                if (childs[i].Insert(_poly))
                    return true;
            }
            childs.Add(new PolyTreeNode(_poly));
            holes.Add(_poly);

            PolyTreeNode item = childs[childs.Count - 1];
            List<int> removeArray = new List<int>(5);
            // The new child is last and excluded; each earlier sibling that the new polygon
            // contains moves under it.
            for (int i = 0; i < childs.Count - 1; i++)
            {
                if (Polygon.Contains(_poly, childs[i].poly, false))
                {
                    item.childs.Add(childs[i]);
                    item.holes.Add(childs[i].poly);
                    removeArray.Add(i);
                }
            }

            // Removing from the highest index down keeps the remaining stored indices valid, e.g.
            // [0,2] removes 2 and then 0.
            for (int i = removeArray.Count - 1; i > -1; i--)
            {
                childs.RemoveAt(removeArray[i]);
                holes.RemoveAt(removeArray[i]);
            }
        }
        return true;
    }

    /// <summary>
    /// 清除数据
    /// </summary>
    private void Clear()
    {
        // Recursively drops the polygon and holes of this subtree; the childs lists themselves are
        // not emptied here.
        poly = null;
        holes.Clear();
        if (childs != null)
        {
            for (int i = 0; i < childs.Count; i++)
                childs[i].Clear();
        }
    }

    /// <summary>
    /// 清除子节点
    /// </summary>
    public void ClearChilds()
    {
        holes.Clear();
        for (int i = 0; i < childs.Count; i++)
            childs[i].Clear();
        childs.Clear();
    }

    /// <summary>
    /// List&lt;T&gt; keeps reference equality, so two nodes are equal only when they share the same
    /// poly and childs list instances.
    /// </summary>
    public override bool Equals(object obj)
    {
        var node = obj as PolyTreeNode;
        return node != null &&
               EqualityComparer<List<Point>>.Default.Equals(poly, node.poly) &&
               EqualityComparer<List<PolyTreeNode>>.Default.Equals(childs, node.childs);
    }

    public override int GetHashCode()
    {
        int hashCode = -182853021;
        hashCode = hashCode * -1521134295 + EqualityComparer<List<Point>>.Default.GetHashCode(poly);
        hashCode = hashCode * -1521134295 + EqualityComparer<List<PolyTreeNode>>.Default.GetHashCode(childs);
        return hashCode;
    }
}
