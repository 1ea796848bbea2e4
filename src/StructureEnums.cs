/*
 * Enums of the house structures (pillars, beams, platforms) and of the drawing tools.
 * AttrNameType: which structure (or the wallpaper) an attribute panel edits.
 * ClickModeType: what a click on the floor plan makes. NDrawType: the drawing running in
 * DrawHouseUnit / EditRegion (None when idle). EdgeDir: the direction of a region edge.
 * AxisPlane: the plane a polygon is triangulated in. ConvexType: the surface an input box edits.
 * HuXingType: the group of a floor-plan toggle (UIHuxing).
 */
public enum AttrNameType
{
    struct_zhuzi,
    struct_hengliang,
    struct_ditai,
    wallpaper,
}

public enum ClickModeType
{
    None,
    JieGou,
    DiaoDing,
    ShuiMoDao,
}

public enum NDrawType
{
    None,
    Free,
    Rect,
}

public enum EdgeDir
{
    Up,
    Down,
    Left,
    Right,
    Tilted,
}

public enum AxisPlane
{
    XY,
    YZ,
}

public enum ConvexType
{
    IsGround,
    IsWall,
    IsCeiling,
}

public enum HuXingType
{
    draw,
    shapeDraw,
}
