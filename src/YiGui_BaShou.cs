/*
 * Builds a handle-selection panel and keeps it in step with shared handle settings. CreateBshouUI
 * instantiates the prefab once and wires its buttons and toggles. The asset list loads page by
 * page: LoadBaShouAssets fetches JSON, CreatBashouBtn clones a template button for each item, and
 * LoadImage fills in each button. Clicking a button downloads item info, then LoadModel decrypts
 * and loads the asset bundle, instantiates the model and publishes it through
 * YiGuiSystem.SendHandleData. Position, style and application choices live in YiGuiSystem's static
 * fields, and each toggle change re-sends them with null model and texture slots.
 * CreateBshouUI(true) must run before any other member touches bashouUI.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using script.common;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

/// <summary>
/// 把手控制
/// </summary>
public class YiGui_BaShou
{
    /// <summary>
    /// Stays null until CreateBshouUI(true) runs; YiGui_BaShouInfo reads it on hover, so hovering
    /// before the panel exists would fail.
    /// </summary>
    public static GameObject bashouUI; // 把手UI
    /// <summary>
    /// Assigned in OpenAssetsUI; OnScriptControll and the item click handlers reach the asset panel
    /// through it, so OpenAssetsUI must run before them.
    /// </summary>
    private static Button add; // 添加
    private static InputField hInput; // h方向输入框
    private static InputField vInput; // v方向输入框

    /// <summary>
    /// With bl true, the first call builds the panel and later calls show it; with bl false, an
    /// existing panel is hidden and a missing one is left uncreated. Unity's bool test treats a
    /// destroyed object as missing, so a destroyed panel gets rebuilt.
    /// </summary>
    public static void CreateBshouUI(bool bl)
    {
        if (!bashouUI)
        {
            if (bl)
            {
                CommonUtils.SetLog("新建把手UI");
                // 创建把手主面板
                bashouUI = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load<GameObject>("YiGui/Yigui_Prefab/bashouUI"));
                UnityEngine.Resources.UnloadUnusedAssets();
                bashouUI.name = "bashouUI";
                // SetParent keeps the world position by default, so the local position and scale
                // are reset afterwards to sit the panel at its parent's origin at unit scale.
                bashouUI.transform.SetParent(CommonUtils.SetCanvas().Find("YiGuiUI/ZhengTi/fengge"));
                bashouUI.transform.localPosition = Vector3.zero;
                bashouUI.transform.localScale = Vector3.one;

                SearchAssets(bashouUI);

                // OpenAssetsUI goes first because it sets add. SetAnZhuangPosition and
                // SetAnZhuangStyle each call GetObj, which sets up the offset inputs and the
                // angTog array.
                OpenAssetsUI(bashouUI);
                ApplicationCtr(bashouUI);
                SetAnZhuangPosition(bashouUI);
                SetAnZhuangStyle(bashouUI);
                // Every time a panel is built it adds one more subscription, and from then on each
                // ReciveHandleData call runs SetInitValue against bashouUI.
                YiGuiSystem.ReciveHandleData += SetInitValue;
                // 删除控制
                DelCtr(bashouUI);

                // The detail panel starts hidden; clicking an asset button shows it and the delete
                // button hides it again.
                bashouUI.transform.Find("DownPanel").gameObject.SetActive(false);
            }
        }
        else
        {
            if (!bl) bashouUI.SetActive(false);
            else bashouUI.SetActive(true);
        }
    }

    /// <summary>
    /// 搜索资源
    /// </summary>
    private static void SearchAssets(GameObject _bashouUI)
    {
        Button searchBtn = _bashouUI.transform.Find("add/bashou_assetsUI/InputField/serch").GetComponent<Button>();
        InputField inField = _bashouUI.transform.Find("add/bashou_assetsUI/InputField").GetComponent<InputField>();
        searchBtn.onClick.AddListener(() =>
        {
            CommonUtils.SetLog("资源搜索");
            if (inField.text != String.Empty)
            {
                String text = inField.text;
            }
        });
    }

    /// <summary>
    /// 选中当前资源
    /// </summary>
    public static void SelectCurrent(Texture2D tex)
    {
        // The sprite covers the whole texture, and its pivot of Vector2.zero is the bottom-left
        // corner.
        Image img = bashouUI.transform.Find("DownPanel/style/Image").GetComponent<Image>();
        Sprite sp = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);
        img.sprite = sp;
    }
    
    /// <summary>
    /// 删除控制
    /// </summary>
    private static void DelCtr(GameObject bashouUI)
    {
        // The parameter hides the static field of the same name; the click handler uses the panel
        // passed in.
        Button btn = bashouUI.transform.Find("DownPanel/delete").GetComponent<Button>();
        btn.onClick.AddListener(() =>
        {
            // The delete event is raised only if someone subscribes, but the detail panel is
            // hidden either way.
            if (YiGuiSystem.DelCtr != null) YiGuiSystem.DelCtr();
            bashouUI.transform.Find("DownPanel").gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// 获取把手面板中的一些控件
    /// </summary>
    private static Toggle[] angTog=new Toggle[4];

    /// <summary>
    /// Acts only on transforms named "position" or "anzhuangFangshi" and ignores any other name.
    /// The offset inputs accept decimals and start at "0". Each style toggle is stored in angTog by
    /// its child index, so more than four children would overrun the four-slot array.
    /// </summary>
    private static void GetObj(Transform trans)
    {
        switch (trans.name)
        {
            case "position":
                Transform posi = trans.Find("upBtn/downbtn/downPanel");
                hInput = posi.Find("hoizontal/InputField").GetComponent<InputField>();
                vInput = posi.Find("vertical/InputField").GetComponent<InputField>();
                hInput.contentType = InputField.ContentType.DecimalNumber;
                vInput.contentType = InputField.ContentType.DecimalNumber;
                hInput.text = "0";
                vInput.text = "0";
                hInput.onEndEdit.AddListener(delegate(String data) { });
                vInput.onEndEdit.AddListener(delegate(String data) { });
                break;
            case "anzhuangFangshi":
                Transform anzhuangfs = trans.Find("upBtn/downbtn/downPanel");
                for (int i = 0; i < anzhuangfs.childCount; i++)
                {
                    // Children must be named toggle1Normal, toggle2Normal and so on, matching
                    // their index; a missing name makes GetComponent throw on null. The listener
                    // sends the state on both check and uncheck.
                    Toggle tog = anzhuangfs.Find("toggle" + (i + 1) + "Normal").GetComponent<Toggle>();
                    angTog[i] = tog;
                    tog.onValueChanged.AddListener(delegate(bool isOn)
                    {
                        if (YiGuiSystem.SendHandleData != null)
                            YiGuiSystem.SendHandleData(new object[]
                            {
                                null, null, YiGuiSystem._AnZhuangPosition, YiGuiSystem._AnZhuangStyle,
                                YiGuiSystem._ApplicationSet
                            });
                    });
                }

                break;
        }
    }

    /// <summary>
    /// 设置初始值
    /// </summary>
    private static void SetInitValue(object[] info)
    {
        // The layout follows YiGuiSystem: [1] texture and [2]..[4] the three settings; slot [0] is
        // not read here. An array shorter than five, or a wrong or null value in an enum slot,
        // throws during the cast.
        Texture2D tex = (Texture2D) info[1];
        YiGuiSystem._AnZhuangPosition = (YiGuiSystem.AnZhuangPosition) info[2];
        YiGuiSystem._AnZhuangStyle = (YiGuiSystem.AnZhuangStyle) info[3];
        YiGuiSystem._ApplicationSet = (YiGuiSystem.ApplicationSet) info[4];
        // Setting a toggle's isOn fires its onValueChanged listeners when the value actually
        // changes. So applying received settings can make the position or style handlers call
        // SendHandleData again.
        Initpostion();
        InitAzstyle();
        Transform img = bashouUI.transform.Find("DownPanel/style/Image");
        // A null texture clears the preview image rather than keeping the previous sprite.
        if (bashouUI && tex != null)
        {
            Sprite sp = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);
            (img).GetComponent<Image>().sprite = sp;
        }
        else if (bashouUI && tex == null)
        {
            (img).GetComponent<Image>().sprite = null;
        }

        if (angTog.Length == 0)
        {
            return;
        }

        // Horizontal checks the first collected style toggle and Vertical the second.
        switch (YiGuiSystem._AnZhuangStyle)
        {
            case YiGuiSystem.AnZhuangStyle.Horizontal:
                angTog[0].isOn = true;
                break;
            case YiGuiSystem.AnZhuangStyle.Vertical:
                angTog[1].isOn = true;
                break;
        }
        
    }

    /// <summary>
    /// 初始化安装方式
    /// </summary>
    private static void InitAzstyle()
    {
        // The toggle names leftNoraml and rightNormal are matched as they are spelled in the
        // hierarchy; the two are set opposite to each other.
        Transform ts = bashouUI.transform.Find("DownPanel/anzhuangFangshi");
        switch (YiGuiSystem._AnZhuangStyle)
        {
            case YiGuiSystem.AnZhuangStyle.Horizontal:
                ts.Find("leftNoraml").GetComponent<Toggle>().isOn = true;
                ts.Find("rightNormal").GetComponent<Toggle>().isOn = false;
                break;
            case YiGuiSystem.AnZhuangStyle.Vertical:
                ts.Find("rightNormal").GetComponent<Toggle>().isOn = true;
                ts.Find("leftNoraml").GetComponent<Toggle>().isOn = false;
                break;
        }
    }

    /// <summary>
    /// 初始化安装位置
    /// </summary>
    private static void Initpostion()
    {
        // Grid children are named "0" to "8", running from LeftUp clockwise round the edge with
        // Center last. This differs from the enum's own order, so the mapping goes through this
        // switch; for example RightDown gives "4". GetPositionOfAz does the reverse.
        String tname = null;
        Transform tf = bashouUI.transform.Find("DownPanel/position/gridContent");
        switch (YiGuiSystem._AnZhuangPosition)
        {
            case YiGuiSystem.AnZhuangPosition.LeftUp:
                tname = "0";
                break;
            case YiGuiSystem.AnZhuangPosition.Up:
                tname = "1";
                break;
            case YiGuiSystem.AnZhuangPosition.RightUp:
                tname = "2";
                break;
            case YiGuiSystem.AnZhuangPosition.Right:
                tname = "3";
                break;
            case YiGuiSystem.AnZhuangPosition.RightDown:
                tname = "4";
                break;
            case YiGuiSystem.AnZhuangPosition.Down:
                tname = "5";
                break;
            case YiGuiSystem.AnZhuangPosition.LeftDown:
                tname = "6";
                break;
            case YiGuiSystem.AnZhuangPosition.Left:
                tname = "7";
                break;
            case YiGuiSystem.AnZhuangPosition.Center:
                tname = "8";
                break;
        }

        SetTog(tname, tf);
    }

    /// <summary>
    /// Checks the named child, then unchecks every other child explicitly, so it doesn't need a
    /// ToggleGroup. Every child must have a Toggle.
    /// </summary>
    private static void SetTog(String name, Transform trans)
    {
        ((trans.Find(name)).GetComponent<Toggle>()).isOn = true;
        for (int i = 0; i < trans.childCount; i++)
        {
            if (trans.GetChild(i).name != name)
                (trans.GetChild(i).GetComponent<Toggle>()).isOn = false;
        }
    }
    /// <summary>
    /// 打开资源面板
    /// </summary>
    private static void OpenAssetsUI(GameObject obj)
    {
        // 打开开关
        add = obj.transform.Find("add").GetComponent<Button>();
        // The asset panel sits under the add button; its Content holds a hidden template named
        // bashouBtn and the cloned item buttons.
        Transform bashou_assetsUI = add.transform.Find("bashou_assetsUI");
        Transform bs_content = bashou_assetsUI.Find("assetUI/Viewport/Content");
        // Starting a drag on the vertical scrollbar calls OnScriptControll to load the next page.
        Scrollbar scrollbar = bashou_assetsUI.Find("assetUI/Scrollbar Vertical").GetComponent<Scrollbar>();
        add.onClick.AddListener(() =>
        {
            CommonUtils.SetLog("打开资源加载面板并加载资源");
            bashou_assetsUI.gameObject.SetActive(true);
            // On first open Content holds only the template, so it loads page one. After that, for
            // example 10 items plus the template gives childCount 11, and reopening doesn't
            // request again.
            if (bs_content.childCount > 1) return;
            SystemEvt.StartCoroutineAction(LoadBaShouAssets(bashou_assetsUI, bs_content));
        });
        // 分页加载事件
        ShareFunction.EventSelf(scrollbar.gameObject, EventTriggerType.BeginDrag, OnScriptControll);
    }

    // 当前页数
    private static int currentPage = 1;
    // 总页数
    private static int totalPage = 0;
    // 计算你添加的资源高度,为后面滑动条的范围做准备
    private static float height = 0;

    /// <summary>
    /// 实现把手中的资源加载
    /// </summary>
    public static void OnScriptControll(BaseEventData data)
    {
        // The page number goes up before the check. Example: with totalPage 3 and currentPage 3,
        // it becomes 4, fails the check and is set back to 3, so nothing loads.
        currentPage++;
        if (currentPage <= totalPage)
        {
            CommonUtils.SetLog("断点加载资源");
            Transform bashou_assetsUI = add.transform.Find("bashou_assetsUI");
            Transform bs_content = bashou_assetsUI.Find("assetUI/Viewport/Content");
            // Records Content's height before new rows are added; CreatBashouBtn adds this to the
            // new layout height so earlier pages stay visible.
            height = bs_content.GetComponent<RectTransform>().rect.height;
            SystemEvt.StartCoroutineAction(LoadBaShouAssets(bashou_assetsUI, bs_content));
        }
        else
        {
            currentPage = totalPage;
        }
    }

    /// <summary>
    /// 加载模型
    /// </summary>
    private static IEnumerator LoadBaShouAssets(Transform bashou_assetsUI, Transform bs_content)
    {
        // 初始化状态
        if (currentPage == 1) InitMgr();
        // The request URL is IUrl.goods_by_cate, a fixed category fragment and the current page
        // number.
        String url = IUrl.goods_by_cate + "199&curpage=" + currentPage;
        WWW www = new WWW(url);
        yield return www;
        CommonUtils.SetLog("把手==" + www.text);
        // On a network error or a code other than "200", nothing is built and totalPage keeps its
        // previous value.
        if (www.isDone && www.error == null)
        {
            JsonData json = JsonMapper.ToObject(www.text);
            if (json["code"].ToString() == "200")
            {
                JsonData data = json["data"];
                // int.Parse throws if page_count isn't numeric text.
                totalPage = int.Parse(data["page_count"].ToString());
                yield return ReadBashouFile(data, bashou_assetsUI, bs_content);
            }
        }
    }

    /// <summary>
    /// 初始化状态管理
    /// </summary>
    private static void InitMgr()
    {
        // 安装位置
        YiGuiSystem._AnZhuangPosition = YiGuiSystem.AnZhuangPosition.Center;
        // 安装方式
        YiGuiSystem._AnZhuangStyle = YiGuiSystem.AnZhuangStyle.Vertical;
    }

    private static IEnumerator ReadBashouFile(JsonData data, Transform bashou_assetsUI, Transform bs_content)
    {
        // Uses data.Count - 1 positional entries, leaving out the last entry of data. For 11
        // entries it makes buttons "0" to "9" and starts ten image loads, which run side by side
        // without being awaited.
        yield return CreatBashouBtn(bs_content, data.Count - 1);
        for (int i = 0; i < data.Count - 1; i++)
        {
            SystemEvt.StartCoroutineAction(LoadImage(i, data, bs_content));
        }
    }

    /// <summary>
    /// 加载image
    /// </summary>
    private static IEnumerator LoadImage(int i, JsonData data, Transform bs_content)
    {
        String goods_id = data[i]["goods_id"].ToString();
        String imgUrl = data[i]["img"].ToString();
        String name = data[i]["name"].ToString();
        WWW www = new WWW(imgUrl);
        yield return www;
        Texture2D texture = www.texture;
        // The button is found by its index name and then renamed to goods_id. This frees the index
        // names for the next page's clones and gives the click handler the id it downloads by.
        Button child = bs_content.Find(i.ToString()).GetComponent<Button>();
        child.name = goods_id;
        child.transform.Find("Image").GetComponent<RawImage>().texture = texture;
        child.transform.Find("Text").GetComponent<Text>().text = name;
        // Size is stored as Vector3.zero, so the hover detail always shows 0(mm) for each
        // dimension.
        child.gameObject.AddComponent<YiGui_BaShouInfo>().list = new object[] {texture, name, Vector3.zero};
        child.onClick.AddListener(() =>
        {
            // A click shows the detail and application panels, previews the texture and starts the
            // model download using the goods_id name.
            bashouUI.transform.Find("DownPanel").gameObject.SetActive(true);
            add.transform.Find("bashou_assetsUI/ApplicationSet").gameObject.SetActive(true);
            Texture2D tex = child.transform.Find("Image").GetComponent<RawImage>().texture as Texture2D;
            SelectCurrent(tex);
           SystemEvt.StartCoroutineAction(DownBashouAssets(child.name,tex));
        });
    }

    /// <summary>
    /// 下载模型资源
    /// </summary>
    private static IEnumerator DownBashouAssets(String bashouID,Texture2D tex)
    {
        CommonUtils.SetLog("下载把手模型");
        // If the response data has no "pc" key, the coroutine stops and no model is loaded.
        String src = IUrl.goods_info + bashouID;
        WWW www = new WWW(src);
        yield return www;
        if (www.isDone && www.error == null)
        {
            JsonData json = JsonMapper.ToObject(www.text);
            if (json["code"].ToString() == "200")
            {
                String url = null;
                if (!ReadJSON.ContainsKey(json["data"], "pc")) yield break;
                url = json["data"]["pc"].ToString();
                SystemEvt.StartCoroutineAction(LoadModel(url,tex));
            }
        }
    }

    /// <summary>
    /// 获取到模型的url开始加载模型
    /// </summary>
    private static IEnumerator LoadModel(String url,Texture2D tex)
    {
        WWW www = new WWW(url);
        yield return www;
        if (www.isDone && www.error == null)
        {
            byte[] data = www.bytes;
            // The bytes are decrypted with AESDecrypt and CommData.key before being read as an
            // asset bundle from memory.
            byte[] decryptedData = AESEncryption.AESDecrypt(data, CommData.key);
            AssetBundleCreateRequest acr = AssetBundle.LoadFromMemoryAsync(decryptedData);
            yield return acr;
            AssetBundle bundle = acr.assetBundle;
            if (bundle != null)
            {
                // Loads the bundle's main asset as a GameObject. Unload(false) then frees the
                // bundle while keeping the instantiated model.
                AssetBundleRequest assetBundleRequest = bundle.LoadAssetAsync(bundle.mainAsset.name, typeof(GameObject));
                yield return assetBundleRequest;
                GameObject obj = UnityEngine.Object.Instantiate(assetBundleRequest.asset) as GameObject;
                bundle.Unload(false);
                
                // The model is placed at the world origin at unit scale.
                obj.transform.position = Vector3.zero;
                obj.transform.localScale = Vector3.one;
                obj.transform.Rotate(Vector3.zero);
                // Strips Unity's seven-character clone suffix, so "Handle(Clone)" becomes
                // "Handle".
                if (obj.name.Contains("(Clone)")) obj.name = obj.name.Substring(0, obj.name.Length - 7);
                // This is the only send that fills all five slots, model and texture included.
                if(YiGuiSystem.SendHandleData!=null)YiGuiSystem.SendHandleData(new object[]{obj,tex,YiGuiSystem._AnZhuangPosition,YiGuiSystem._AnZhuangStyle,YiGuiSystem._ApplicationSet});
            }
        }
    }

    /// <summary>
    /// 动态创建按钮
    /// </summary>
    private static IEnumerator CreatBashouBtn(Transform bs_content, int count)
    {
        // The template is kept inactive, so clones come out inactive and are switched on below.
        GameObject bashouBtn = bs_content.transform.Find("bashouBtn").gameObject;
        bashouBtn.SetActive(false);
        // 设置Content容器的宽高
        ShareFunction.SetGridContentLayoutValue(bs_content.gameObject, count, 1);
        Vector2 size = bs_content.GetComponent<RectTransform>().rect.size;
        // After paging, Content's height becomes the earlier height plus the new layout height;
        // for example 400 + 200 gives 600.
        if (!height.Equals(0))
        {
            (bs_content.GetComponent<RectTransform>()).sizeDelta = new Vector2(size.x, height + size.y);
        }

        for (int i = 0; i < count; i++)
        {
            GameObject btnClone = GameObject.Instantiate(bashouBtn);
            btnClone.transform.SetParent(bs_content);
            // 设置坐标信息
            btnClone.transform.localPosition = Vector3.zero;
            btnClone.transform.localScale = Vector3.one;
            // The index name is what LoadImage uses to find this clone.
            btnClone.name = i.ToString();
            btnClone.SetActive(true);
        }

        yield return true;
    }

    /// <summary>
    /// 设置安装位置
    /// </summary>
    private static void SetAnZhuangPosition(GameObject bashouUI)
    {
        // GetObj receives the parent named "position". Each listener acts only when its toggle
        // turns on, so the uncheck of the previously selected toggle sends nothing.
        Transform t = bashouUI.transform.Find("DownPanel/position/gridContent");
        GetObj(t.parent);
        Toggle[] togs = t.GetComponentsInChildren<Toggle>();
        for (int i = 0; i < togs.Length; i++)
        {
            Toggle _tog = togs[i];
            _tog.onValueChanged.AddListener(delegate(bool isOn)
            {
                if (_tog.isOn)
                {
                    GetPositionOfAz(_tog);
                }
            });
        }
    }

    /// <summary>
    /// A name outside "0" to "8" leaves the position unchanged, but the current state is still
    /// sent.
    /// </summary>
    private static void GetPositionOfAz(Toggle tog)
    {
        CommonUtils.SetLog("安装位置==" + tog.name);
        switch (tog.name)
        {
            case "0":
                YiGuiSystem._AnZhuangPosition = YiGuiSystem.AnZhuangPosition.LeftUp;
                break;
            case "1":
                YiGuiSystem._AnZhuangPosition = YiGuiSystem.AnZhuangPosition.Up;
                break;
            case "2":
                YiGuiSystem._AnZhuangPosition = YiGuiSystem.AnZhuangPosition.RightUp;
                break;
            case "3":
                YiGuiSystem._AnZhuangPosition = YiGuiSystem.AnZhuangPosition.Right;
                break;
            case "4":
                YiGuiSystem._AnZhuangPosition = YiGuiSystem.AnZhuangPosition.RightDown;
                break;
            case "5":
                YiGuiSystem._AnZhuangPosition = YiGuiSystem.AnZhuangPosition.Down;
                break;
            case "6":
                YiGuiSystem._AnZhuangPosition = YiGuiSystem.AnZhuangPosition.LeftDown;
                break;
            case "7":
                YiGuiSystem._AnZhuangPosition = YiGuiSystem.AnZhuangPosition.Left;
                break;
            case "8":
                YiGuiSystem._AnZhuangPosition = YiGuiSystem.AnZhuangPosition.Center;
                break;
        }

        if (YiGuiSystem.SendHandleData != null)
            YiGuiSystem.SendHandleData(new object[]
            {
                null, null, YiGuiSystem._AnZhuangPosition, YiGuiSystem._AnZhuangStyle, YiGuiSystem._ApplicationSet
            });
    }

    /// <summary>
    /// 设置安装方式
    /// </summary>
    private static void SetAnZhuangStyle(GameObject bashouUI)
    {
        // GetComponentsInChildren covers every Toggle below t, including those GetObj stored in
        // angTog, so those get this listener as well.
        Transform t = bashouUI.transform.Find("DownPanel/anzhuangFangshi");
        GetObj(t);
        Toggle[] togs = t.GetComponentsInChildren<Toggle>();
        for (int i = 0; i < togs.Length; i++)
        {
            Toggle _tog = togs[i];
            _tog.onValueChanged.AddListener(delegate(bool isOn)
            {
                if (_tog.isOn)
                {
                    GetAzfangshi(_tog);
                }
            });
        }
    }

    /// <summary>
    /// A name other than these two leaves the style unchanged but still sends.
    /// </summary>
    private static void GetAzfangshi(Toggle tog)
    {
        CommonUtils.SetLog("安装方式" + tog.name);
        switch (tog.name)
        {
            case "leftNoraml":
                YiGuiSystem._AnZhuangStyle = YiGuiSystem.AnZhuangStyle.Horizontal;
                break;
            case "rightNormal":
                YiGuiSystem._AnZhuangStyle = YiGuiSystem.AnZhuangStyle.Vertical;
                break;
        }

        if (YiGuiSystem.SendHandleData != null)
            YiGuiSystem.SendHandleData(new object[]
            {
                null, null, YiGuiSystem._AnZhuangPosition, YiGuiSystem._AnZhuangStyle, YiGuiSystem._ApplicationSet
            });
    }

    /// <summary>
    /// 应用控制
    /// </summary>
    public static void ApplicationCtr(GameObject _bashouUI)
    {
        // Each of the three toggles, when turned on, sets the application scope and sends the full
        // current state; turning one off does nothing.
        String[] childName = new string[] { "quanju", "zhenggui", "dangqian" };//全局，整柜，当前
        Transform t = _bashouUI.transform.Find("add/bashou_assetsUI/ApplicationSet/GameObject");
        for (int i = 0; i < childName.Length; i++)
        {
            Toggle tog=t.Find(childName[i]).GetComponent<Toggle>();
            tog.onValueChanged.AddListener(delegate (bool isOn)
            {
                if (tog.isOn)
                {
                    CommonUtils.SetLog("把手应用设置");
                    switch (tog.name)
                    {
                        case "quanju":
                            YiGuiSystem._ApplicationSet = YiGuiSystem.ApplicationSet.All;
                            break;
                        case "zhenggui":
                            YiGuiSystem._ApplicationSet = YiGuiSystem.ApplicationSet.ZhengGui;
                            break;
                        case "dangqian":
                            YiGuiSystem._ApplicationSet = YiGuiSystem.ApplicationSet.Dangqian;
                            break;
                    }

                    if (YiGuiSystem.SendHandleData != null)
                        YiGuiSystem.SendHandleData(new object[]
                        {
                            null,null,YiGuiSystem._AnZhuangPosition,YiGuiSystem._AnZhuangStyle,YiGuiSystem._ApplicationSet
                    });
                }
            });
        }
    }
}

/// <summary>
/// Shows a detail box while the pointer is over an asset button. list holds [0] texture, [1] name
/// and [2] a Vector3 size shown in millimetres.
/// </summary>
public class YiGui_BaShouInfo : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public object[] list;

    public void OnPointerEnter(PointerEventData data)
    {
        // A button without info shows nothing, but leaving it still hides the detail box.
        if (list == null) return;
        Transform t = YiGui_BaShou.bashouUI.transform.Find("add/detail");
        t.gameObject.SetActive(true);
        t.Find("tex").GetComponent<RawImage>().texture = (Texture2D) list[0];
        t.Find("Name").GetComponent<Text>().text = (String) list[1];
        t.Find("info/size/Text0").GetComponent<Text>().text = ((Vector3) list[2]).x + "(mm)";
        t.Find("info/size/Text1").GetComponent<Text>().text = ((Vector3) list[2]).y + "(mm)";
        t.Find("info/size/Text2").GetComponent<Text>().text = ((Vector3) list[2]).z + "(mm)";
    }

    public void OnPointerExit(PointerEventData data)
    {
        Transform t = YiGui_BaShou.bashouUI.transform.Find("add/detail");
        t.gameObject.SetActive(false);
    }
}



/// <summary>
/// 定义数据交换的信息处理
/// 第一个参数是Model module
/// 第二个参数是该模型的texture2d图片信息
/// 第三个参数是把手的分布位置
/// 第四个参数是把手的安装方式
/// 第五个参数是把手的应用设置
/// 由把手的UI端发送数据和结果
/// </summary>
public class YiGuiSystem
{
    // 定义把手的安装位置
    public enum AnZhuangPosition
    {
        /// <summary>
        /// The grid toggle names are mapped to these members by switches in YiGui_BaShou, not by
        /// their numeric values.
        /// </summary>
        LeftUp,
        Left,
        LeftDown,
        Up,
        Center,
        Down,
        RightUp,
        Right,
        RightDown
    }

    // 定义把手的安装方式
    public enum AnZhuangStyle
    {
        Horizontal,
        Vertical
    }

    // 定义把手的应用设置
    public enum ApplicationSet
    {
        All,
        ZhengGui,
        Dangqian
    }

    /// <summary>
    /// These are the defaults before any choice is made. Loading page one runs InitMgr, which
    /// resets position to Center and style to Vertical but leaves the application setting as it is.
    /// </summary>
    public static YiGuiSystem.AnZhuangPosition _AnZhuangPosition = YiGuiSystem.AnZhuangPosition.RightDown;
    public static YiGuiSystem.AnZhuangStyle _AnZhuangStyle = YiGuiSystem.AnZhuangStyle.Vertical;
    public static YiGuiSystem.ApplicationSet _ApplicationSet = YiGuiSystem.ApplicationSet.Dangqian;
    // 发送把手数据
    public static Action<object[]> SendHandleData;
    // 接收把手数据
    public static Action<object[]> ReciveHandleData;
    //删除把手
    public static Action DelCtr;
}
