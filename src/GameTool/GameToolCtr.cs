/*
 * Drives a move and rotate gizmo for one selected scene model. ActiveTool creates the gizmo prefab
 * on first use and places it on the chosen transform. Each gizmo part registers itself in
 * ObjectPool through AddDispatch with a ToolType role and its original colour, and GetGame finds
 * parts by that role. FirstSort reads this frame's mouse state, raycasts the Tool layer to track
 * the hovered handle in toolObj, and turns press, hold and release into GameCtr states 0, 1 and 2;
 * the handle components also send these states from their own mouse callbacks. A Y drag moves the
 * gizmo root and selectModel up or down within a height range, and an R drag turns Target toward
 * the cursor and copies the snapped yaw onto selectModel. All state is static, so there is one
 * gizmo and one selection at a time.
 */
using script.common;
using System.Collections.Generic;
using UnityEngine;


namespace GameTool
{
    public class GameToolCtr
    {
        /// <summary>
        /// The scene model the gizmo edits. SetPos copies the gizmo root's position onto it and
        /// SetAngle copies the snapped yaw, so ActiveTool must set it before any drag.
        /// </summary>
        public static Transform selectModel;
        /// <summary>
        /// The single gizmo instance. Active creates it on first use, and ActiveTool hides it
        /// rather than destroying it when the selection is cleared.
        /// </summary>
        public static GameObject instanceTool;
        /// <summary>
        /// Children of the gizmo, looked up by path once after instantiation: Flag reads Back, and
        /// Active places the Y child.
        /// </summary>
        public static Transform mInstanceToolBack;
        public static Transform YBar;

        /// <summary>
        /// The handle under the cursor or being dragged. FirstSort keeps the previous value when
        /// its raycast misses, and a rotate release clears it.
        /// </summary>
        public static Transform toolObj;

        public enum ToolType
        {
            None, Bar, Back, Rtool, Ytool, Target
        }
        public enum GameToolState
        {
            OPEN, CLOSE
        }
        /// <summary>
        /// OPEN while a handle is hovered or a rotation is under way; while it is OPEN, ActiveTool
        /// will not hide the gizmo for a null transform.
        /// </summary>
        public static GameToolState gameTool = GameToolState.CLOSE;
        /// <summary>
        /// Screen-space position of the grab point on a Y press. Only its z, the depth from the
        /// camera, is reused by SetPos, so the cursor is projected back at the same distance on
        /// every drag frame.
        /// </summary>
        static Vector3 target = Vector3.zero;
        //临时字典
        static Dictionary<Transform, LisbaryData> ObjectPool = new Dictionary<Transform, LisbaryData>();
        /// <summary>
        /// Public handles to the private Dispatch and OnExit, called by the part components.
        /// </summary>
        public static System.Action<Transform, LisbaryData> AddDispatch = Dispatch;
        public static System.Action<Transform, int> Exit = OnExit;
        /// <summary>
        /// Builds the gizmo from Resources on the first call, then shows or hides it and snaps it
        /// to trans. The Y child is lifted to twice the BoxCollider height plus 0.6: a collider 1.5
        /// high puts it at local y 3.6. trans must carry a BoxCollider for the size lookup.
        /// </summary>
        static void Active(bool bl, Transform trans)
        {
            if (!instanceTool)
            {
                instanceTool = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/GameTool"));
                instanceTool.SetActive(false);
                instanceTool.name = "GameTool";
                mInstanceToolBack = instanceTool.transform.Find("Back");
                YBar = instanceTool.transform.Find("target/Y");
                Resources.UnloadUnusedAssets();
            }
            Vector3 size = trans.GetComponent<BoxCollider>().size;

            YBar.transform.localPosition = new Vector3(0, size.y * 2 + 0.6f, 0);
            instanceTool.SetActive(bl);
            SetToolPos(trans);

        }
        /// <summary>
        /// Lowest height a Y drag may give the model; DHConfig.wallHeight is the upper bound.
        /// </summary>
        public static float minDis = 0.01f;
        /// <summary>
        /// Moves the gizmo root to trans and turns only the target child to trans's rotation. Does
        /// nothing before the gizmo exists.
        /// </summary>
        public static void SetToolPos(Transform trans)
        {
            if (!instanceTool)
            {
                return;
            }
            instanceTool.transform.position = trans.position;
            instanceTool.transform.Find("target").eulerAngles = trans.eulerAngles;

        }
        /// <summary>
        /// Registers a part only once. A repeat registration of the same transform is ignored, so
        /// the first role and colour stay.
        /// </summary>
        static void Dispatch(Transform obj, LisbaryData arg)
        {
            if (!ObjectPool.ContainsKey(obj))
            {
                ObjectPool.Add(obj, arg);
            }
        }

        /// <summary>
        /// Tint for a hovered handle; OnExit later restores the stored original colour.
        /// </summary>
        public static Color32 EnterCol = new Color32(9, 255, 0, 200);
        /// <summary>
        /// Marks tras as the active handle and tints it, but only when no button is held, the
        /// pointer is not over UI and some Tool-layer collider is under the cursor. The ray does
        /// not have to hit tras itself.
        /// </summary>
        public static void OnEnter(Transform tras)
        {
            if (!Input.GetMouseButton(0) && !UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
            {
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(ray, out RaycastHit hit, float.PositiveInfinity, 1 << LayerMask.NameToLayer("Tool")))
                {
                    toolObj = tras;
                    gameTool = GameToolState.OPEN;
                    tras.GetComponent<Renderer>().material.SetColor("_Color", EnterCol);
                }
            }

        }
        /// <summary>
        /// When the pointer leaves a registered handle with no button held and not over UI,
        /// restores its colour and closes the tool. With id 1, as ActiveTool passes, the colour is
        /// reset even while a button is held or the pointer is over UI, but in that branch gameTool
        /// is left as it is.
        /// </summary>
        static void OnExit(Transform tras, int id = 0)
        {
            if (ObjectPool.ContainsKey(tras) && !Input.GetMouseButton(0) && !UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
            {
                gameTool = GameToolState.CLOSE;
                tras.GetComponent<Renderer>().material.color = ObjectPool[tras].InitColor;
            }
            else
            {
                if (id == 1)
                    tras.GetComponent<Renderer>().material.color = ObjectPool[tras].InitColor;
            }

        }
        /// <summary>
        /// Central input handler: state 0 is press, 1 is drag and 2 is release. Any other value
        /// only has an effect on Bar and Back, which hide themselves for every state;
        /// GameToolMgr.Start uses this with -1. tras must be a registered part.
        /// </summary>
        public static void GameCtr(Transform tras, int state)
        {
            LisbaryData mlData = ObjectPool[tras];
            // On press, the gap between grab point and pivot is recorded so that later drag frames
            // keep it instead of snapping the pivot to the cursor.
            if (state == 0)
            {
                switch (mlData.toolType)
                {
                    case ToolType.Ytool:
                        offset = RayHit(out RaycastHit hit) ? hit.point : Vector3.zero;
                        // From here tras is the gizmo root (the None part), so the offset is
                        // measured from the root, which SetPos later moves.
                        tras = GetGame(ToolType.None);
                        target = Camera.main.WorldToScreenPoint(offset);
                        // Projects the cursor at the grab point's depth. With the root at y 1 and
                        // the cursor point at y 1.4, offset y is -0.4, so on the first drag frame
                        // SetPos gives 1.4 - 0.4 = 1 and the root stays put.
                        Vector3 mousePosition = new Vector3(Input.mousePosition.x, Input.mousePosition.y, target.z);
                        offset = tras.position - Camera.main.ScreenToWorldPoint(mousePosition);

                        break;
                    case ToolType.Rtool:
                        // The gap from hit point to handle is added back to each later hit in
                        // SetAngle; if nothing is hit, the offset is zero.
                        offset = RayHit(out RaycastHit hit1) ? tras.position - hit1.point : Vector3.zero;
                        break;
                    default:
                        break;
                }

            }
            switch (mlData.toolType)
            {
                #region //旋转工具
                case ToolType.Rtool:
                    switch (state)
                    {
                        case 0:
                            // Keeps the original RGB but sets alpha to 0 on the grabbed ring while
                            // it is dragged.
                            Color32 var = mlData.InitColor;
                            var.a = 0;

                            tras.GetComponent<Renderer>().material.color = var;
                            gameTool = GameToolState.OPEN;
                            // While rotating, both handles are hidden and Target, Back and Bar are
                            // shown. Back being active is what makes Flag return false.
                            GetGame(ToolType.Ytool).gameObject.SetActive(false);
                            GetGame(ToolType.Rtool).gameObject.SetActive(false);
                            GetGame(ToolType.Target).gameObject.SetActive(true);
                            GetGame(ToolType.Back).gameObject.SetActive(true);
                            GetGame(ToolType.Bar).gameObject.SetActive(true);
                            break;
                        case 1:

                            // Only drag frames whose ray hits the Tool layer change the rotation;
                            // a miss leaves the angle as it is.
                            if (RayHit(out RaycastHit hit))
                            {
                                SetAngle(GetGame(ToolType.Target), hit);
                            }

                            break;
                        case 2:
                            // Release restores the ring colour and clears the active handle. It
                            // then brings back the default layout: both handles and Target shown,
                            // Back and Bar hidden.
                            OnExit(tras);
                            toolObj = null;
                            gameTool = GameToolState.CLOSE;

                            GetGame(ToolType.Target).gameObject.SetActive(true);
                            GetGame(ToolType.Rtool).gameObject.SetActive(true);
                            GetGame(ToolType.Ytool).gameObject.SetActive(true);
                            GetGame(ToolType.Back).gameObject.SetActive(false);
                            GetGame(ToolType.Bar).gameObject.SetActive(false);
                            break;
                    } break;
                #endregion

                #region //移动工具
                case ToolType.Ytool:
                    switch (state)
                    {
                        case 0:
                            // A move press hides the rotate handle and Back, and a release shows
                            // the rotate handle again.
                            GetGame(ToolType.Rtool).gameObject.SetActive(false);
                            GetGame(ToolType.Back).gameObject.SetActive(false);
                            break;
                        case 1:

                            SetPos(tras);
                            break;
                        case 2:
                            GetGame(ToolType.Rtool).gameObject.SetActive(true);
                            GetGame(ToolType.Back).gameObject.SetActive(false);
                            break;
                    }
                    break;
                #endregion
                case ToolType.Bar:
                case ToolType.Back:
                    // Bar and Back hide themselves on any call, which is how they start hidden.
                    tras.gameObject.SetActive(false);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// True when no gizmo exists yet or its Back part is inactive, meaning no rotation drag is
        /// under way.
        /// </summary>
        public static bool Flag()
        {
            if (mInstanceToolBack == null)
            {
                return true;
            }
            return !mInstanceToolBack.gameObject.activeSelf;
        }
        /// <summary>
        /// Linear search for the first registered part with the given role; returns null when no
        /// such part has registered.
        /// </summary>
        static Transform GetGame(ToolType type)
        {
            List<Transform> keys = new List<Transform>(ObjectPool.Keys);
            for (int i = 0; i < keys.Count; i++)
            {
                if (ObjectPool[keys[i]].toolType == type)
                {
                    return keys[i];
                }
            }
            return null;
        }
        /// <summary>
        /// Casts from the main camera through the cursor against the Tool layer only, with no
        /// distance limit.
        /// </summary>
        static bool RayHit(out RaycastHit hit)
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out hit, float.PositiveInfinity, 1 << LayerMask.NameToLayer("Tool")))
            {
                return true;
            }
            return false;
        }



        public static Vector3 offset = Vector3.zero;
        /// <summary>
        /// Points the target at the grab point plus offset and flattens the result to yaw only. A
        /// yaw within 5 degrees of a multiple of 45 snaps to it: 43 becomes 45, 358 becomes 360,
        /// and 30 stays 30.
        /// </summary>
        static void SetAngle(Transform tras, RaycastHit hit)
        {
            tras.LookAt(hit.point + offset);
            Vector3 angle = tras.eulerAngles;
            angle.x = angle.z = 0;
            for (int i = 0; i * 45 <= 360; i++)
            {
                if (angle.y > i * 45 - 5 && angle.y < i * 45 + 5)
                {
                    angle.y = i * 45;
                    break;
                }
            }
            Transform ytrans = GetGame(ToolType.Ytool);
            ytrans.LookAt(Camera.main.transform.position);
            ytrans.eulerAngles = new Vector3(90, ytrans.eulerAngles.z, 0);
            tras.eulerAngles = angle;
            // The snapped yaw goes straight onto the selected model, and MergeDrag.DragCubeObj is
            // then called with it on every rotation frame.
            selectModel.eulerAngles = angle;
            MergeDrag.DragCubeObj(selectModel.gameObject);
            ytrans = null;
        }

        /// <summary>
        /// True when the last raycast made with no button held hit a Tool collider. FirstSort
        /// forwards press and drag to GameCtr only while it is true.
        /// </summary>
        public static bool enterTool = false;

        /// <summary>
        /// Moves the gizmo root vertically only. x and z stay where they are; y follows the cursor
        /// projected at the grab depth plus offset, clamped to minDis and DHConfig.wallHeight. With
        /// wallHeight 3, a projected y of 5 gives 3 and -0.2 gives 0.01. The model then takes the
        /// root's position.
        /// </summary>
        static void SetPos(Transform tras)
        {
            Transform template = GetGame(ToolType.None);
            Vector3 mousePosition = new Vector3(Input.mousePosition.x, Input.mousePosition.y, target.z);
            Vector3 pos = Camera.main.ScreenToWorldPoint(mousePosition) + offset;

            pos = new Vector3(template.position.x, pos.y, template.position.z);
            if (pos.y < minDis)
                pos.y = minDis;
            else if (pos.y > DHConfig.wallHeight)
                pos.y = DHConfig.wallHeight;
            template.position = pos;

            selectModel.position = template.position;
        }
        /// <summary>
        /// A null transform with the tool closed clears the selection, resets a tinted handle and
        /// hides the gizmo; a null transform while the tool is OPEN does nothing. A non-null
        /// transform shows the gizmo on it, but becomes selectModel only when nothing is selected
        /// yet, so a second call keeps the first model.
        /// </summary>
        public static void ActiveTool(Transform transform = null)
        {
            //如果 Transform 为空 并且 可编辑工具条盘 关闭
            if (transform == null && gameTool == GameToolState.CLOSE)
            {
                selectModel = null;
                enterTool = false;
                if (toolObj)
                {
                    OnExit(toolObj, 1);
                }
                instanceTool?.SetActive(false);
            }//否则如果 Transform 不为空
            else if (transform != null)
            {
                //如果选择模型 不存在
                if (selectModel == null)
                {
                    //选择模型 为 Transform
                    selectModel = transform;
                }
                Active(true, transform);
            }
        }
        /// <summary>
        /// Turns this frame's mouse state into hover and drag calls. A release is handled first,
        /// before the UI check, so a rotation that ends over UI still gets its state 2.
        /// </summary>
        public static void FirstSort()
        {
            if (Input.GetMouseButtonUp(0))
            {
                if (instanceTool)
                {
                    if (instanceTool.activeSelf)
                    {
                        if (toolObj != null)
                        {
                            GameCtr(toolObj, 2);
                        }
                    }
                }
            }
            if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
            {
                return;
            }


            // With no button held, the raycast decides hovering, and only parts named R or Y on
            // the Tool layer get enter and exit calls.
            if (instanceTool)
            {
                if (instanceTool.activeSelf)
                {
                    if (!Input.GetMouseButton(0))
                    {
                        //是否点中物体
                        enterTool = RayHit(out RaycastHit hit);
                        //判断是否点击到场景物体
                        toolObj = enterTool ? hit.collider.transform : toolObj;
                        if (toolObj)
                        {
                            if (toolObj.name.Equals("R") || toolObj.name.Equals("Y"))
                            {
                                if (toolObj.gameObject.layer == LayerMask.NameToLayer("Tool"))
                                {
                                    if (enterTool)
                                    {
                                        OnEnter(toolObj);
                                    }
                                    else
                                    {
                                        if (!enterTool && !Input.GetMouseButton(0))
                                        {
                                            OnExit(toolObj);
                                        }
                                    }

                                }
                            }
                        }
                    }
                    else
                    {
                        // With the button held, enterTool still holds the result from the last
                        // frame before the press, so a drag that starts off a handle is ignored.
                        // The press frame sends state 0 and later held frames send 1.
                        if (enterTool)
                        {
                            if (Input.GetMouseButtonDown(0))
                            {
                                if (toolObj)
                                {
                                    GameCtr(toolObj, 0);
                                }
                            }
                            else if (Input.GetMouseButton(0))
                            {
                                if (toolObj)
                                {
                                    GameCtr(toolObj, 1);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Sits on the gizmo root. Awake attaches the Ytool and Rtool components, which register
    /// themselves in their own Awake, and registers the root, Target, Back and Bar. Registering in
    /// Awake puts these parts in the pool before Start hides Back and Bar through GameCtr.
    /// </summary>
    public class GameToolMgr : MonoBehaviour
    {
        public GameObject Ytool;
        public GameObject Rtool;
        public GameObject Back;
        public GameObject Bar;
        public GameObject Target;
        void Awake()
        {
            Ytool.AddComponent<Ytool>();
            Rtool.AddComponent<Rtool>();
            GameToolCtr.AddDispatch.Invoke(transform, new LisbaryData
            {
                toolType = GameToolCtr.ToolType.None,
                InitColor = new Color32(0, 0, 0, 0)
            });
            GameToolCtr.AddDispatch.Invoke(Target.transform, new LisbaryData
            {
                toolType = GameToolCtr.ToolType.Target,
                InitColor = new Color32(0, 0, 0, 0)
            });
            GameToolCtr.AddDispatch.Invoke(Back.transform, new LisbaryData
            {
                toolType = GameToolCtr.ToolType.Back,
                InitColor = new Color32(0, 0, 0, 0)
            });
            GameToolCtr.AddDispatch.Invoke(Bar.transform, new LisbaryData
            {
                toolType = GameToolCtr.ToolType.Bar,
                InitColor = new Color32(0, 0, 0, 0)
            });
        }
        private void Start()
        {
            GameToolCtr.GameCtr(Back.transform, -1);
            GameToolCtr.GameCtr(Bar.transform, -1);
        }

    }
    /// <summary>
    /// Rotate handle. It registers with its current material colour as the colour to restore on
    /// exit, and forwards mouse enter, exit, press, drag and release to GameToolCtr.
    /// </summary>
    public class Rtool : MonoBehaviour
    {
        void Awake()
        {
            GameToolCtr.AddDispatch.Invoke(transform, new LisbaryData
            {
                toolType = GameToolCtr.ToolType.Rtool,
                InitColor = GetComponent<Renderer>().material.color
            });
        }
        void OnMouseEnter()
        {
            GameToolCtr.OnEnter(transform);
        }
        void OnMouseExit()
        {
            GameToolCtr.Exit(transform, 0);
        }
        //鼠标按下 隐藏其他工具
        void OnMouseDown()
        {
            GameToolCtr.GameCtr(transform, 0);
        }
        void OnMouseDrag()
        {
            GameToolCtr.GameCtr(transform, 1);
            if(MBaseEvent.Instane.CubeObj==null)
            {
                return;
            }
            // When the selected cube's name contains hengliang, EnumList.mType is 0 and no GUI
            // element is under the pointer, a drag marks runingEnd as Runing.
            if (MBaseEvent.Instane.CubeObj.name.Contains("hengliang") && (int)EnumList.mType == 0 && !ShareFunction.CheckGuiRaycastObjects())
            {
           
                ModelAttribute_Struc.runingEnd = ModelAttribute_Struc.RuningEnd.Runing;
            }
        }
        void OnMouseUp()
        {
            GameToolCtr.GameCtr(transform, 2);
            if (MBaseEvent.Instane.CubeObj == null)
            {
                return;
            }
            // Under the same three conditions, a release calls mVisibleCtr with JIEGOU and then
            // marks runingEnd as End.
            if (MBaseEvent.Instane.CubeObj.name.Contains("hengliang") && (int)EnumList.mType == 0 && !ShareFunction.CheckGuiRaycastObjects())
            {
                MBaseEvent.Instane.mVisibleCtr(MEventType.EngineType.JIEGOU, true);
                 ModelAttribute_Struc.runingEnd = ModelAttribute_Struc.RuningEnd.End;
            }
        }
    }
}
