/*
 * Creates, places, scales, rotates and records structural pieces, all kept as children of one
 * shared parent object held in JieGouParent. CreateJieGou routes every type but hole to
 * CreateBuJian, which loads a prefab and, during interactive creation, starts UpdatePosition to
 * make the piece follow the mouse over the floor until the button is released. On release the
 * piece is either destroyed, if the pointer is over the GUI, or given drag handles and drag
 * components. JieGouObjOrder later turns the parent's children into string records, and ScaleMgr
 * and mRoation act on the selected piece through the static mState and mTrans fields.
 */
using GameTool;
using System.Collections;
using System.Collections.Generic;
using script.common;
using UnityEngine;
// 负责创建管理结构体
public class JieGouMgr
{
	/// <summary>
	/// Every value except hole is turned into a prefab name by ToString in CreateJieGou, so these
	/// names must match the files under Resources/JieGou.
	/// </summary>
	public enum JieGouType
	{
		zhuzi,
		hengliang,
		ditai,
		hole,
		none
	}
	public enum PingXingAxis
	{
		x,
		z,
		none,
	}
	public enum DragType
	{
		DRAG_POINT,
		NONE,
	}
	/// <summary>
	/// Root of every created piece; after CleanData destroys it, Unity's null check fails, and
	/// CreateBuJian builds a new one through CreateJieGouParent.
	/// </summary>
	public static GameObject JieGouParent;
	/// <summary>
	/// Handle of the placement coroutine, so UpdatePosition can stop it when the placement is
	/// cancelled.
	/// </summary>
	static Coroutine coro;
	public static PingXingAxis _pingXingAxis = PingXingAxis.none;

	public static Dictionary<string, JieGouOrderInfo> JieGouList = new Dictionary<string, JieGouOrderInfo>();


	public static DragType dragType = DragType.NONE;

	public static Transform mTrans;

	/// <summary>
	/// Only read here: ScaleMgr runs its stretch when it is 0, and mRoation rotates when it is 1.
	/// </summary>
	public static int mState = 0;

	public static void CleanData()
	{

		// The parent is destroyed at the end of the frame, while the drag list is emptied at once,
		// so no stale handles stay in the list.
		if (JieGouParent)
		{
			JieGouRayline.dragList.Clear();
			GameObject.Destroy(JieGouParent);
		}

	}
	//结构订单
	public static void JieGouObjOrder()
	{
		// A new dictionary is made on every call, so records from earlier calls are dropped even
		// when there is no parent.
		JieGouList = new Dictionary<string, JieGouOrderInfo>();
		if (JieGouParent == null)
			return;
		for (int i = 0; i < JieGouParent.transform.childCount; i++)
		{
			Transform tran = JieGouParent.transform.GetChild(i);

			// Children without JieGouInfo, such as helper objects, are skipped; their index is not
			// reused, so keys can have gaps, e.g. "0", "2".
			if (tran.GetComponent<JieGouInfo>() == false)
				continue;

			JieGouOrderInfo jieGouOrderInfo = new JieGouOrderInfo();
			jieGouOrderInfo.px = tran.position.x.ToString();
			jieGouOrderInfo.py = tran.position.y.ToString();
			jieGouOrderInfo.pz = tran.position.z.ToString();
			jieGouOrderInfo.rx = tran.eulerAngles.x.ToString();
			jieGouOrderInfo.ry = tran.eulerAngles.y.ToString();
			jieGouOrderInfo.rz = tran.eulerAngles.z.ToString();
			jieGouOrderInfo.sx = tran.localScale.x.ToString();
			jieGouOrderInfo.sy = tran.localScale.y.ToString();
			jieGouOrderInfo.sz = tran.localScale.z.ToString();
			if (tran.GetComponent<JieGouInfo>() != null)
			{
				jieGouOrderInfo.goodID = tran.GetComponent<JieGouInfo>().goodID;
			}
			// Names that contain none of these three words leave jiegouType unset.
			if (tran.name.Contains("zhuzi"))
			{
				jieGouOrderInfo.jiegouType = "zhuzi";
			}
			else if (tran.name.Contains("hengliang"))
			{
				jieGouOrderInfo.jiegouType = "hengliang";
			}
			else if (tran.name.Contains("ditai"))
			{
				jieGouOrderInfo.jiegouType = "ditai";
			}

			if (!JieGouList.ContainsKey(i.ToString()))
			{
				JieGouList.Add(i.ToString(), jieGouOrderInfo);

			}
		}

	}


	/// <summary>
	/// 创建结构 的动作分类
	/// </summary>
	/// <param name="type"></param>
	public static void CreateJieGou(JieGouType type)
	{

		// Pieces can only be created in the TwoD view; other views return before any state is
		// changed.
		if (EnumList.mType != EnumList.ViewType.TwoD)
			return;
		JieGouRayline.cancleUpdate = JieGouRayline.CancleUpdate.close;
		MEventType.gLType = MEventType.GLType.RAY_DIS;

		//创建结构体时 关闭显示提示框
		if (SystemEvt.mNull != null)
			SystemEvt.mNull();
		MBaseEvent.Instane.mVisibleCtr(MEventType.EngineType.JIEGOU, false);

		// Holes do not use the prefab path and are passed to DWMng.WallHole instead.
		if (type != JieGouType.hole)
		{
			CreateBuJian(type.ToString());
		}
		else
		{
			DWMng.WallHole();
		}
	}

	/// <summary>
	/// 创建各种结构体
	/// </summary>
	/// <param name="name"></param>
	public static void CreateBuJian(string name)
	{

		if (!JieGouParent)
			CreateJieGouParent();
		GameObject cubeObj = GameObject.Instantiate(Resources.Load<GameObject>("JieGou/" + name));
		Resources.UnloadUnusedAssets();
		// childCount is read before SetParent, so the third zhuzi under a parent that already has
		// 3 children is named "zhuzi3".
		cubeObj.name = name + JieGouParent.transform.childCount;
		cubeObj.transform.SetParent(JieGouParent.transform);
		cubeObj.layer = LayerMask.NameToLayer("JieGou");
		cubeObj.tag = "JieGou";
		JieGouInfo info = cubeObj.AddComponent<JieGouInfo>();
		// Size is taken from the world-space bounds of the BoxCollider at creation, before any
		// scaling.
		info.size = cubeObj.GetComponent<BoxCollider>().bounds.size;
		cubeObj.AddComponent<OpenGLOutLine>().enabled = false;
		cubeObj.GetComponent<OpenGLOutLine>().MGLType = StrokeMgr.GLType.STROKE_RAY_INPUT_DRAGPOINT;
		cubeObj.GetComponent<OpenGLOutLine>().CabinetType = StrokeMgr.CabinetType.HOME_DESIGN;
		cubeObj.GetComponent<Renderer>().material.SetColor("_Color", ColorMgr.cubeColor);
		cubeObj.AddComponent<MeshCollider>();
		// When the restore manager is closed, the piece is placed interactively; otherwise it is
		// passed to RegainHouseMgr with the child count, which now includes this piece.
		if (RegainHouseMgr.backmgr == RegainHouseMgr.BackMgr.close)
		{
			MBaseEvent.Instane.CubeObj = cubeObj;
			//获取结构的ray数据
			coro = SystemEvt.StartCoroutineCorouDelgate(UpdatePosition(cubeObj));
		}
		else
		{
			RegainHouseMgr.SetJieGouInfo(cubeObj, JieGouParent.transform.childCount);
		}

	}
	/// <summary>
	/// 创建子节点
	/// </summary>
	/// <param name="obj"></param>
	public static void BuildEmpty(GameObject obj)
	{

		Vector3 center = obj.GetComponent<BoxCollider>().bounds.center;
		Vector3 size = obj.GetComponent<BoxCollider>().bounds.size;

		// Corners and edge midpoints lie on the plane through the bounds center; the array order
		// goes around the rim and ends at the center. With center 0, size.x 2 and size.z 4, child
		// "0" is at (-1,0,2), "1" at (0,0,2) and "8" at the origin.
		Vector3 v1 = center + new Vector3(-size.x / 2, 0, size.z / 2);
		Vector3 v2 = center + new Vector3(size.x / 2, 0, size.z / 2);
		Vector3 v3 = center + new Vector3(size.x / 2, 0, -size.z / 2);
		Vector3 v4 = center + new Vector3(-size.x / 2, 0, -size.z / 2);
		Vector3 v5 = center + new Vector3(0, 0, size.z / 2);
		Vector3 v6 = center + new Vector3(size.x / 2, 0, 0);
		Vector3 v7 = center + new Vector3(0, 0, -size.z / 2);
		Vector3 v8 = center + new Vector3(-size.x / 2, 0, 0);
		Vector3 v9 = center + new Vector3(0, 0, 0);
		Vector3[] vectors = new Vector3[] { v1, v5, v2, v6, v3, v7, v4, v8, v9 };
		for (int i = 0; i < vectors.Length; i++)
		{
			GameObject gameObject = new GameObject();
			gameObject.transform.SetParent(obj.transform);
			gameObject.transform.position = vectors[i];
			gameObject.name = i.ToString();
		}


	}

	static IEnumerator UpdatePosition(GameObject obj)
	{
		// The piece follows the mouse once per frame for as long as the left button stays held.
		while (Input.GetMouseButton(0))
		{
			yield return Message_Deal.IEwaitForEndOfFrame;
			SetPosition(obj, Vector3.zero);
		}
		yield return Input.GetMouseButtonUp(0);
		// Releasing over a GUI element cancels the creation: the UI is restored and the new piece
		// is destroyed.
		if (ShareFunction.CheckGuiRaycastObjects())
		{
			JieGouRayline.cancleUpdate = JieGouRayline.CancleUpdate.open;
			MBaseEvent.Instane.mVisibleCtr(MEventType.EngineType.JIEGOU, true);
			SystemEvt.StopCoroutineCorouDelgate(coro);
			GameObject.Destroy(obj);
		}
		else
		{
			MergeDrag.CreateParentTran(ClickModeType.JieGou);
			MergeDrag.CreateEightPoints(ClickModeType.JieGou, obj);
		}
		yield return null;

		// The checks stop a second copy of either drag component from being added.
		if (!obj.GetComponent<JieGouDrag>())
		{
			obj.AddComponent<JieGouDrag>();
		}
		if (!obj.GetComponent<ObjectDrag>())
		{
			obj.AddComponent<ObjectDrag>();
		}
		EnumList.onHovel = EnumList.OnHovel.yes;
		JieGouRayline.cancleUpdate = JieGouRayline.CancleUpdate.open;
		MBaseEvent.Instane.mVisibleCtr(MEventType.EngineType.JIEGOU, true);

		SystemEvt.StopCorouttineAction(UpdatePosition(obj));
	}

	public static void SetPosition(GameObject obj, Vector3 offset)
	{
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;

		// Only the floor layer is hit, so the piece does not move while the cursor is off the
		// floor.
		if (Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer("FloorLayer")))
		{
			Vector3 size = obj.GetComponent<BoxCollider>().bounds.size;//物体大小
			Vector3 pos = hit.point + offset;
			// Height does not follow the hit point: with size.y 3, y becomes 0.1 + 1.5 × 1.1 =
			// 1.75, so the bottom stays above the floor.
			pos.y = 0.1f + size.y / 2f * 1.1f;
			obj.transform.position = pos;

			AttachMgr.AttachCtr(obj, 1 << LayerMask.NameToLayer("WallLayer"), obj.transform.forward, true, 0.3f);
		}
	}
	//缩放结构体
	public static void ScaleMgr(Transform trans, RaycastHit hit)
	{
		if (trans.name.Contains("hengliang"))
		{
			if (mState == 0)
			{
				Vector3 p1 = Vector3.zero;
				Vector3 p2 = Vector3.zero;
				// The axis is set to z just before the switch, so the z branch is the one that
				// runs.
				_pingXingAxis = PingXingAxis.z;
				switch (_pingXingAxis)
				{
					case PingXingAxis.z:
						if (Physics.Raycast(trans.position, trans.forward, out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer("WallLayer")))
						{
							p1 = hit.point;
						}
						if (Physics.Raycast(trans.position, -trans.forward, out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer("WallLayer")))
						{
							p2 = hit.point;
						}
						break;
					case PingXingAxis.x:
						if (Physics.Raycast(trans.position, trans.right, out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer("WallLayer")))
						{
							p1 = hit.point;
						}
						if (Physics.Raycast(trans.position, -trans.right, out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer("WallLayer")))
						{
							p2 = hit.point;
						}
						break;
					default:
						break;
				}
				// A zero vector means a ray found no wall, so the beam is stretched only when
				// walls were hit on both sides.
				if (p1 != Vector3.zero && p2 != Vector3.zero)
				{
					if (GameToolCtr.gameTool == GameToolCtr.GameToolState.CLOSE)
					{
						// The variable holds the current local scale; only its z is replaced by
						// the wall-to-wall distance.
						Vector3 eulerAngles = trans.localScale;
						float d = Vector3.Distance(p1, p2);
						Vector3 pos = (p1 + p2) / 2f;
						// The beam is hung just under the wall top: with wallHeight 2.8 and bounds
						// height 0.3, y = 2.8 − 0.15 + 0.1 = 2.75.
						pos.y = DHConfig.wallHeight - trans.GetComponent<BoxCollider>().bounds.size.y / 2f + 0.1f;
						trans.localScale = new Vector3(eulerAngles.x, eulerAngles.y, d);
						MergeDrag.CreateEightPoints(ClickModeType.JieGou, trans.gameObject);
						trans.position = pos;
						GameToolCtr.ActiveTool(trans);
						if (MBaseEvent.Instane.CubeObj.name.Contains("hengliang") && EnumList.mType == EnumList.ViewType.TwoD && !ShareFunction.CheckGuiRaycastObjects() && ModelAttribute_Struc.runingEnd == 0)
						{

							ModelAttribute_Struc.useFunc = ModelAttribute_Struc.UseFunc.Scale;
							ModelAttribute_Struc.GetModelSize(AttrNameType.struct_hengliang);
							ModelAttribute_Struc.useFunc = ModelAttribute_Struc.UseFunc.Slider;
						}
					}
				}
			}
		}
	}

	public static void DelObj()
	{
		if (MBaseEvent.Instane.CubeObj)
		{
			MonoBehaviour.print("删除结构体");
			GameObject.Destroy(MBaseEvent.Instane.CubeObj);
			MBaseEvent.Instane.mVisibleCtr(MEventType.EngineType.NONE, false);
			// Destroy takes effect at the end of the frame, so the name can still be read here.
			if (MBaseEvent.Instane.CubeObj.name.Contains("zhuzi") || MBaseEvent.Instane.CubeObj.name.Contains("hengliang") || MBaseEvent.Instane.CubeObj.name.Contains("ditai"))
				CommonUtils.CloseAttr(AttrNameType.struct_zhuzi);
		}

	}
	//创建结构体父节点
	public static void CreateJieGouParent()
	{
		if (!JieGouParent)
		{
			JieGouParent = new GameObject("JieGouParent");
			// Removing the handler before adding it keeps it subscribed only once, even if this
			// runs again.
			SystemEvt.updateEvt -= MergeDrag.MergeDragUpdate;
			SystemEvt.updateEvt += MergeDrag.MergeDragUpdate;
		}
	}
	static System.Action rv;

	//旋转主轴(灶台高度主轴)
	public static void mRoation(Transform terrian)
	{
		if (mTrans && mTrans.name == "rotation")
		{
			if (EnumList.mType == EnumList.ViewType.TwoD || EnumList.mType == EnumList.ViewType.Top)
			{
				if (mTrans.parent.gameObject.activeSelf)
				{
					Vector3 start = Vector3.zero;
					Vector3 end = Vector3.zero;
					if (MBaseEvent.Instane.CubeObj)
					{
						GameObject obj = MBaseEvent.Instane.CubeObj;
						// In state 1 the piece turns toward the handle. The handle's UI position
						// is projected into the world at depth 100 and leveled to the piece's
						// height. After LookAt, only the yaw minus 90 is kept.
						if (mState == 1)
						{
							start = mTrans.position;
							Camera mCamera = GameObject.Find("UIRoot").transform.Find("UI Camera").GetComponent<Camera>();
							start = RectTransformUtility.WorldToScreenPoint(mCamera, start);
							start = Camera.main.ScreenToWorldPoint(new Vector3(start.x, start.y, 100));
							start.y = obj.transform.position.y;
							obj.transform.LookAt(start);
							Vector3 eulerAngles = obj.transform.eulerAngles;
							obj.transform.eulerAngles = new Vector3(0, eulerAngles.y - 90, 0);
							start = terrian.transform.InverseTransformPoint(start);
						}
						else
						{
							// In other states the handle is moved to the UI position of a point
							// five half-widths along local x from the collider center.
							Vector3 center = obj.GetComponent<BoxCollider>().center;
							Vector3 size = obj.GetComponent<BoxCollider>().size / 2f;
							start = new Vector3(center.x + 5 * size.x, center.y + size.y, center.z);
							end = new Vector3(center.x + size.z, center.y + size.y, center.z);
							mTrans.transform.localPosition = ShareFunction.TurnToUGUI(Camera.main.WorldToScreenPoint(obj.transform.TransformPoint(start)));
						}
						// These calls draw a blue line from start to end only when made between
						// GL.Begin and GL.End.
						GL.Color(Color.blue);
						GL.Vertex(start);
						GL.Vertex(end);
					}
				}
			}
		}
	}
}
