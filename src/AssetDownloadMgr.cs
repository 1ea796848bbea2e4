/*
 * Downloads a model or a picture described by a JSON web response, using two chained coroutines
 * that run on UFrame.inst. For a model, the first step fetches the JSON text and passes it to the
 * second. The second step builds the object from the inline package data through
 * ClosetJsonMgr.ParseJsonToData, or, when that string is empty, downloads the pc URL, decrypts it
 * with CommData.key, loads it as an asset bundle and instantiates the bundle's main asset. A
 * picture follows the same two-step pattern, with the image URL of the first data entry feeding a
 * texture download. Failures are logged with UFrame.ZDebug, and in those cases the callback is not
 * called.
 */
using System.Collections;
using LitJson;
using UnityEngine;
using System.IO.Compression;

using Alchemy;

public class AssetDownloadMgr
{
    /// <summary>
    /// Receives the built object together with the caller's data argument, which is passed through
    /// unchanged.
    /// </summary>
    public delegate void LoadModelCpl(GameObject obj, object data);

    public delegate void LoadPicCpl(Texture2D pic, GameObject obj);


    /// <summary>
    /// Returns at once, and func runs on a later frame only if the whole chain succeeds, so data is
    /// how a caller can match a result to its request.
    /// </summary>
    public static void LoadModel(string url, LoadModelCpl func, object data = null)
    {
        UFrame.inst.StartCoroutine(LoadM_P1(url, func, data));
    }

    private static IEnumerator LoadM_P1(string url, LoadModelCpl func, object data)
    {
        WWW www = new WWW(url);

        yield return www;

        // An error or an unfinished request stops the chain here, with only a log line for the bad
        // url.
        if (www.isDone && www.error == null)
        {
            UFrame.inst.StartCoroutine(LoadM_P2(www.text, func, data));
        }
        else
        {
            UFrame.ZDebug(new object[] { "需要加载的 url 错误   ", url });
        }
    }

    private static IEnumerator LoadM_P2(string json, LoadModelCpl func, object data)
    {
        JsonData jsonObj = LitJson.JsonMapper.ToObject(json);
        // A code of "100" ends the load with just a log entry, and func is never called for that
        // request.
        if (jsonObj["code"].ToString() == "100")
        {
            UFrame.ZDebug(new object[] { "return code == 100" });
            yield break;
        }
        JsonData arr = jsonObj["data"]["package"];
        string m_name = jsonObj["data"]["name"].ToString();

        string layer = string.Empty;
        // layer stays empty unless the name equals this one fixed string, in which case "drawer"
        // is passed to both parsing paths.
        if(m_name == "外盖抽屉")
        {
            layer = "drawer";
        }

        // An empty package string selects the bundle download path below, and any other package
        // data builds the object directly from JSON.
        if (arr.ToString() != string.Empty)
        {
            BoxData pack = ClosetJsonMgr.ParseJsonToData(arr, m_name, layer);
            GameObject loadedObj = pack.box;
            if (func != null)
                func(loadedObj, data);
        }
        else
        {
            arr = jsonObj["data"];
            CommonUtils.SetLog("判断是否存在字段");
            if (!ReadJSON.ContainsKey(arr, "pc"))
            {
                UFrame.ZDebug ( new object[] { "加载的json 不包含 pc 平台字段" } );
                yield break;
            }

            WWW www = new WWW(arr["pc"].ToString());
            yield return www;
            if (www.error != null)
            {
                UFrame.ZDebug(new object[] { "需要加载的 url 错误   ", arr["pc"].ToString(), www.error });
                yield break;
            }

            // The bundle bytes are stored encrypted, so they have to be decrypted with the shared
            // key before AssetBundle can read them.
            byte[] newBytes = AESEncryption.AESDecrypt(www.bytes, CommData.key);
            AssetBundleCreateRequest bundle = AssetBundle.LoadFromMemoryAsync(newBytes);

            yield return bundle;

            var objRef = bundle.assetBundle.mainAsset;
            GameObject loadedObj = Object.Instantiate(objRef) as GameObject;
            loadedObj.name = objRef.name;
            ClosetJsonMgr.ParseObjToData(loadedObj, m_name, layer);
            // Unload(false) releases the bundle but leaves the instantiated object and its loaded
            // assets in place.
            bundle.assetBundle.Unload(false);
            if (func != null)
                func(loadedObj, data);
        }
    }

    public static void LoadPic(string url, GameObject obj, LoadPicCpl func)
    {
        UFrame.inst.StartCoroutine(LoadP_P1(url, obj, func));
    }

    private static IEnumerator LoadP_P1(string url, GameObject obj, LoadPicCpl func)
    {
        WWW www = new WWW(url);

        yield return www;

        if (www.isDone && www.error == null)
        {
            JsonData jsonObj = LitJson.JsonMapper.ToObject(www.text);
            if (jsonObj["code"].ToString() == "100")
            {
                UFrame.ZDebug(new object[] { "return code == 100" });
                yield break;
            }

            // Only the image field of the first element of data is used, and any further entries
            // are ignored.
            JsonData img_url = jsonObj["data"][0]["image"];
            if (img_url.ToString() != string.Empty)
            {
                UFrame.inst.StartCoroutine(LoadP_P2(img_url.ToString(), obj, func));
            }
            else
            {
                UFrame.ZDebug(new object[] { "url error" });
            }
        }
        else
        {
            UFrame.ZDebug(new object[] { "需要加载的 url 错误   ", url });
        }
    }

    private static IEnumerator LoadP_P2(string url, GameObject obj, LoadPicCpl func)
    {
        WWW www = new WWW(url);

        yield return www;

        Texture2D texture = www.texture;
        if (www.error == null && texture != null)
        {
            func(texture, obj);
        }
        else
        {
            UFrame.ZDebug(new object[] { "texture is null", url, www.error });
        }
    }
}
