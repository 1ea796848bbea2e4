/*
 * Plain records that Newtonsoft fills from JSON by matching public field names to member names;
 * values are kept as strings apart from loadingMark.
 */
using System;

[SerializableAttribute]
public class ProductData
{
    public string goods_id;
    public string name;
    public string goods_no;
    public string comments;
    public string sale;
    public string grade;
    public string img;
    public string sell_price;
    public string store_nums;
    public string seller_id;

    /// <summary>
    /// GetGoodsByCate_Data sets this from "page_count", on the first product of a list only.
    /// </summary>
    public string pageCount;
    public int loadingMark;
}

[SerializableAttribute]
public class GoodsInfoByID
{
    public string id;
    public string name;
    public string goods_no;
    public string sell_price;
    public string market_price;
    public string content;
    public string img;
    public string android;
    public string ios;
    public string pc;
    public string web;
    public string store_nums;
    public string grade;
    public string up_time;
    public string weight;
    public string unit;
    public string comments;
    public string spec_arrary;
    public string seller_id;
    public string variable;
    public string may;
    public string layer;

    public int loadingMark;
}
