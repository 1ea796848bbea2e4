/*
 * Enums of the custom cabinets (wardrobes and kitchen cabinets).
 * BoxType: the kind of a cabinet part (ClosetJsonMgr sets it from the part's name code).
 * PartType / AttrType: which part an attribute panel edits and which attribute of it.
 * MinAxis: the thinnest axis of a board. DrawerState: the state a drawer toggles from.
 * AngelType: the handle angle; the value is the index of the angle toggle (UIStyleBaShouItem).
 */
public enum BoxType
{
    Board,
    Frame,
    ClosetFloor,
    ClosetCeil,
    KitchenBox,
    KitchenCeil,
    GroupBoards,
    Door,
    Lintel,
    Pillar,
    Handle,
    DoorFrame,
    Drawer,
}

public enum PartType
{
    none,
    cabinet,
    coverTheDoor,
    drawer,
    handle,
    decorativeLines,
}

public enum AttrType
{
    none,
    floorTileMaterial,
    frontWater,
    backWater,
    dingxian,
    jiaoxian,
    handle,
    doorModel,
    material,
    style,
    handleStyle,
    drawerStyle,
    coverTheDoorStyle,
    converTheDoorMaterial,
}

public enum MinAxis
{
    XAxis,
    YAxis,
    ZAxis,
}

public enum DrawerState
{
    Open,
    Close,
}

public enum AngelType
{
    angel_0 = 0,
    angel_90,
    angel_180,
    angel_270,
}
