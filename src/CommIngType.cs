/*
 * The content a main-menu tab shows. The tabs are toggles named "<6 characters><number>": the number
 * is the value in the lobby (UIMain), the number + 50 in the hard-fitting panel (UIHardFitting) and
 * the number + 100 in the ceiling panel (UICeiling), so each group keeps its toggle order.
 */
public enum CommIngType
{
    none = -1,

    LobbyHome = 0,
    myRecord = 1,
    yangbanjian = 2,
    modelLibrary = 3,
    brandHall = 4,
    CombinatorialLibrary = 5,

    yz_qiege = 50,
    yz_programme = 51,
    yz_ceramicTile = 52,
    yz_Carpet = 53,
    yz_Floor = 54,
    yz_wallpaper = 55,
    yz_WallCloth = 56,
    yz_KickingLine = 57,
    yz_grindingKnife = 58,
    yz_DecoratingLine = 59,
    yz_Bodaxian = 60,

    cell_qiegeCelling = 100,
    cell_celling = 101,
    cell_dingjiaoxian = 102,
    cell_tuliao = 103,
    cell_youqi = 104,
    cell_dingshi = 105,
    cell_koubian = 106,
    cell_dianqi = 107,
    cell_DecoratingLine = 108,
}
