/*
 * Fetches a goods record by ID from the server, downloads its encrypted asset bundle, decrypts it,
 * instantiates the main GameObject and places it in the scene. LoadGoodInfo starts GoodInfo, which
 * reads data.may and passes the JSON to one of the platform-select methods; each of them starts
 * LoadAssets on the data.pc URL. LoadAssets shows a progress bar and creates a DowningMoveCtr
 * follower, and both share one HitInfo with DecryptAsset. DecryptAsset then uses the clicked point
 * to position the model, attaches ModelInfo through LoadImage, and records the model in DataMgr
 * and the history manager.
 */
using LitJson;
using script.common;
using script.loginRegister;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using script;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.UI;
using static script.common.SystemEvt;
using Random = UnityEngine.Random;

//全体下载控制
public class DownAssetController
{
    //资源名称为GUID
    public static GameObject Model;

    //根据模型ID和模型类型加载模型
    public static void LoadGoodInfo(int ID, string key)
    {
        // Any current selection is cleared before a new model starts loading.
        ModelSelect.UnSelect();

        // The coroutine is handed to StartCoroutineAction to be run, since this class is not a
        // MonoBehaviour.
        StartCoroutineAction.Invoke(GoodInfo(ID, key));
    }
    //下载型号信息
    public static IEnumerator GoodInfo(int ID, string key)
    {
        // The goods ID is appended to the goods_info URL, e.g. ID 57 gives goods_info + "57"; the
        // using block disposes the request when the coroutine ends.
        using (WWW www = new WWW(IUrl.goods_info + ID))
        {
        yield return www;
        //请求成功
        if (www.isDone && www.error == null)
        {
            JsonData str = JsonMapper.ToObject(www.text);
            //请求成功 几种判断
            if (str["code"].ToString() == "200")
            {
                // Without data.may nothing loads. "0" takes the image path with id 0, "1" the
                // model path with id 1, and any other value does nothing; that id only reaches
                // LoadProgressbar.
                if (!ReadJSON.ContainsKey(str["data"], "may")) yield break;
                string may = str["data"]["may"].ToString();
                if (may == "0")
                {
                    ImagePlatformSelect(str, 0,key);
                }
                else if (may == "1")
                {
                    ModelPlatformSelect(str, 1,key);
                }
            }
        }
        }
    }
    //模型平台选择
    private static void ModelPlatformSelect(JsonData json, int id,string key)
    {
        string url = null;
        // Both selectors read data.pc as the download URL.
        url = json["data"]["pc"].ToString();
        StartCoroutineAction.Invoke(LoadAssets(url, json, id,key));
    }
    //图片平台选择
    private static void ImagePlatformSelect(JsonData json, int id,string key)
    {
        string url = null;
        url = json["data"]["pc"].ToString();
        StartCoroutineAction.Invoke(LoadAssets(url, json, id,key));
    }
    //加载资源
    private static IEnumerator LoadAssets(string url, JsonData json, int id,string key)
    {
        // The layer code picks the progress bar, the follower's raycast layer and, in
        // DecryptAsset, the centring and components of the model.
        string m_layer = json["data"]["layer"].ToString();
        GameObject pBar = CommonUtils.LoadProgressbar(id,json["data"]["id"].ToString(),m_layer);
       

        // One HitInfo is shared: the follower writes the clicked point into it during the
        // download, and DecryptAsset reads it afterwards to place the model.
        HitInfo hitInfo = new HitInfo();
        //实例化预览物体
        using (WWW www = new WWW(url))
        {
            GameObject previewOvj = new GameObject("DowningMoveCtr");
            DowningMoveCtr.obj = pBar;
            previewOvj.AddComponent<DowningMoveCtr>().hitInfo = hitInfo;
            previewOvj.GetComponent<DowningMoveCtr>().layer = m_layer;
            if (pBar) pBar.SetActive(true);

            // Each frame, the bar's first child is scaled on y to the download progress, e.g.
            // progress 0.4 gives 40% height; in top view a wait cursor is shown.
            while (!www.isDone)
            {
                yield return Message_Deal.IEwaitForEndOfFrame;
                if (pBar) pBar.transform.GetChild(0).localScale = new Vector3(1, www.progress, 1);
                if(EnumList.mType == EnumList.ViewType.Top)
                {
                    MouseController.SetMouseCursor(CoordinateTrans.cursor[0], EnumList.MouseStyle.Wait);
                }
            }
            yield return www;

            //加载资产

            //请求成功
            if (www.isDone && www.error == null)
            {
                if (pBar) pBar.SetActive(false);

                // The whole decrypt and instantiate step finishes before the cursor is reset.
                yield return DecryptAsset(www, json, pBar, key,hitInfo);
                 if(EnumList.mType == EnumList.ViewType.Top)
                {
                    CoordinateTrans.mouseStyle = null;
                     MouseController.SetMouseCursor(null, EnumList.MouseStyle.None);
                }
            }
            else
            {
                // On a failed download, the bar and follower are removed and the cursor is reset,
                // so nothing is placed.
                if (pBar) pBar.SetActive(false);
                GameObject.Destroy(previewOvj);
                GameObject.Destroy(pBar);
                if(EnumList.mType == EnumList.ViewType.Top)
                {
                    CoordinateTrans.mouseStyle = null;
                    MouseController.SetMouseCursor(null, EnumList.MouseStyle.None);
                }
            }
        }

    }
    //解密资产
    private static IEnumerator DecryptAsset(WWW www, JsonData json, GameObject pBar, string type,HitInfo hitInfo)
    {
        var data = www.bytes;
        // The bytes are AES-decrypted with CommData.key before bundle loading; if the decrypted
        // bytes don't form a bundle, assetBundle is null and nothing is created.
        var decryptedData = AESEncryption.AESDecrypt(data, CommData.key); //进行解密
        var acr = AssetBundle.LoadFromMemoryAsync(decryptedData);
        yield return acr;
        var bundle = acr.assetBundle;
        if (bundle != null)
        {
            AssetBundleRequest acr2 = bundle.LoadAssetAsync<GameObject>(bundle.mainAsset.name);
            yield return acr2;
            GameObject downObj = (GameObject)MonoBehaviour.Instantiate(acr2.asset); //获取到资源进行实例化
            // Unload(false) frees the bundle but keeps the loaded asset and the instance alive.
            bundle.Unload(false);
            www.Dispose();
            www = null;
            // A MeshFilter is ensured, and the first Collider found on the root is removed.
            if (!downObj.GetComponent<MeshFilter>())
            {
                downObj.AddComponent<MeshFilter>();
            }
            if (downObj.GetComponent<Collider>())
            {
                GameObject.Destroy(downObj.GetComponent<Collider>());
            }

            hitInfo.model = downObj = hitInfo.model = downObj = AxisConversion.ResetCenterPosition(downObj, json["data"]["layer"].ToString());
            DowningMoveCtr.obj = downObj;
            downObj.transform.SetParent(ShareFunction.CreateModelParent());
            CurrentGoodInfo info = default(CurrentGoodInfo);
            // The size is read from a BoxCollider on the object returned by ResetCenterPosition.
            info.size = downObj.GetComponent<BoxCollider>().size;
            info.json = json["data"];
            info.type = type;

            //获取Logo
            yield return LoadImage(json["data"]["img"].ToString(), info, downObj);//获取图片Logo

            // The name is a fresh GUID, "&" and the goods ID, e.g. "<guid>&57", so repeated
            // placements of one item stay distinct.
            downObj.name = ShareFunction.GetGUID() + "&" + json["data"]["id"].ToString();
            // The "model" tag tells DowningMoveCtr not to destroy this object on DelDowning and
            // lets its click handler move it.
            downObj.tag = "model";
            // The model starts where the bar was left; a non-zero hitPosition means a click was
            // recorded, and only its x and z are applied, keeping the model's height.
            if (pBar != null) downObj.transform.position = pBar.transform.position;

            //判断是否满足吸附鼠标物体中心条件
            if (hitInfo.hitPosition != Vector3.zero)
            {
                downObj.transform.position = new Vector3(hitInfo.hitPosition.x, downObj.transform.position.y, hitInfo.hitPosition.z);
            }


            //赋予挂件条件
            string m_layer = json["data"]["layer"].ToString();
            ReceiveMessage.SetCompont(downObj, m_layer);

            // The bar is destroyed only after its position has been copied.
            GameObject.Destroy(pBar);

            // After one frame the model is added to the model list and recorded as a build action
            // in history.
            yield return Message_Deal.IEwaitForEndOfFrame;
            //收集
            DataMgr.AllModelInfoList.Add(downObj);
            HistroyRecodMgr.RecodData(downObj.name, null, json["data"], "1",hitInfo.face, downObj.transform.position, downObj.transform.localScale, downObj.transform.eulerAngles, type, HistroyRecodMgr.MgrType.build);
        }
    }


    #region aa

    /// <summary>
    /// Waits until SetTransPosition returns true, i.e. the left button is not held; while it is
    /// held, the object follows the ray hit at height 0.1.
    /// </summary>
    static IEnumerator  SetPosition(GameObject obj)
    {
        yield return new WaitUntil(() =>
        {
            var b = true;
            return SetTransPosition(obj) == b;
        });
    }
    static bool SetTransPosition(GameObject obj)
    {
        if (Input.GetMouseButton(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit))
            {
                    obj.transform.position = new Vector3(hit.point.x, 0.1f, hit.point.z);
                return false;
            }
            return false;
        }
        return true;
    }

    #endregion
    //加载二维图片
    public static IEnumerator LoadImage(string url, CurrentGoodInfo info, GameObject obj)
    {
        // The texture is stored only if the request succeeds, but ModelInfo is attached either
        // way.
        WWW www = new WWW(url);
        yield return www;
        if (www.isDone && www.error == null)
        {
            info.m_texture = www.texture;
        }
        obj.AddComponent<ModelInfo>().info = info;
    }
}


/// <summary>
/// Mutable record shared by DowningMoveCtr and DecryptAsset; a zero hitPosition counts as "no click
/// recorded".
/// </summary>
public class HitInfo
{
    public GameObject hitObj;
    public GameObject model;
    public Vector3 hitPosition;
    public Vector3 hitNormal;
    public string face;
}
