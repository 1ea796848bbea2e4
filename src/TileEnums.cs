/*
 * Enums of the tile and moulding tools.
 * DrickType: the group of an item in the pattern panel (UIProgramme).
 * YZ_type: what a hard-fitting region carries (a pattern texture, a skirting, a moulding, a border).
 * AlignmentType: the anchor a tile pattern is aligned to. The value is the last digit of the
 * alignment toggle's name (UIRegionalSetting) and is saved as a number (FloorTileMng).
 */
public enum DrickType
{
    singDrick,
    doubleDrick,
    manyDrick,
    bodaDrick,
}

public enum YZ_type
{
    ProgramTex,
    KickingLine,
    DecoratingLine,
    Bodaxian_WuJiao,
}

public enum AlignmentType
{
    LeftUp = 0,
    LeftCenter,
    LeftBottom,
    CenterUp,
    CenterCenter,
    CenterBottom,
    RightUp,
    RightCenter,
    RightBottom,
}
