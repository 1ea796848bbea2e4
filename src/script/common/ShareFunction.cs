/*
 * Static helpers shared by the scene code: recursive layer and child search over transforms,
 * sizing grid-layout content rectangles from an item count, capturing a camera into a texture and
 * uploading it as a room render to the order server, cursor and pointer-over-UI checks, and a
 * hover raycast that hands hits to SystemEvt.MouseEvt. No instance state is kept. The only shared
 * state is the static CommObj slot behind SetTarget and the mouseEventListen flag that OnEnter
 * flips between up and enter. RayCheck is meant to run every frame through SystemEvt.updateEvt,
 * and UpRenderTextureToIXRETRA must be driven by a coroutine runner such as
 * SystemEvt.StartCoroutineAction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using script.loginRegister;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace script.common
{
    public class ShareFunction
    {
        #region Fun

        /// <summary>
        /// Assigns the layer depth-first to the object and every descendant; the recursive call on
        /// each child reaches the grandchildren, so the whole subtree ends on the same layer.
        /// </summary>
        public static void SetLayer(GameObject obj, int layer)
        {
            obj.layer = layer;
            if (obj.transform.childCount == 0)
            {
                return;
            }

            for (int i = 0; i < obj.transform.childCount; i++)
            {
                GameObject child = obj.transform.GetChild(i).gameObject;
                child.layer = layer;
                SetLayer(child, layer);
            }
        }


        #region//商品设置大小

        /// <summary>
        ///  商品设置大小
        /// </summary>
        public static void SetGoodBtnParentSize(GameObject goodBtn_parent, int id,float goodBtn_parent_width)
        {
            // id / 2 is integer division done before the float assignment, so id 5 gives remainder 1 and
            // rowCount 2, and id 4 gives remainder 0 and rowCount 2.
            float remainder = id % 2; //余数
            float rowCount = id / 2;
            float y = goodBtn_parent.GetComponent<GridLayoutGroup>().cellSize.y; //单元格高度
            float yy = goodBtn_parent.GetComponent<GridLayoutGroup>().spacing.y; //间距高度
            int n = goodBtn_parent.GetComponent<GridLayoutGroup>().padding.top;
            // Even ids size the height to rowCount rows: with cell height 100, spacing 10, top padding
            // 5 and id 4, the height is 200 + 20 + 5 = 225. Odd ids raise rowCount by one for the
            // partial row, so id 5 gives 300 + 30 + 5 = 335.
            if (remainder == 0)
            {
                goodBtn_parent.GetComponent<RectTransform>().sizeDelta =
                    new Vector2(goodBtn_parent_width, y * rowCount + yy * rowCount + n);
            }
            else
            {
                rowCount = rowCount + 1;
                goodBtn_parent.GetComponent<RectTransform>().sizeDelta =
                    new Vector2(goodBtn_parent_width, y * rowCount + yy * rowCount + n);
            }
        }

        #endregion

        #region//上传渲染图

        /// <summary>给模型挂父物体,查看方便</summary>
        /// <returns>模型父物体</returns>
        public static Transform CreateModelParent()
        {
            // Unity's overloaded null check also treats a destroyed Model as missing, so the root
            // named Model is created lazily and reused by later calls.
            if (DownAssetController.Model == null)
            {
                DownAssetController.Model = new GameObject("Model");
            }
            return DownAssetController.Model.transform;
        }

        /// <summary>点击UI和屏幕</summary>
        public static void RayCheck()
        {
            // The cursor is reset first and then set once: there is no cursor style while the
            // pointer is over any UI element, and otherwise the style held in CoordinateTrans is
            // used. InitManager subscribes this method to updateEvt, so it runs every frame.
            MouseController.DefaultMouseCursor();
            if (EventSystem.current.IsPointerOverGameObject()) //检测UI点击
            {
                MouseController.SetMouseCursor(null, EnumList.MouseStyle.None);
            }
            else
            {
                MouseController.SetMouseCursor(CoordinateTrans.mouseStyle, CoordinateTrans.style);
            }
        }

        /// <summary>检测射线是否被UI挡住</summary>
        public static bool CheckGuiRaycastObjects()
        {
            return EventSystem.current.IsPointerOverGameObject();
        }

        /// <summary>得到全局唯一标识操作符（GUID）</summary>
        public static string GetGUID()
        {
            // The N format gives 32 hexadecimal digits with no hyphens or braces.
            return Guid.NewGuid().ToString("N");
        }

        /// <summary>产品线控制  1.医柜 2.系统 0. 其它</summary>
        /// <returns></returns>
        public static int ChannelControll()
        {
            // Returns 1 for YiGui, 2 for XiTong and 0 for every other project.
            if (EnumList.payProject == EnumList.PayProjec.YiGui ||
                EnumList.payProject == EnumList.PayProjec.XiTong)
            {
                return EnumList.payProject == EnumList.PayProjec.XiTong ? 2 : 1;
            }

            return 0;
        }

        /// <summary>
        /// 上传渲染图
        /// </summary>
        /// <param name="tex"></param>
        /// <returns></returns>
        public static IEnumerator UpRenderTextureToIXRETRA(Texture2D tex, string listIndex = "-1",
            AnalyticGeometry2D.Point index = null)
        {
            // EncodeToJPG needs a readable texture, and a texture from CaptureCamera is readable.
            // The JPG bytes go to the server as a Base64 form field rather than as a file part.
            byte[] imagebytes = ImageConversion.EncodeToJPG(tex);
            string encodeB64 = Convert.ToBase64String(imagebytes);
            //向服务器发送
            WWWForm form = new WWWForm();
            form.AddField("order_id", LoginSucces.orderID.ToString());
            form.AddField("name", HouseMng.GetRoomName(index));
            Debug.Log(HouseMng.GetRoomName(index));
            // type is 1 for the VR (panorama) render mode and 0 for any other mode.
            if (EnumList._renderType == EnumList.RenderType.VR) //判断是那种渲染方式
            {
                form.AddField("type", "1");
            }
            else
            {
                form.AddField("type", "0");
            }

            form.AddField("image", encodeB64); //这里是录制的图像转成的字符串
            form.AddField("room_type_id", "未命名");
            // The order id is sent as a form field and is also appended to the render URL.
            // Yielding the WWW suspends the coroutine until the request finishes.
            WWW www = new WWW(IUrl.renderImage + LoginSucces.orderID, form);
            yield return www;
            // Only a successful upload reports listIndex to RenderTexList.Done; on an error
            // nothing is reported or retried.
            if (www.isDone && www.error == null)
            {
                Debug.Log("上传成功");
                RenderTexList.Done(listIndex);
            }
            www.Dispose();
        }

        #endregion


        #region//角方向上左右角

        /// <summary>
        ///  // 角方向上左右角
        /// </summary>
        /// <param name="fwd"></param>
        /// <param name="targetDir"></param>
        /// <param name="up"></param>
        /// <returns></returns>
        public static float AngleDir(Vector3 fwd, Vector3 targetDir, Vector3 up)
        {
            // The sign of the cross product's projection onto world up tells which side of fwd
            // targetDir lies on. A result of exactly zero, as with parallel vectors, counts as 1,
            // so the method only ever returns 1 or -1.
            Vector3 perp = Vector3.Cross(targetDir, fwd);
            float dir = Vector3.Dot(perp, Vector3.up);
            if (dir > 0.0f)
            {
                return 1.0f;
            }
            else if (dir < 0.0f)
            {
                return -1.0f;
            }
            return 1.0f;
        }


        #endregion

        #region//网格布局设置大小

        /// <summary>
        /// 按网格布局的约束设置内容大小
        /// </summary>
        public static void SetGridContentLayoutValue(GameObject gridContentLayout, int i, int id)
        {
            GridLayoutGroup grid = gridContentLayout.GetComponent<GridLayoutGroup>();
            RectTransform rectTransform = gridContentLayout.GetComponent<RectTransform>();
            // id 0 clears the size first; with a Flexible constraint neither case below matches,
            // so the cleared size is what remains.
            if (id == 0)
            {
                rectTransform.sizeDelta = Vector2.zero;
            }

            int left = grid.padding.left;
            int top = grid.padding.top;
            // constraintCount is used as a divisor below, so it must be nonzero or i % count
            // throws DivideByZeroException.
            int count = grid.constraintCount;
            Vector2 cell = grid.cellSize;
            Vector2 spacing = grid.spacing;
            switch (grid.constraint)
            {
                case GridLayoutGroup.Constraint.FixedColumnCount:
                    // i is the item count, i / count is the number of full rows, and a partial row
                    // adds one more cell. With three columns, top 10, cell height 100 and spacing
                    // 10, i 6 gives 10 + 200 + 20 = 230 and i 7 gives 330.
                    if (i % count == 0)
                    {
                        float height = top + i / count * cell.y + i / count * spacing.y;
                        rectTransform.sizeDelta = new Vector2(cell.x * count + spacing.x + left, height);
                        CommonUtils.SetLog("这里执行了两次????" + cell.x * count + "==" + height);
                    }
                    else
                    {
                        float height = top + i / count * cell.y + i / count * spacing.y + cell.y;
                        rectTransform.sizeDelta = new Vector2(cell.x * count + spacing.x + left, height);
                        CommonUtils.SetLog("这里执行了san次????" + cell.x * count + "==" + height);
                    }
                    break;
                case GridLayoutGroup.Constraint.FixedRowCount:
                    // This is the same sum turned for a fixed row count: the width grows with the
                    // number of columns while the height stays at count cells.
                    if (i % count == 0)
                    {
                        float width = left + i / count * cell.x + i / count * spacing.x;
                        rectTransform.sizeDelta = new Vector2(width, cell.y * count + spacing.y + top);
                    }
                    else
                    {
                        float width = left + i / count * cell.x + i / count * spacing.x + cell.x;
                        rectTransform.sizeDelta = new Vector2(width, cell.y * count + spacing.y + top);
                    }
                    break;
            }

            CommonUtils.SetLog("最终高度======" + rectTransform.rect.size);
        }

        #endregion

        #region　／／截图相机的内容

        /// <summary>
        /// 截图相机的内容
        /// </summary>
        public static Texture2D CaptureCamera(Camera camera, Rect rect)
        {
            //新建RenderTexture，分辨率跟截图窗格一样大，深度为0     
            RenderTexture render = new RenderTexture((int) rect.width, (int) rect.height, 0);

            //设置相机屏幕尺寸为图片大小
            camera.targetTexture = render;
            //相机渲染屏幕
            camera.Render();

            //激活RenderTexture为当前RenderTexture
            RenderTexture.active = render;

            //新建一个Texture2D，分辨率跟截图窗格一样大
            Texture2D screenShot = new Texture2D((int) rect.width, (int) rect.height, TextureFormat.RGBA32, true)
            {
                filterMode = FilterMode.Bilinear,
                wrapMode = TextureWrapMode.Repeat,
                anisoLevel = 1
            };
            //将抠图读取到个texture2d中--相机最后渲染之后的图片当前RenderTexture中，我们从RenderTexture中读取图片信息并保存至Texture2D对象
            screenShot.ReadPixels(rect, 0, 0);
            //应用
            screenShot.Apply();

            //关闭RenderTexture
            camera.targetTexture = null;

            // ReadPixels copies from whichever RenderTexture is active, which is why render was
            // made active after the camera drew into it. Clearing active and targetTexture sends
            // both back to the screen.
            RenderTexture.active = null; //消除渲染工作
            // The temporary RenderTexture is freed here. The returned Texture2D is a separate
            // readable copy with mipmaps that the caller must destroy when done.
            UnityEngine.Object.Destroy(render);

            return screenShot;
        }

        #endregion

        #region//绑定mono脚本控制场景物体

        public static void EventSelf(GameObject obj, EventTriggerType type, Action<BaseEventData> _action)
        {
            // Each call adds a new EventTrigger component instead of reusing one, so registering
            // several event types on one object leaves one trigger per call.
            UnityAction<BaseEventData> newAction = new UnityAction<BaseEventData>(_action); //输建一个自己的事件
            EventTrigger.Entry entry = new EventTrigger.Entry(); //事件触发器实体
            entry.eventID = type; //事件id赋值
            entry.callback.AddListener(newAction); //添加其它对象事件到事件触发器
            EventTrigger trigger = obj.AddComponent<EventTrigger>(); //添加自己的事件触发器到自己
            trigger.triggers.Add(entry); //该方法为添加EventTrigger.Entry
        }

        #endregion

        #region//获取碰撞盒子
        public static Vector3 GetColliderSize(GameObject go)
        {
            // Returns the BoxCollider's local size without the transform's scale, and Vector3.zero
            // when the object has no BoxCollider.
            BoxCollider go2dSprite = go.GetComponent<BoxCollider>();
            if (go2dSprite == null)
            {
                return Vector3.zero;
            }


            Vector3 size = new Vector3(go2dSprite.size.x, go2dSprite.size.y, go2dSprite.size.z);
            return size;
        }
        #endregion

        #region//转换坐标

        public static Vector3 TurnToUGUI(Vector3 p)
        {
            // Maps a screen pixel to canvas coordinates measured from the canvas centre. With a
            // 1920x1080 screen and canvas and p at (1440, 270), x = 1920 * (0.75 - 0.5) = 480 and
            // y = 1080 * (0.25 - 0.5) = -270.
            return new Vector3(ReceiveMessage.m_CanvasSizeDelta.x * ((p.x) / Screen.width - 0.5f),
                ReceiveMessage.m_CanvasSizeDelta.y * ((p.y) / Screen.height - 0.5f), 0);
        }

        #endregion

        #region//改造射线
        private static GameObject CommObj { get; set; }

        /// <summary>
        /// 0.设置物体  1.得到物体  2.清空物体
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static GameObject SetTarget(int id, GameObject obj = null)
        {
            // Ids other than 0, 1 and 2 leave CommObj unchanged and return null; only id 1 returns
            // the stored object.
            switch (id)
            {
                case 0:
                    CommObj = obj;
                    return null;
                case 1:
                    return CommObj;
                case 2:
                    CommObj = null;
                    return null;
                default:
                    return null;
            }
        }

        public enum MouseEventListen
        {
            enter,
            click,
            up,
        }

        /// <summary>
        /// Starts at up so that the first hit fires. OnEnter sets it to enter on a hit and back to
        /// up on a miss.
        /// </summary>
        public static MouseEventListen mouseEventListen = MouseEventListen.up;

        public delegate void deleMethod(RaycastHit hit);

        /// <summary>
        /// Physics.Raycast takes the layer argument as a layer mask bit field, not as a layer
        /// index.
        /// </summary>
        public static void OnEnter(int layer,deleMethod fun)
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

            RaycastHit rayhit;
            if (Physics.Raycast(ray, out rayhit, Mathf.Infinity, layer))
            {
                // The callback fires once per hover: later frames that still hit see enter and
                // skip it until a miss resets the flag. SystemEvt.MouseEvt must be assigned, or
                // this call throws.
                if (mouseEventListen == MouseEventListen.up)
                {
                    mouseEventListen = MouseEventListen.enter;
                    SystemEvt.MouseEvt(fun, mouseEventListen, rayhit);
                }
            }
            else
            {
                mouseEventListen = MouseEventListen.up;
            }
        } 
        #endregion
        #region //按条件获取子物体
        /// <summary>
        /// Depth-first search that adds every transform whose name is in names, the starting parent
        /// included. trans should start empty, so that the count check means every name was found.
        /// </summary>
        public static void FindChild(Transform parent,HashSet<string> names,ref List<Transform> trans)
        {
            if (names.Contains(parent.name))
            {
                trans.Add(parent);
            }

            // This return only stops the descent below the current node. The caller's loop still
            // visits the remaining siblings, and objects that share a name are each added.
            if (new HashSet<string>(trans.ConvertAll(t => t.name)).Count==names.Count)
            {
                return;
            }
            if (parent.childCount==0)
            {
                return;
            }
            for (int i = 0; i < parent.childCount; i++)
            {
                FindChild(parent.GetChild(i),names,ref trans);
            }
        }
        #endregion
        #region //点击依赖订单 只有当该房间删掉 订单才没有  要么房间还在,要么订单还在
        /// <summary>
        /// 判断房间是否还在
        /// </summary>
        /// <returns></returns>
        public static bool AliveHouse()
        {
            // Returns true only when DrawHouseUnit.unique.allPoints is not empty.
            return DrawHouseUnit.unique.allPoints.Count!=0;
        }
        #endregion

        #region//创建txt文件

        
        /// <summary>
        /// 创建txt文件
        /// </summary>
        /// <param name="path">路径</param>
        /// <param name="name">名字加后缀</param>
        /// <param name="info">内容</param>
        public static void CreateOrOPenFile(string path,string name,string info)
        {
            StreamWriter sw;
            
            // The file path is path, two slashes, then name. An existing file is appended to, and
            // otherwise the file is created.
            FileInfo fi=new FileInfo(path+"//"+name);

            if (!fi.Exists)
            {
                sw = fi.CreateText();
            }
            else
            {
                sw = fi.AppendText();
            }
            
            // Each entry is a blank line, a separator, the current local time, another separator
            // and info; Close flushes the writes to disk.
            sw.WriteLine(string.Empty);
            sw.WriteLine("-----------------------");
            sw.WriteLine(DateTime.Now);
            sw.WriteLine("-----------------------");
            sw.WriteLine(info);
            
            sw.Close();
        }


        #endregion

    }


 
    #endregion
}
