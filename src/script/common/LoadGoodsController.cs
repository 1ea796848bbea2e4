/*
 * Requests a goods list, then requests it again with "&curpage=" appended. When the second
 * response's data array is not empty, it stores the given type key as a string in typeKey.
 * GoodsListData is a plain record of string fields for one goods item.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace script.common
{
    public class GoodsListData
    {
        public string _goodsId;
        public string _name;
        public string _goodsNo;
        public string _comments;
        public string _sale;
        public string _grade;
        public string _img;
        public string _sellPrice;
        public string _storeNums;
        public string _sellerId;
        public string _layerType;
        public string _createTime;
    }

    public class LoadGoodsController
    {
        //模型加载
        public static int currentSelectType = 168;
        /// <summary>
        /// currentSelectType is passed unchanged into typeKey, so its default of 168 becomes "168"
        /// after a non-empty load.
        /// </summary>
        public static string typeKey = "0";

        public LoadGoodsController()
        {
        }

        public static IEnumerator GetGoodsList(string url)
        {
            var www = new WWW(url);
            yield return www;
            CommonUtils.SetLog(www.bytes.Length + "这里相当于ReadA" + www.text);
            if (www.isDone && www.error == null)
            {
                var json = JsonMapper.ToObject(www.text);
                www.Dispose();
                var getData = json["data"];
            }

            // The follow-up request starts whether or not the first request succeeded.
            SystemEvt.StopCorouttineAction(GetGoodsList(url));

            SystemEvt.StartCoroutineAction(LoadGoods(url));
        }

        static IEnumerator LoadGoods(string url)
        {
            // The curpage parameter is appended with no value after it.
            var src = url + "&curpage=";
            var _w = new WWW(src);
            yield return _w;
            if (_w.isDone && _w.error == null)
            {
                yield return JsonList(_w.text, currentSelectType);
            }

            _w.Dispose();
            SystemEvt.StopCorouttineAction(LoadGoods(url));
        }

        //读取JSON信息
        static IEnumerator JsonList(string str, int key)
        {
            var json = JsonMapper.ToObject(str);
            var getData = json["data"];

            // An empty data array leaves typeKey as it was; the response must contain a data
            // member.
            if (getData.Count > 0)
            {
                var _list = new List<GoodsListData>();
                yield return ProductInfo(getData, _list, key);
            }

            SystemEvt.StopCorouttineAction(JsonList(str, key));
        }

        static IEnumerator ProductInfo(JsonData getData, List<GoodsListData> _list, int key)
        {
            // typeKey is written only after one yield.
            yield return true;
            typeKey = key + "";
            SystemEvt.StopCorouttineAction(ProductInfo(getData, _list, key));
        }
    }
}
