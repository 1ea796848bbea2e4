/*
 * Toolbox controller that acts on one selected model held in a static ProductTool. GetSelectObj
 * stores the selection, and CommonFun maps a tool name string to an action. Material replacement
 * sets up a floor plane, the camera mask and layers; Copy clones the model and records history;
 * TiHuanModel fetches goods for a category and opens the slider panel; FanZhuan mirrors the z
 * scale; XuanZhuan turns the model 90 degrees about y; ShouCang sends a collection request; Del
 * hides the model. sType keeps the last tool chosen, and CommonFun does nothing while the
 * selection is null.
 */
using LitJson;
using script.common;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;



namespace script
{
    public class OverrideModelToolPlaneController
    {
        /// <summary>
        /// The pTool property reads and writes the static _pTool, so instance.pTool and _pTool are
        /// the same slot.
        /// </summary>
        public static readonly OverrideModelToolPlaneController instance = new OverrideModelToolPlaneController();


        //记录选中对象
        private static ProductTool _pTool = new ProductTool();

        public ProductTool pTool
        {
            get
            {
                return _pTool;
            }

            set
            {
                _pTool = value;
            }
        }

        private OverrideModelToolPlaneController()
        {

        }



        public enum ToolSelect
        {
            TiHuanMaterial,
            Copy,
            TiHuanModel,
            FanZhuan,
            XuanZhuan,
            ShouCang,
            Del,
            Tip,
            None,
        }

        public static ToolSelect sType = ToolSelect.None;

        /// <summary>
        /// Holds the camera's culling mask as it was before SetCameraRenderLayer switched it to
        /// LyMgr.Mask_TiHuan.
        /// </summary>
        public static int initLayer = 0;
        public static Action<string, string> SelectType;




        /// <summary>
        /// 获取物体
        /// </summary>
        public static void GetSelectObj(GameObject obj)
        {
            // A fresh ProductTool each time, so nothing from the earlier selection carries over.
            ProductTool p = new ProductTool();
            p.current = obj;
            instance.pTool = p;
        }


        private static void SetCameraRenderLayer()
        {
            initLayer = Camera.main.cullingMask;
            Camera.main.cullingMask = LyMgr.Mask_TiHuan;
        }


        //工具箱的功能
        public static void CommonFun(string m_name, string m_type)
        {
            if (_pTool.current == null)
            {
                return;
            }
            // A name not listed here falls through with no effect and leaves sType unchanged;
            // "Tip" only sets sType.
            switch (m_name)
            {

                // 替换材质
                case "TiHuanMaterial":

                    sType = ToolSelect.TiHuanMaterial;
                    // Because BuildFloor runs before the layer pass, its plane is already a child
                    // with a MeshFilter, so ChildObjMaterialController also moves the plane to
                    // layer 13.
                    _pTool.current.GetComponent<ComebinMesheDemo>().StartInit();
                    Singleton<UIManager>.Instance.WindowState(false);
                    CommInter.OnOpenWindow(PanelName.UITihuanMaterial);
                    BuildFloor();
                    SetCameraRenderLayer();
                    MaterialTiHuanController.ChildObjMaterialController(_pTool.current);
                    break;
                //复制
                case "Copy":

                    sType = ToolSelect.Copy;
                    Copy();
                    break;
                //替换模型
                case "TiHuanModel":
                    sType = ToolSelect.TiHuanModel;
                    CommInter.OnCloseWindow(PanelName.UIProduct, true);
                    // The replace flag is set before the goods list begins to load.
                    FunctionInterFace.modelTiHuan = FunctionInterFace.ModelTiHuan.open;
                    TiHuanModel(m_type);
                    break;
                //翻转
                case "FanZhuan":

                    sType = ToolSelect.FanZhuan;
                    FanZhuan();
                    break;
                //旋转
                case "XuanZhuan":
                    sType = ToolSelect.XuanZhuan;
                    XuanZhuan();
                    break;
                //收藏
                case "ShouCang":

                    sType = ToolSelect.ShouCang;
                    // The request URL takes the login token and the model's json id, and it runs
                    // as a coroutine.
                    SystemEvt.StartCoroutineAction.Invoke(CommonUtils.OnAddCollection(string.Format(IUrl.AddMyCollection, script.loginRegister.LoginSucces.tokens, _pTool.current.GetComponent<ModelInfo>().info.json["id"])));
                    break;
                //删除   
                case "Del":
                    sType = ToolSelect.Del;
                    Del();
                    break;
                //图标展开
                case "Tip":
                    sType = ToolSelect.Tip;
                    
                    break;
            }
        }


        private static void BuildFloor()
        {
            if (_pTool.current)
            {
                Vector3 dis = _pTool.current.GetComponent<BoxCollider>().bounds.size;
                GameObject g = GameObject.CreatePrimitive(PrimitiveType.Plane);
                g.transform.SetParent(_pTool.current.transform);
                //赋予大小
                g.transform.localPosition = new Vector3(0, 0.01f, 0);
                // The Plane primitive is 10 by 10 units, so half scale makes it 5 by 5 before the
                // parent's scale applies; it sits 0.01 above the parent's origin.
                g.transform.localScale = Vector3.one / 2;
                g.transform.eulerAngles = Vector3.zero;
                g.layer = LayerMask.NameToLayer("Tihuan_material");
                if (g.GetComponent<MeshCollider>() != null)
                {
                    // Destroy takes the collider off at the end of the frame.
                    UnityEngine.Object.Destroy(g.GetComponent<MeshCollider>());
                }
                if (g.GetComponent<MeshRenderer>() != null)
                {
                     g.GetComponent<MeshRenderer>().material = Resources.Load<Material>("materials/Plane");
                }
                

                MaterialTiHuanController.plane = g;
                

            }

        }

        public static void DelMiaoBian(ToolSelect type)
        {
            // Only None clears the selection highlight; any other tool type leaves it.
            if (type == ToolSelect.None)
            {
                ModelSelect.UnSelect();
            }
        }


        /// <summary>
        /// 复制
        /// </summary>
        private static void Copy()
        {

            if (!_pTool.current) return;
            Transform raypare = _pTool.current.transform.Find("rayParent");

            if (raypare != null)
            {
                // rayParent is turned off before Instantiate, so the clone copies it inactive, and
                // the original's rayParent stays off as well.
                raypare.gameObject.SetActive(false);
            }

            GameObject model = GameObject.Instantiate(_pTool.current);
            model.transform.SetParent(_pTool.current.transform.parent);
            model.transform.position = _pTool.current.transform.position;
            model.transform.localScale = _pTool.current.transform.localScale;
            model.tag = _pTool.current.tag;
            model.layer = _pTool.current.layer;
            // The clone's name is a new GUID and the model's json id joined by "&".
            model.name = ShareFunction.GetGUID() + "&" + _pTool.current.GetComponent<ModelInfo>().info.json["id"];
            model.GetComponent<ModelInfo>().info = _pTool.current.GetComponent<ModelInfo>().info;
            // The clone is added to the global model list and recorded in history as a copy.
            DataMgr.AllModelInfoList.Add(model);
            HistroyRecode(model, HistroyRecodMgr.MgrType.copy);
        }
        /// <summary>
        /// 历史记录
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="copy"></param>
        private static void HistroyRecode(GameObject obj, HistroyRecodMgr.MgrType copy)
        {
            CommonUtils.SetLog("复制记录");
            // Position, scale and rotation come from obj, while info and type come from the
            // current selection; for a copy both carry the same info.
            Vector3 pos = obj.transform.position;
            Vector3 sclae = obj.transform.localScale;
            Vector3 eul = obj.transform.eulerAngles;
            CurrentGoodInfo info = _pTool.current.GetComponent<ModelInfo>().info;
            HistroyRecodMgr.RecodData(obj.name, null, info.json, "1", null, pos, sclae, eul, info.type, copy);
        }
        /// <summary>
        /// 模型替换
        /// </summary>
        /// <param name="m_type"></param>
        public static void TiHuanModel(string m_type)
        {
            // Category remapping: "51" and "52" become "166", "41", "42" and "43" become "165",
            // and any other code passes through unchanged.
            if (m_type == "51" || m_type == "52" )
            { 
                m_type = "166";
            }
            else if (m_type == "41" || m_type == "42" || m_type == "43")
            {
                m_type = "165";
            }
            CommData.curSpecies = m_type;
            // The request URL is the category plus the current page index of the slider panel.
            string src = IUrl.goods_by_cate + CommData.curSpecies +"&curpage="+ UICommSliderPanel.pageIndex;
            SystemEvt.StartCoroutineAction(LoadModel(src, m_type));
        }
        private static IEnumerator LoadModel(string src, string typeID)
        {

            WWW w = new WWW(src);
            yield return w;
            // Only a download with no error and a json code of "200" opens the panel; otherwise
            // nothing is shown, and the request is disposed in both cases.
            if (w.isDone && w.error == null)
            {
                JsonData donwLoadJson = JsonMapper.ToObject(w.text);
                if (donwLoadJson["code"].ToString() == "200")
                {
                    yield return CreateContain(donwLoadJson["data"].Count - 1, donwLoadJson["data"], typeID);                 
                }

            }
            w.Dispose();
        }

       


        private static IEnumerator CreateContain(int value, JsonData info, string typeID)
        {
            EnumList.m_commType = CommIngType.modelLibrary;
            CommInter.OnOpenWindow(PanelName.UICommSliderPanel, new UICommSliderPanelData(CommIngType.none, 0, 1), true, UIMain.share_panelTrans);


            // The same category remapping as TiHuanModel is applied before the species list is
            // refreshed.
            if (typeID == "51" || typeID == "52")
            {
                yield return FunctionInterFace.RefreshSpeciesList("166");
            }
            else if (typeID == "41" || typeID == "42" || typeID == "43")
            {
                yield return FunctionInterFace.RefreshSpeciesList("165");
            }
            else
            {
                yield return FunctionInterFace.RefreshSpeciesList(typeID);
            }
        }

        private static void CreateGoodsBtn(GameObject parent, string typeID)
        {
            // Creates a button from the prefab under parent, with zero local position and unit
            // scale.
            GameObject btn = GameObject.Instantiate(Resources.Load<GameObject>("m_Main/Main_Buzhi/child"));
            btn.transform.SetParent(parent.transform);
            btn.transform.localPosition = Vector3.zero;
            btn.transform.localScale = Vector3.one;
            Resources.UnloadUnusedAssets();
        }

        private static IEnumerator LoadData(JsonData info, GameObject parent)
        {
            for (int i = 0; i < info.Count - 1; i++)
            {
                // The parent needs at least as many children as the loop runs; each child is
                // renamed to its goods_id, gets a DownAssetManager, shows its tihuan marker and
                // loads its image in a separate coroutine.
                Transform child = parent.transform.GetChild(i);
                child.name = info[i]["goods_id"].ToString();
                GameObject img = child.Find("Image").gameObject;
                child.gameObject.AddComponent<DownAssetManager>();
                child.Find("tihuan").gameObject.SetActive(true);
                SystemEvt.StartCoroutineAction(LoadImg(img, info[i]["img"].ToString()));
            }
            yield return true;
        }

        private static IEnumerator LoadImg(GameObject obj, string src)
        {
            WWW w = new WWW(src);
            yield return w;
            // obj is checked because the image object may have been destroyed while the download
            // was running.
            if (w.isDone && w.error == null && obj)
            {
                obj.GetComponent<RawImage>().texture = w.texture;
            }
            w.Dispose();
        }

      
        private static void FanZhuan()
        {
            Vector3 currScale = _pTool.current.transform.localScale;
            // Negating z mirrors the model, and a second call restores it; unlike XuanZhuan, this
            // records no history.
            _pTool.current.transform.localScale = new Vector3(currScale.x, currScale.y, -currScale.z);
        }

        /// <summary>
        /// 旋转
        /// </summary>
        private static void XuanZhuan()
        {
            Vector3 currEuler = _pTool.current.transform.eulerAngles;
            // Each call adds 90 degrees about y, so four calls bring the model back to where it
            // started.
            _pTool.current.transform.eulerAngles = new Vector3(currEuler.x, currEuler.y + 90, currEuler.z);

            HistroyRecode(_pTool.current, HistroyRecodMgr.MgrType.normal);
        }
        /// <summary>
        /// 删除
        /// </summary>
        private static void Del()
        {
            if (_pTool.current)
            {
                // History is recorded before the model is hidden; the object is deactivated, not
                // destroyed.
                HistroyRecode(_pTool.current, HistroyRecodMgr.MgrType.destroy);
                //暂时使其不可见，用于保存
                _pTool.current.SetActive(false);
                ModelSelect.UnSelect();
            }
        }

        public static void SetNull()
        {
            // Clears the selection, so CommonFun returns early until GetSelectObj is called again.
            _pTool.current = null;
        }
    }
}
