/*
 * Replaces the selected placeholder cube (MBaseEvent.Instane.CubeObj) with a model downloaded by
 * name, as a chain of coroutines. TiHuanModel saves the cube's pose and hides the cube. LoadModlel
 * fetches the goods JSON. LoadM downloads the bundle while showing a progress bar. DecryptBundls
 * decrypts and instantiates the model, places it, names it, registers it in
 * DataMgr.AllModelInfoList and records it in history. Because the class is not a MonoBehaviour,
 * every stage is started through SystemEvt.StartCoroutineAction. CubeObj is read again in the last
 * stage, so it must still point to the same cube. A failed stage ends the chain silently and the
 * cube stays hidden.
 */
using System.Collections;
using DG.Tweening;
using LitJson;
using script.common;
using UnityEngine;
using UnityEngine.Networking;

public class ModelTiHuan
{
    /// <summary>
    /// Single shared instance; the private constructor stops any other from being created.
    /// </summary>
    public static readonly ModelTiHuan instance = new ModelTiHuan();

    private ModelTiHuan() { }

    public void TiHuanModel(string name)
    {
        // Does nothing when no cube is selected; the pose is read before the cube is deactivated.
        if (MBaseEvent.Instane.CubeObj)
        {
            //记住Cube位置
            Vector3 Pos = MBaseEvent.Instane.CubeObj.transform.position;
            Vector3 Angle = MBaseEvent.Instane.CubeObj.transform.eulerAngles;
            //关闭Cube
            MBaseEvent.Instane.CubeObj.SetActive(false);
            SystemEvt.StartCoroutineAction(LoadModlel(Pos, Angle, name));
        }
    }

    //加载物品数据
    IEnumerator LoadModlel(Vector3 position, Vector3 anagle, string name)
    {
        // The name is appended to the goods_info URL as it is, with no escaping.
        string path = IUrl.goods_info + name;
        WWW w_Down = new WWW(path);
        yield return w_Down;
        if (w_Down.isDone && w_Down.error == null)
        {
            JsonData json = JsonMapper.ToObject(w_Down.text);
            // Only a "code" of "200" continues the chain; any other value stops it without a
            // message.
            if (json["code"].ToString() == "200")
            {
                string Url2 = string.Empty;
                Url2 = (string)json["data"]["pc"];
                SystemEvt.StartCoroutineAction(LoadM(Url2, position, anagle, json));
            }
        }
        w_Down.Dispose();
    }

    IEnumerator LoadM(string url, Vector3 position, Vector3 anagle, JsonData json)
    {
        WWW wwwdown = new WWW(url);
        // The progress bar is keyed by data.id; int.Parse throws if the id is not an integer.
        GameObject Prog_InitPre = CommonUtils.LoadProgressbar(int.Parse(json["data"]["id"].ToString()),json["data"]["id"].ToString(), "0");
        // Runs once per frame while downloading. The bar sits at the cube's x and z at floor
        // height, and child 0 has its y scale set to progress, e.g. 0.4 at 40%.
        while (!wwwdown.isDone)
        {
            yield return new WaitForEndOfFrame();
            if (Prog_InitPre != null)
            {
                Prog_InitPre.SetActive(true);
                Prog_InitPre.transform.position = new Vector3(position.x, 0, position.z);
                Prog_InitPre.transform.GetChild(0).localScale = new Vector3(1, wwwdown.progress, 1);
            }
        }
        yield return wwwdown;
        if (wwwdown.isDone && wwwdown.error == null)
        {
            if (Prog_InitPre)
            {
                Object.Destroy(Prog_InitPre);
            }
            SystemEvt.StartCoroutineAction(DecryptBundls(wwwdown, position, anagle, json));
        }
        else
        {
            if (Prog_InitPre)
            {
                Object.Destroy(Prog_InitPre);
            }
            wwwdown.Dispose();
        }
    }

    IEnumerator DecryptBundls(WWW www, Vector3 position, Vector3 anagle, JsonData json)
    {
        //AB包字节码解密
        byte[] data = www.bytes;
        www.Dispose();
        // The whole download is AES-decrypted with CommData.key before Unity can read it as an
        // AssetBundle.
        byte[] decryptedData = AESEncryption.AESDecrypt(data, CommData.key);
        AssetBundleCreateRequest acr = AssetBundle.LoadFromMemoryAsync(decryptedData);
        yield return acr;
        AssetBundle bundle = acr.assetBundle;
        if (bundle != null)
        {
            // Loads the bundle's main asset by its name as a GameObject.
            AssetBundleRequest abq = bundle.LoadAssetAsync(bundle.mainAsset.name, typeof(GameObject));
            yield return abq;
            GameObject tempGame = Object.Instantiate<Object>(abq.asset) as GameObject;


            // Unload(false) frees the bundle but keeps the instantiated object and the assets
            // already loaded.
            bundle.Unload(false);
            if (!tempGame.GetComponent<MeshFilter>())
            {
                tempGame.AddComponent<MeshFilter>();
            }

            if (tempGame.GetComponent<Collider>())
            {
                Object.Destroy(tempGame.GetComponent<Collider>());
            }
            // Reassigned because ResetCenterPosition returns the object to use from here on.
            tempGame = AxisConversion.ResetCenterPosition(tempGame, json["data"]["layer"].ToString());
            tempGame.transform.SetParent(ShareFunction.CreateModelParent());
            tempGame.transform.position = position;
            tempGame.transform.eulerAngles = anagle;

            //当前物品基本信息
            CurrentGoodInfo info = new CurrentGoodInfo();
            // Needs a BoxCollider on the object returned above; .size throws if there is none.
            info.size = tempGame.GetComponent<BoxCollider>().size;
            info.json = json["data"];
            // The category comes from the cube's ModelInfo, not from the downloaded JSON.
            info.type = MBaseEvent.Instane.CubeObj.GetComponent<ModelInfo>().info.type;
            //加载透明误差补充图层
            yield return DownAssetController.LoadImage(json["data"]["img"].ToString(), info, tempGame);

            string ochildname = MBaseEvent.Instane.CubeObj.name;

            // Takes the part of the cube name after the first '&'; throws if the name has no '&'.
            ochildname = ochildname.Split('&')[1];



            tempGame.name = ShareFunction.GetGUID() + "&" + json["data"]["id"].ToString();
            tempGame.tag = "model";

            // Example: cube "g&12-a-b" gives "12-a-b", which splits into ["12","a","b"], so the
            // model becomes "guid&id-a-b" on layer Jiaju_wall. This needs at least three parts.
            if (ochildname.Contains("-"))
            {
                string[] cubeChild = ochildname.Split('-');
                tempGame.name += "-" + cubeChild[1] + "-" + cubeChild[2];
                tempGame.layer = LayerMask.NameToLayer("Jiaju_wall");
            }



            DataMgr.AllModelInfoList.Remove(MBaseEvent.Instane.CubeObj);
            MBaseEvent.Instane.CubeObj.SetActive(false);


            string layer = json["data"]["layer"].ToString();
            ReceiveMessage.SetCompont(tempGame, layer);



            // The model joins AllModelInfoList only after the frame that follows SetCompont.
            yield return new WaitForEndOfFrame();
            DataMgr.AllModelInfoList.Add(tempGame);

            // Recorded as a build entry so that the history can undo it.
            HistroyRecodMgr.RecodData(tempGame.name, null, json, "1", null, tempGame.transform.position, tempGame.transform.localScale, tempGame.transform.eulerAngles, null, HistroyRecodMgr.MgrType.build);
        }

    }
}
