/*
 * Removes a floor layer from the shared house and goods data held by RegainHouseMgr and OrderMgr,
 * then rebuilds order strings from what remains. mDelFloorLayer drops the layer's key, empties its
 * goods details and may load a neighbouring floor. mTogtherHouseData and mTogtherGoodsData merge
 * the remaining layer entries, those whose keys are absent from OrderMgr.FloorLayerHouseData, into
 * the house JSON text and the ';'-separated goods text.
 */
using LitJson;
using System.Collections.Generic;
/// <summary>
/// 重新上线
/// </summary>
public class FloorLayerDataMgr
{

    /// <summary>
    /// Runs as a coroutine, so each yield return true splits the work into steps: house data first,
    /// then goods data, then the neighbour floor load. Layer keys are "FloorLayer" followed by
    /// floorID, so floorID "2" gives "FloorLayer2".
    /// </summary>
    public static System.Collections.IEnumerator mDelFloorLayer(string floorID, RegainHouseMgr.LayerType type)
    {

        // Only the first element of Floor_hpoint_List holds layer keys; the cast reaches Remove
        // through the IDictionary interface.
        if (RegainHouseMgr.Floor_hpoint_List.Count != 0)
        {
            ((System.Collections.IDictionary)RegainHouseMgr.Floor_hpoint_List[0]).Remove("FloorLayer" + floorID);
        }
        OrderMgr.FloorLayerHouseData.Remove("FloorLayer" + floorID);

        yield return true;
        if (RegainHouseMgr.Floor_goods_List.Count != 0)
        {
            //遍历RegainHouseMgr.Floor_goods_List
            for (int k = 0; k < RegainHouseMgr.Floor_goods_List.Count; k++)
            {
                // Each list element is an array of goods, and each goods entry stores goods_detail
                // as JSON text, so it is parsed, edited and written back.
                JsonData jd1 = RegainHouseMgr.Floor_goods_List[k];
                //遍历商品
                for (int l = 0; l < jd1.Count; l++)
                {
                    //商品中的详细信息
                    JsonData jd2 = JsonMapper.ToObject(jd1[l]["goods_detail"].ToString());
                    //遍历详细信息
                    for (int h = 0; h < jd2.Count; h++)
                    {
                        // The text check guards the indexer, so only details that carry a
                        // FloorLayer field are read. A match lowers goods_nums by one ("3" becomes
                        // "2") and empties the detail instead of removing it. mTogtherGoodsData
                        // later skips such details because their JSON no longer contains
                        // FloorLayer.
                        if (jd2[h].ToJson().Contains("FloorLayer") && jd2[h]["FloorLayer"].ToString() == "FloorLayer" + floorID)
                        {
                            string goodsNum = jd1[l]["goods_nums"].ToString();
                            goodsNum = (int.Parse(goodsNum) - 1).ToString();
                            jd1[l]["goods_nums"] = goodsNum;
                            jd2[h].Clear();
                        }
                    }
                    // This write-back runs even when nothing matched, so every goods_detail is
                    // re-serialised.
                    jd1[l]["goods_detail"] = jd2.ToJson();
                }
            }
        }
        OrderMgr.FloorLayerGoodsData.Remove("FloorLayer" + floorID);
        for (int m = 0; m < RegainHouseMgr.Floor_goods_List.Count; m++)
        {
            JsonData jd3 = RegainHouseMgr.Floor_goods_List[m];

            for (int h = 0; h < jd3.Count; h++)
            {
                CommonUtils.SetErrorLog("789===============" + jd3[h].ToJson());

            }
        }

        yield return true;
        //删的是当前层时，获取下层（地下层获取上层）
        int n = int.Parse(floorID);
        // Another floor is loaded only when the current floor is deleted. A positive floor steps
        // down (3→2, 1→0), -1 jumps to 1, and 0 or below -1 steps up (0→1, -2→-1).
        if (floorID == OrderMgr.floorID)
            yield return RegainHouseMgr.mGetFloorIDdata((n > 0 ? n - 1 : n == -1 ? 1 : n + 1).ToString(), type);
    }
    /// <summary>
    //拿去除楼层后的stirngHouse信息，添加上新加的楼层信息
    /// </summary>
    /// <param name="floorID"></param>
    /// <param name="orderOther"></param>
    /// <returns></returns>
    public static string mTogtherHouseData(string floorID, string orderOther)
    {
        // With no layer data there is nothing to merge, and the string is returned unchanged.
        if (RegainHouseMgr.Floor_hpoint_List.Count == 0)
            return orderOther;
        // This drops the last character, expected to be the closing brace, so members can be
        // appended and the brace restored. For example, {"a":1} plus an unsaved key FloorLayer2
        // with value {...} becomes {"a":1,"FloorLayer2":{...}}.
        orderOther = orderOther.Remove(orderOther.Length - 1);
        JsonData jd = RegainHouseMgr.Floor_hpoint_List[0];
        foreach (string key in jd.Keys)
        {
            // Layers already present in FloorLayerHouseData are skipped; only the missing ones are
            // appended.
            if (OrderMgr.FloorLayerHouseData.ContainsKey(key)) continue;
            orderOther = orderOther + "," + '"' + key + '"' + ':' + jd[key].ToJson();
        }
        orderOther += "}";
        return orderOther;
    }
    /// <summary>
    /// json格式的商品信息
    /// </summary>
    /// <param name="orderGood"></param>
    /// <param name="good_id"></param>
    /// <param name="goodsDetail"></param>
    /// <param name="k"></param>
    /// <param name="num"></param>
    /// <param name="bl"></param>
    /// <returns></returns>
    private static string mSample(string orderGood, string good_id, JsonData goodsDetail, int k, string num, ref bool bl)
    {
        // orderGood is a ';'-separated list of records of the form id|count|[details]. Each record
        // needs at least three '|' fields, or str[2] throws.
        string[] strArr = orderGood.Split(';');
        string nstr = string.Empty;
        string valueNum = string.Empty;
        for (int i = 0; i < strArr.Length; i++)
        {
            string[] str = strArr[i].Split('|');
            string str1 = str[2].Replace("[", string.Empty);
            str1 = str1.Replace("]", string.Empty);

            // The first record whose id equals good_id sets the ref flag bl, which lets the caller
            // see that a match happened, and ends the scan.
            if (good_id == str[0])
            {
                bl = true;
                valueNum = (int.Parse(str[1]) + int.Parse(num)).ToString();

                string addstr = mAddData(orderGood, goodsDetail, k);
                addstr = addstr.Remove(addstr.Length - 1);

                //赋值
                str1 = str1 + "," + addstr;

                nstr = str1;
                JsonData strData = JsonMapper.ToObject(nstr);
                //以及数量
                valueNum = (strData.Count / 10f).ToString();
                break;

            }
            if (i != (strArr.Length - 1))
                orderGood = strArr[i] + ';';

        }
        // A record is rebuilt in id|count|[details] form and appended only when a match was found.
        if (bl)
        {
            CommonUtils.SetErrorLog("good_id========这里的valueNum值有问题 nstr也有问题" + good_id);
            nstr = good_id + "|" + valueNum + "|[" + nstr;
            orderGood = orderGood + nstr + "]";
        }

        return orderGood;
    }

    /// <summary>
    /// 【代码修改】：改
    /// </summary>
    /// <param name="floorID"></param>
    /// <param name="orderGood"></param>
    /// <returns></returns>
    public static string mTogtherGoodsData(string floorID, string orderGood)
    {
        //加上恢复的、这次没保存过的楼层的商品
        for (int i = 0; i < RegainHouseMgr.Floor_goods_List.Count; i++)
        {
            JsonData jd1 = RegainHouseMgr.Floor_goods_List[i];
            for (int l = 0; l < jd1.Count; l++)
            {
                //商品中的详细信息
                JsonData jd2 = JsonMapper.ToObject(jd1[l]["goods_detail"].ToString());
                for (int h = 0; h < jd2.Count; h++)
                {
                    // Each unsaved detail becomes its own record with count 1. For example, an
                    // empty orderGood, goods_id 12 and a FloorLayer3 detail absent from
                    // FloorLayerHouseData give 12|1|[{...}]; a second such detail appends
                    // ;12|1|[{...}].
                    if (jd2[h].ToJson().Contains("FloorLayer") && !OrderMgr.FloorLayerHouseData.ContainsKey(jd2[h]["FloorLayer"].ToString()))
                        orderGood += (orderGood.Length == 0 ? string.Empty : ";") + jd1[l]["goods_id"] + "|1|[" + jd2[h].ToJson() + "]";
                }
            }
        }
        return orderGood;
    }
    /// <summary>
    /// 修改添加字符串方法2017-1-20 代表之前的
    /// </summary>
    /// <param name="orderGood">订单</param>
    /// <param name="goodsDetail">商品路程</param>
    /// <param name="k">k</param>
    /// <returns></returns>
    private static string mAddData(string orderGood, JsonData goodsDetail, int k)
    {
        // Every value is written as a quoted string, and src, layer, width, height, length,
        // floorTexIndex and floorTexTiledType are always empty. The text ends with "}," so objects
        // can be joined, and callers strip that trailing comma.
        string addstr = "{" + '"' + "px" + '"' + ':' + '"' + goodsDetail[k]["px"] + '"' + ',' +
                                           '"' + "py" + '"' + ':' + '"' + goodsDetail[k]["py"] + '"' + ',' +
                                           '"' + "pz" + '"' + ':' + '"' + goodsDetail[k]["pz"] + '"' + ',' +
                                           '"' + "rx" + '"' + ':' + '"' + goodsDetail[k]["rx"] + '"' + ',' +
                                           '"' + "ry" + '"' + ':' + '"' + goodsDetail[k]["ry"] + '"' + ',' +
                                           '"' + "rz" + '"' + ':' + '"' + goodsDetail[k]["rz"] + '"' + ',' +
                                           '"' + "sx" + '"' + ':' + '"' + goodsDetail[k]["sx"] + '"' + ',' +
                                           '"' + "sy" + '"' + ':' + '"' + goodsDetail[k]["sy"] + '"' + ',' +
                                           '"' + "sz" + '"' + ':' + '"' + goodsDetail[k]["sz"] + '"' + ',' +
                                           '"' + "src" + '"' + ':' + '"' + string.Empty + '"' + ',' +
                                           '"' + "layer" + '"' + ':' + '"' + string.Empty + '"' + ',' +
                                           '"' + "face" + '"' + ':' + '"' + goodsDetail[k]["face"] + '"' + ',' +
                                           '"' + "width" + '"' + ':' + '"' + string.Empty + '"' + ',' +
                                           '"' + "height" + '"' + ':' + '"' + string.Empty + '"' + ',' +
                                           '"' + "length" + '"' + ':' + '"' + string.Empty + '"' + ',' +
                                           '"' + "qiangID" + '"' + ':' + '"' + goodsDetail[k]["qiangID"] + '"' + ',' +
                                           '"' + "type" + '"' + ':' + '"' + goodsDetail[k]["type"] + '"' + ',' +
                                           '"' + "floorTexIndex" + '"' + ':' + '"' + string.Empty + '"' + ',' +
                                           '"' + "floorTexTiledType" + '"' + ':' + '"' + string.Empty + '"' + ',' +
                                           '"' + "FloorLayer" + '"' + ':' + '"' + goodsDetail[k]["FloorLayer"] + '"' + "},";
        return addstr;
    }
}
public class AllLayerInfo
{
    public int num;
    public int k;
    public JsonData goodsDetail;
}
public class Define
{
    public enum SelectStatus
    {
        Empty,      //没有选择模型
        Board,      //选择板件模型
        Closet,     //选择柜子模型
    }

    public enum DefaultType
    {
        none,       //没有传stype值
        YiGui,      //衣柜(ok)
        YiZhuang,   //衣妆(ok)
        XiTong,     //吸筒(ok)
        Floor,      //地板
        Wall,       //墙壁
        ChuGui,     //厨柜
        MVR         //情景
    }

    public static DefaultType defType;
    /// <summary>
    /// This starts as Closet rather than Empty, so code that reads it before any selection sees a
    /// closet selected.
    /// </summary>
    public static SelectStatus selectModel = SelectStatus.Closet;
}
