/*
 * Tile-laying patterns. The value of a pattern is the id that UIProgramme gives its item in the
 * brick tables (index + 1 single, + 101 double, + 201 multi, + 301 border), and it is saved as that
 * number (FloorTileMng), so the numbers must not change. FloorTileMng.CreareTileTex composes each
 * named pattern; an id without a name lays nothing.
 */
public enum ProgramMapType
{
    none = 0,

    // Single-layer bricks (item_singleBrick.data, ids 1-5): one tile texture.
    ZhiPu = 1,
    SanLiuJiuPu = 2,
    XuanFengPu = 3,
    GongZiPu = 4,
    LiuJiaoPu = 5,
    // Seamless straight lay of one texture (carpet, flooring, wall coverings, paint); not in a brick table.
    WuFengZhiPu = 6,

    // Double-layer bricks (item_doublebrick.data, ids 101-124): two tile textures.
    JiaoCuoPu = 101,
    SanJiaoPu = 102,
    SanJiaoPu_2 = 103,
    JianGePu = 104,
    FengChePu = 105,
    DaZhuanQianXiaoZhuan = 106,
    CuoWeiPu = 107,
    BianZhiPu = 108,
    DaZhuanQianXiaoZhuan_304 = 109,
    XingGuangCuiCan = 110,
    FengChePu_2 = 111,
    pxcw_2_1 = 112,
    jingzipu_2_1 = 113,
    jjxy = 114,
    pingxingpu_1_1 = 115,
    tizipu_3 = 116,
    JiaoCuoPu282 = 117,
    fengchepu_3 = 118,
    fengchepu_4 = 119,
    fengchepu_7 = 120,
    MoFang211 = 121,
    MoFang241 = 122,
    MoFang246 = 123,
    MoFang253 = 124,

    // Multi-layer bricks (item_multiBrick.data, ids 201-262): three to seven tile textures, then the
    // two-texture patterns that the double table has no room for. Ids 245-262 name no pattern.
    DaZhuanQianXiaoZhuan_201 = 201,
    DaZhuanQianXiaoZhuan_202 = 202,
    DaZhuanQianXiaoZhuan_301 = 203,
    DaZhuanQianXiaoZhuan_302 = 204,
    DaZhuanQianXiaoZhuan_303 = 205,
    LiTiPu = 206,
    SanWeiYiTi = 207,
    JiaoCuoPu3222 = 208,
    yugupin = 209,
    MoFang3184 = 210,
    MoFang38122 = 211,
    MoFang3984 = 212,
    tizipu_2 = 213,
    TiZiPu4 = 214,
    TiZiPu5 = 215,
    TiZiPu7 = 216,
    jinzipu = 217,
    SanWeiYiTi_2 = 218,
    FengChePuQianXiaoZhuan304 = 219,
    PingXingPu3511 = 220,
    DaZhuanQianXiaoSanJiaoZhuan = 221,
    XingGuangCuiCan_2 = 222,
    MoFang_JuXing_2 = 223,
    PingXingPu41111 = 224,
    fengchepu_8 = 225,
    TiZiPu8 = 226,
    hsp_2 = 227,
    MoFang_JuXing_1 = 228,
    fengchepu_3_1 = 229,
    fengchepu_3_2 = 230,
    pingxingpu_7_1 = 231,
    spgzp_1 = 232,
    spgzp_2 = 233,
    hsp_1 = 234,
    JiaoCuoPu211 = 235,
    JiaoCuoPu222 = 236,
    JiaoCuoPu242 = 237,
    JiaoCuoPu281 = 238,
    hsp_3 = 239,
    hsp_4 = 240,
    SanJiaoXingPuFa3 = 241,
    tizipu_shuang = 242,
    PingXingPu223 = 243,
    PingXingPu221 = 244,

    // Border bricks (ids 301-302). 301 is the "无角砖" item; 302 ("有角砖") names no pattern.
    BoDao_WuJiaoZhuan = 301,
}
