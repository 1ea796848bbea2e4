/*
 * Turns JSON text into product records with Newtonsoft, reading only the top-level "data" member.
 * Each member value is written back to text and parsed again into the target type.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class JsonDataParser
{
    /// <summary>
    /// 解析JSON
    /// </summary>
    /// <param name="json"></param>
    public static List<ProductData> GetGoodsByCate_Data(string json)
    {
        List<ProductData> AllCateProducts = new List<ProductData>();

        var root = JsonConvert.DeserializeObject<JObject>(json);
        foreach (var item in root)
        {
            if (item.Key == "data")
            {
                var sJArray = JsonConvert.DeserializeObject<JObject>(item.Value.ToString());
                foreach (var sdata in sJArray)
                {
                    // Every member of "data" other than "page_count" is parsed as one product, in
                    // document order.
                    if (sdata.Key != "page_count")
                    {
                        ProductData data = JsonConvert.DeserializeObject<ProductData>(sdata.Value.ToString());
                        AllCateProducts.Add(data);
                    }
                    else if (sdata.Key == "page_count")
                    {
                        // The page count is stored only on the first product, and only if a
                        // product was parsed before "page_count" appeared. With no "data" member
                        // the list comes back empty.
                        if (AllCateProducts.Count > 0)
                            AllCateProducts[0].pageCount = sdata.Value.ToString();
                    }

                }
            }
        }
        return AllCateProducts;
    }


    /// <summary>
    /// 根据商品ID解析数据
    /// </summary>
    /// <param name="json"></param>
    /// <returns></returns>
    public static GoodsInfoByID GetGoodsInfoByID(string json)
    {

        GoodsInfoByID GoodsInfo = new GoodsInfoByID();
        JObject jo = JsonConvert.DeserializeObject<JObject>(json);
        foreach (var item in jo)
        {
            // Without a "data" member the method returns an empty GoodsInfoByID rather than null.
            if (item.Key == "data")
                GoodsInfo = JsonConvert.DeserializeObject<GoodsInfoByID>(item.Value.ToString());
        }

        return GoodsInfo;
    }
}
