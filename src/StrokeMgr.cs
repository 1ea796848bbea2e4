/*
 * Draws a box collider's outline with GL lines in the object's local space. It can also cast rays
 * from the box's faces or corners and draw each hit as a line, with a UI input field at its
 * midpoint showing the distance. Edits in those fields go to JieGouRayline.InputValue. State is
 * shared through static fields: the lazily built line material, the six fields in InputList, and
 * the parent object that holds the eight drag handles kept in JieGouRayline.dragList. mStrokeCube
 * is meant to be called each frame while GL drawing is allowed. UnabelText, Destroy and Display
 * manage the UI's lifetime and visibility.
 */
using script.common;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class StrokeMgr
{
	/// <summary>
	/// Each level adds to the last: STROKE draws the outline, RAY adds distance rays, INPUT adds
	/// the distance fields, and DRAGPOINT adds the eight drag handles plus JieGouMgr scaling and
	/// rotation.
	/// </summary>
	public enum GLType
	{
		STROKE = 0,
		STROKE_RAY = 1,
		STROKE_RAY_INPUT = 2,
		STROKE_RAY_INPUT_DRAGPOINT = 3
	}

	public enum CabinetType
	{
		HOME_DESIGN = 0,
		HOME_CUSTOMIZATION = 1
	}

	public enum Direction
	{
		Forward = 0,
		Right = 1,
		Back = 2,
		Left = 3,
		Up = 4,
		Down = 5
	}

	public enum DrawLineWay
	{
		Center,
		Vertex
	}

	/// <summary>
	/// Created once by CreateLineMaterial and then reused for every draw.
	/// </summary>
	private static Material lineMaterial;

	private static System.Action<BaseEventData> tt;

	/// <summary>
	/// Holds the text last read from an edited field in the onEndEdit handler.
	/// </summary>
	private static string str;

	/// <summary>
	/// Canvas container for the drag handles; destroying it also destroys the handles, since they
	/// are its children.
	/// </summary>
	private static GameObject parent;

	/// <summary>
	/// Six fields in the order forward, right, back, left, up, down; an index here equals the ray
	/// id used in Case2.
	/// </summary>
	public static List<InputField> InputList;

	static StrokeMgr()
	{
		str = null;
		parent = null;
		InputList = new List<InputField>();
	}

	/// <summary>
	/// GL.MultMatrix with localToWorldMatrix means every vertex is given in trans's local space.
	/// GL.Begin(1) is GL.LINES, so every two Vertex3 calls make one segment and each helper emits
	/// vertices in pairs.
	/// </summary>
	public static void mStrokeCube(Transform trans, GLType gLType, CabinetType cabinetType, DrawLineWay dlWay)
	{
		CreateLineMaterial();
		lineMaterial.SetPass(0);
		GL.PushMatrix();
		GL.MultMatrix(trans.localToWorldMatrix);
		GL.Begin(1);
		GL.Color(ColorMgr.strokeColor);
		// For HOME_CUSTOMIZATION, STROKE and STROKE_RAY draw nothing, and the two input modes draw
		// rays and fields but no outline.
		switch (gLType)
		{
		case GLType.STROKE:
			switch (cabinetType)
			{
			case CabinetType.HOME_DESIGN:
				UnabelText();
				Case1(trans, gLType);
				break;
			case CabinetType.HOME_CUSTOMIZATION:
				break;
			}
			break;
		case GLType.STROKE_RAY:
			switch (cabinetType)
			{
			case CabinetType.HOME_DESIGN:
				UnabelText();
				Case1(trans, gLType);
				Case2(trans, gLType, cabinetType, dlWay);
				break;
			case CabinetType.HOME_CUSTOMIZATION:
				break;
			}
			break;
		case GLType.STROKE_RAY_INPUT:
			switch (cabinetType)
			{
			case CabinetType.HOME_DESIGN:
				// This mode clears the drag handles but keeps the fields, so stepping down from
				// DRAGPOINT removes the handles only.
				if ((bool)parent)
				{
					UnityEngine.Object.Destroy(parent);
				}
				JieGouRayline.dragList.Clear();
				Case1(trans, gLType);
				break;
			case CabinetType.HOME_CUSTOMIZATION:
				break;
			}
			// Case2 runs before CreateInputUI here, so on the first call no fields exist yet and
			// UpdateInputLabelPos skips them; DRAGPOINT creates the fields first.
			Case2(trans, gLType, cabinetType, dlWay);
			CreateInputUI(trans, cabinetType, dlWay);
			break;
		case GLType.STROKE_RAY_INPUT_DRAGPOINT:
			CreateInputUI(trans, cabinetType, dlWay);
			switch (cabinetType)
			{
			case CabinetType.HOME_DESIGN:
				Case1(trans, gLType);
				Case2(trans, gLType, cabinetType, dlWay);
				break;
			case CabinetType.HOME_CUSTOMIZATION:
				break;
			}
			break;
		}
		GL.End();
		GL.PopMatrix();
	}

	/// <summary>
	/// Does nothing while no fields exist, so in that case the handle parent and dragList are left
	/// as they are.
	/// </summary>
	public static void UnabelText()
	{
		if (InputList.Count != 0)
		{
			for (int i = 0; i < InputList.Count; i++)
			{
				UnityEngine.Object.Destroy(InputList[i].gameObject);
			}
			if ((bool)parent)
			{
				UnityEngine.Object.Destroy(parent);
			}
			JieGouRayline.dragList.Clear();
			InputList.Clear();
		}
	}

	/// <summary>
	/// GetConerPoint0 gives corners 0–3 on the top face and 4–7 on the bottom face. The second
	/// vertex of each i→i+1 step takes its y from corner i, which keeps the step on corner i's
	/// face. At i=3 the segment therefore ends above corner 4, which is corner 0's position, not
	/// running down to corner 4. The i&lt;4 branch adds the vertical edges 0-4, 1-5, 2-6 and 3-7.
	/// The i==2 and last-step branches close 3→0 and 7→4.
	/// </summary>
	private static void Case1(Transform trans, GLType gLType)
	{
		List<Vector3> conerPoint = GetConerPoint0(trans, gLType);
		for (int i = 0; i + 1 < conerPoint.Count; i++)
		{
			if (i < conerPoint.Count - 1)
			{
				GL.Vertex3(conerPoint[i].x, conerPoint[i].y, conerPoint[i].z);
				GL.Vertex3(conerPoint[i + 1].x, conerPoint[i].y, conerPoint[i + 1].z);
				if (i < 4)
				{
					GL.Vertex3(conerPoint[i].x, conerPoint[i].y, conerPoint[i].z);
					GL.Vertex3(conerPoint[i + 4].x, conerPoint[i + 4].y, conerPoint[i + 4].z);
				}
			}
			if (i == 2)
			{
				GL.Vertex3(conerPoint[i + 1].x, conerPoint[i].y, conerPoint[i + 1].z);
				GL.Vertex3(conerPoint[0].x, conerPoint[0].y, conerPoint[0].z);
			}
			if (i == conerPoint.Count - 2)
			{
				GL.Vertex3(conerPoint[i + 1].x, conerPoint[i].y, conerPoint[i + 1].z);
				GL.Vertex3(conerPoint[4].x, conerPoint[4].y, conerPoint[4].z);
			}
		}
	}

	/// <summary>
	/// Casts up to six rays and draws each hit; then shows a field only where its ray hit and the
	/// scaled distance is above 30.
	/// </summary>
	private static void Case2(Transform trans, GLType gLType, CabinetType cbType, DrawLineWay dlWay)
	{
		List<Vector3> conerPoint = GetConerPoint1(trans, gLType, cbType, dlWay);
		if (conerPoint.Count == 0)
		{
			return;
		}
		// hitInfo is reused by every raycast, so mBtnCtr receives whatever the last raycast wrote.
		RaycastHit hitInfo = new RaycastHit();
		Vector3 corner0 = trans.transform.TransformPoint(conerPoint[0]);
		Vector3 corner1 = trans.transform.TransformPoint(conerPoint[1]);
		Vector3 corner2 = trans.transform.TransformPoint(conerPoint[2]);
		Vector3 corner3 = trans.transform.TransformPoint(conerPoint[3]);
		Vector3 corner4 = trans.transform.TransformPoint(conerPoint[4]);
		Vector3 corner5 = trans.transform.TransformPoint(conerPoint[5]);
		Vector3 forward = trans.forward;
		Vector3 right = trans.right;
		Vector3 forward2 = -trans.forward;
		Vector3 right2 = -trans.right;
		Vector3 up = trans.up;
		Vector3 direction = -trans.up;
		// Indexed by ray id, so hits[i] and distances[i] line up with InputList[i]; a miss leaves
		// 0 in both.
		int[] hits = new int[6];
		float[] distances = new float[6];
		switch (cbType)
		{
		case CabinetType.HOME_DESIGN:
			// Only the four horizontal rays are cast, and they hit only the "WallLayer" layer.
			if (Physics.Raycast(corner0, forward, out hitInfo, float.PositiveInfinity, 1 << LayerMask.NameToLayer("WallLayer")))
			{
				hits[0] = 1;
				distances[0] = GLlineAndIptxt(hitInfo, corner0, 0, trans, gLType);
			}
			if (Physics.Raycast(corner1, right, out hitInfo, float.PositiveInfinity, 1 << LayerMask.NameToLayer("WallLayer")))
			{
				hits[1] = 1;
				distances[1] = GLlineAndIptxt(hitInfo, corner1, 1, trans, gLType);
			}
			if (Physics.Raycast(corner2, forward2, out hitInfo, float.PositiveInfinity, 1 << LayerMask.NameToLayer("WallLayer")))
			{
				hits[2] = 1;
				distances[2] = GLlineAndIptxt(hitInfo, corner2, 2, trans, gLType);
			}
			if (Physics.Raycast(corner3, right2, out hitInfo, float.PositiveInfinity, 1 << LayerMask.NameToLayer("WallLayer")))
			{
				hits[3] = 1;
				distances[3] = GLlineAndIptxt(hitInfo, corner3, 3, trans, gLType);
			}
			break;
		case CabinetType.HOME_CUSTOMIZATION:
			switch (dlWay)
			{
			// No forward ray in this mode, so id 0 never fires; the rays hit any layer.
			case DrawLineWay.Center:
				if (Physics.Raycast(corner1, right, out hitInfo, float.PositiveInfinity))
				{
					hits[1] = 1;
					distances[1] = GLlineAndIptxt(hitInfo, corner1, 1, trans, gLType);
				}
				if (Physics.Raycast(corner2, forward2, out hitInfo, float.PositiveInfinity))
				{
					hits[2] = 1;
					distances[2] = GLlineAndIptxt(hitInfo, corner2, 2, trans, gLType);
				}
				if (Physics.Raycast(corner3, right2, out hitInfo, float.PositiveInfinity))
				{
					hits[3] = 1;
					distances[3] = GLlineAndIptxt(hitInfo, corner3, 3, trans, gLType);
				}
				if (Physics.Raycast(corner4, up, out hitInfo, float.PositiveInfinity))
				{
					hits[4] = 1;
					distances[4] = GLlineAndIptxt(hitInfo, corner4, 4, trans, gLType);
				}
				if (Physics.Raycast(corner5, direction, out hitInfo, float.PositiveInfinity))
				{
					hits[5] = 1;
					distances[5] = GLlineAndIptxt(hitInfo, corner5, 5, trans, gLType);
				}
				break;
			// Rays start from box corners instead of face centres; the ids still follow the side
			// order right, back, left, up, down.
			case DrawLineWay.Vertex:
				if (Physics.Raycast(corner0, right, out hitInfo, float.PositiveInfinity))
				{
					hits[1] = 1;
					distances[1] = GLlineAndIptxt(hitInfo, corner0, 1, trans, gLType);
				}
				if (Physics.Raycast(corner1, forward2, out hitInfo, float.PositiveInfinity))
				{
					hits[2] = 1;
					distances[2] = GLlineAndIptxt(hitInfo, corner1, 2, trans, gLType);
				}
				if (Physics.Raycast(corner2, right2, out hitInfo, float.PositiveInfinity))
				{
					hits[3] = 1;
					distances[3] = GLlineAndIptxt(hitInfo, corner2, 3, trans, gLType);
				}
				if (Physics.Raycast(corner0, up, out hitInfo, float.PositiveInfinity))
				{
					hits[4] = 1;
					distances[4] = GLlineAndIptxt(hitInfo, corner0, 4, trans, gLType);
				}
				// The downward ray counts only on "FloorLayer" and only for a collider tagged
				// "FLOOR".
				if (Physics.Raycast(corner3, direction, out hitInfo, float.PositiveInfinity, 1 << LayerMask.NameToLayer("FloorLayer")) && hitInfo.collider.tag == "FLOOR")
				{
					hits[5] = 1;
					distances[5] = GLlineAndIptxt(hitInfo, corner3, 5, trans, gLType);
				}
				break;
			}
			break;
		}
		// Visibility changes only while keyModel is canle; the loop reads InputList[0..5] and
		// relies on CreateInputUI having made all six. Outside the input modes the distances stay
		// float.MinValue, so those fields would be hidden.
		if (InputList.Count != 0 && JieGouRayline.keyModel == JieGouRayline.KeyModel.canle)
		{
			for (int i = 0; i < hits.Length; i++)
			{
				// Example: a hit at 0.02 world units gives 20, so its field is hidden; 0.5 gives
				// 500 and is shown.
				if (hits[i] == 1 && distances[i] > 30f)
				{
					if (!InputList[i].gameObject.activeSelf)
					{
						InputList[i].gameObject.SetActive(true);
					}
				}
				else if (InputList[i].gameObject.activeSelf)
				{
					InputList[i].gameObject.SetActive(false);
				}
			}
		}
		mBtnCtr(trans, corner1, hitInfo, gLType);
	}

	/// <summary>
	/// Only DRAGPOINT mode hands the transform and hit to JieGouMgr for scaling and rotation.
	/// </summary>
	private static void mBtnCtr(Transform transform, Vector3 p1, RaycastHit hit, GLType gLType)
	{
		switch (gLType)
		{
		case GLType.STROKE_RAY_INPUT_DRAGPOINT:
			JieGouMgr.ScaleMgr(transform, hit);
			JieGouMgr.mRoation(transform);
			break;
		}
	}

	/// <summary>
	/// The ends arrive in world space and are turned back into local space, because the GL matrix
	/// pushed by mStrokeCube already applies localToWorld.
	/// </summary>
	private static float GLlineAndIptxt(RaycastHit hit, Vector3 vv, int id, Transform trans, GLType gLType)
	{
		Vector3 v = trans.transform.InverseTransformPoint(vv);
		Vector3 p = trans.transform.InverseTransformPoint(hit.point);
		GL.Vertex3(v.x, v.y, v.z);
		GL.Vertex3(p.x, p.y, p.z);
		// float.MinValue is returned outside the input modes and stays below the 30 threshold.
		float result = float.MinValue;
		switch (gLType)
		{
		case GLType.STROKE_RAY_INPUT:
		case GLType.STROKE_RAY_INPUT_DRAGPOINT:
			result = UpdateInputLabelPos(v, p, id, trans);
			break;
		}
		return result;
	}

	/// <summary>
	/// Places field i at the screen position of the ray's midpoint and returns the length × 1000.
	/// Example: a 0.25-unit ray shows "250" and returns 250. It returns float.MinValue when trans
	/// is gone, fields are missing or i is out of range.
	/// </summary>
	private static float UpdateInputLabelPos(Vector3 v, Vector3 h, int i, Transform trans)
	{
		if ((bool)trans && InputList.Count != 0 && i < InputList.Count)
		{
			v = trans.transform.TransformPoint(v);
			h = trans.transform.TransformPoint(h);
			GameObject gameObject = InputList[i].gameObject;
			Vector2 vector = ShareFunction.TurnToUGUI(Camera.main.WorldToScreenPoint((v + h) / 2f));
			gameObject.transform.localPosition = vector;
			// Text is rewritten only while keyModel is canle; OnPointer switches to enter on
			// click, so a value being typed is not overwritten each frame.
			if (JieGouRayline.keyModel == JieGouRayline.KeyModel.canle)
			{
				float distance = Vector3.Distance(v, h);
				gameObject.GetComponent<InputField>().text = (distance * 1000f).ToString("F0");
				return distance * 1000f;
			}
		}
		return float.MinValue;
	}

	/// <summary>
	/// Runs on a click on any distance field.
	/// </summary>
	private static void OnPointer(BaseEventData data)
	{
		JieGouRayline.keyModel = JieGouRayline.KeyModel.enter;
	}

	/// <summary>
	/// Builds the six fields only while InputList is empty; later calls change nothing.
	/// </summary>
	public static void CreateInputUI(Transform transform, CabinetType cabinetType, DrawLineWay dlWay)
	{
		if (InputList.Count == 0)
		{
			GameObject original = Resources.Load<GameObject>("JieGou/InputField");
			Resources.UnloadUnusedAssets();
			string[] sideNames = new string[6]
			{
				"forward",
				"right",
				"back",
				"left",
				"up",
				"down"
			};
			for (int i = 0; i < sideNames.Length; i++)
			{
				GameObject gameObject = UnityEngine.Object.Instantiate(original);
				gameObject.transform.SetParent(CommonUtils.IsImportObj());
				// Each field starts hidden, and its name is the side name later passed to
				// JieGouRayline.InputValue.
				gameObject.transform.localPosition = Vector3.zero;
				gameObject.transform.localScale = Vector3.one;
				gameObject.SetActive(false);
				gameObject.name = sideNames[i];
				gameObject.GetComponent<InputField>().contentType = InputField.ContentType.DecimalNumber;
				InputList.Add(gameObject.GetComponent<InputField>());
				gameObject.AddComponent<InputFiledValue>();
				ShareFunction.EventSelf(gameObject, EventTriggerType.PointerClick, OnPointer);
				// gameObject is declared inside the loop body, so each handler keeps its own
				// field. cabinetType and dlWay are fixed when the fields are built. The value is
				// forwarded only when it differs from InputFiledValue.currValue.
				gameObject.GetComponent<InputField>().onEndEdit.AddListener(delegate
				{
					str = gameObject.GetComponent<InputField>().text;
					if (!(str == InputFiledValue.currValue))
					{
						JieGouRayline.InputValue(str, gameObject.name, cabinetType, dlWay);
					}
				});
			}
		}
	}

	/// <summary>
	/// Returns the eight box corners in local space, top face first, then bottom face in the same
	/// order. An empty list comes back when transform is missing.
	/// </summary>
	private static List<Vector3> GetConerPoint0(Transform transform, GLType gLType)
	{
		List<Vector3> list = new List<Vector3>();
		if ((bool)transform)
		{
			// bounds.center is in world space and is converted to local space; BoxCollider.size is
			// already local, so half of it is the local extent.
			Vector3 center = transform.GetComponent<BoxCollider>().bounds.center;
			Vector3 vector = transform.GetComponent<BoxCollider>().size / 2f;
			center = transform.InverseTransformPoint(center);
			list.Add(new Vector3(center.x - vector.x, center.y + vector.y, center.z + vector.z));
			list.Add(new Vector3(center.x + vector.x, center.y + vector.y, center.z + vector.z));
			list.Add(new Vector3(center.x + vector.x, center.y + vector.y, center.z - vector.z));
			list.Add(new Vector3(center.x - vector.x, center.y + vector.y, center.z - vector.z));
			list.Add(new Vector3(center.x - vector.x, center.y - vector.y, center.z + vector.z));
			list.Add(new Vector3(center.x + vector.x, center.y - vector.y, center.z + vector.z));
			list.Add(new Vector3(center.x + vector.x, center.y - vector.y, center.z - vector.z));
			list.Add(new Vector3(center.x - vector.x, center.y - vector.y, center.z - vector.z));
			// In DRAGPOINT mode this also creates or places the drag handles as a side effect.
			if (gLType == GLType.STROKE_RAY_INPUT_DRAGPOINT)
			{
				DragPointMgr(transform);
			}
		}
		return list;
	}

	/// <summary>
	/// Returns six ray start points in local space, one per ray id; Case2 returns early when the
	/// list is empty.
	/// </summary>
	private static List<Vector3> GetConerPoint1(Transform trans, GLType gLType, CabinetType cbType, DrawLineWay dlWay)
	{
		List<Vector3> list = new List<Vector3>();
		Vector3 center = trans.GetComponent<BoxCollider>().bounds.center;
		Vector3 vector = trans.GetComponent<BoxCollider>().size / 2f;
		Vector3 localScale = trans.localScale;
		if ((bool)trans)
		{
			center = trans.InverseTransformPoint(center);
			switch (cbType)
			{
			case CabinetType.HOME_DESIGN:
				list.Add(new Vector3(center.x, center.y, center.z + vector.z));
				list.Add(new Vector3(center.x + vector.x, center.y, center.z));
				list.Add(new Vector3(center.x, center.y, center.z - vector.z));
				list.Add(new Vector3(center.x - vector.x, center.y, center.z));
				// Slots 4 and 5 are zero fillers so Case2 can read six entries; this mode casts no
				// rays from them.
				list.Add(Vector3.zero);
				list.Add(Vector3.zero);
				break;
			case CabinetType.HOME_CUSTOMIZATION:
				switch (dlWay)
				{
				case DrawLineWay.Center:
					// In Center mode each start point sits 0.01 inside the matching face centre.
					list.Add(new Vector3(center.x, center.y, center.z + vector.z - 0.01f));
					list.Add(new Vector3(center.x + vector.x - 0.01f, center.y, center.z));
					list.Add(new Vector3(center.x, center.y, center.z - vector.z + 0.01f));
					list.Add(new Vector3(center.x - vector.x + 0.01f, center.y, center.z));
					list.Add(new Vector3(center.x, center.y + vector.y - 0.01f, center.z));
					list.Add(new Vector3(center.x, center.y - vector.y + 0.01f, center.z));
					break;
				case DrawLineWay.Vertex:
					// Corners: 0 (+x,+y,+z), 1 (+x,+y,−z), 2 (−x,+y,+z), 3 (+x,−y,+z).
					list.Add(new Vector3(center.x + vector.x, center.y + vector.y, center.z + vector.z));
					list.Add(new Vector3(center.x + vector.x, center.y + vector.y, center.z - vector.z));
					list.Add(new Vector3(center.x - vector.x, center.y + vector.y, center.z + vector.z));
					list.Add(new Vector3(center.x + vector.x, center.y - vector.y, center.z + vector.z));
					list.Add(Vector3.zero);
					list.Add(Vector3.zero);
					break;
				}
				break;
			}
		}
		return list;
	}

	/// <summary>
	/// Builds the line material once from the built-in "Hidden/Internal-Colored" shader, with
	/// culling and depth writes turned off.
	/// </summary>
	private static void CreateLineMaterial()
	{
		if (!lineMaterial)
		{
			Shader shader = Shader.Find("Hidden/Internal-Colored");
			lineMaterial = new Material(shader);
			lineMaterial.hideFlags = HideFlags.HideAndDontSave;
			lineMaterial.SetInt("_SrcBlend", 5);
			lineMaterial.SetInt("_DstBlend", 10);
			lineMaterial.SetInt("_Cull", 0);
			lineMaterial.SetInt("_ZWrite", 0);
		}
	}

	/// <summary>
	/// The first call only creates eight handles under the parent and adds them to dragList; later
	/// calls place them. This method needs dragList to hold eight entries.
	/// </summary>
	private static void DragPointMgr(Transform transform)
	{
		if (JieGouRayline.dragList.Count == 0)
		{
			GameObject original = Resources.Load<GameObject>("JieGou/dragBtn");
			Resources.UnloadUnusedAssets();
			if (!parent)
			{
				parent = new GameObject("JieGou");
				parent.transform.SetParent(CommonUtils.SetCanvas());
				parent.transform.localPosition = Vector3.zero;
				parent.transform.localScale = Vector3.one;
				// Sibling index 0 puts the container first among the canvas's children.
				parent.transform.SetSiblingIndex(0);
			}
			for (int i = 0; i < 8; i++)
			{
				GameObject gameObject = UnityEngine.Object.Instantiate(original);
				gameObject.transform.localPosition = Vector3.zero;
				gameObject.transform.SetParent(parent.transform);
				gameObject.AddComponent<JieGouDragPointMgr>();
				gameObject.transform.localScale = Vector3.one;
				JieGouRayline.dragList.Add(gameObject);
				gameObject.name = i.ToString();
			}
		}
		else
		{
			// Uses the collider's local center directly, because TransformPoint below maps each
			// point to world space.
			Vector3 center = transform.GetComponent<BoxCollider>().center;
			Vector3 halfSize = transform.GetComponent<BoxCollider>().size / 2f;
			List<Vector3> list = new List<Vector3>();
			// Points run around the top face: corner, edge middle, corner and so on. The order
			// matches the handle names "0" to "7".
			list.Add(new Vector3(center.x - halfSize.x, center.y + halfSize.y, center.z + halfSize.z));
			list.Add(new Vector3(center.x, center.y + halfSize.y, center.z + halfSize.z));
			list.Add(new Vector3(center.x + halfSize.x, center.y + halfSize.y, center.z + halfSize.z));
			list.Add(new Vector3(center.x + halfSize.x, center.y + halfSize.y, center.z));
			list.Add(new Vector3(center.x + halfSize.x, center.y + halfSize.y, center.z - halfSize.z));
			list.Add(new Vector3(center.x, center.y + halfSize.y, center.z - halfSize.z));
			list.Add(new Vector3(center.x - halfSize.x, center.y + halfSize.y, center.z - halfSize.z));
			list.Add(new Vector3(center.x - halfSize.x, center.y + halfSize.y, center.z));
			// Vector3.Angle is unsigned (0–180), so mSetEur recovers the direction of turn from
			// localEulerAngles.y.
			float value = Vector3.Angle(transform.right, Vector3.right);
			for (int j = 0; j < list.Count; j++)
			{
				if (JieGouRayline.dragList == null)
				{
					break;
				}
				GameObject gameObject = JieGouRayline.dragList[j];
				Vector3 position = transform.TransformPoint(list[j]);
				Vector2 screenPoint = Camera.main.WorldToScreenPoint(position);
				gameObject.transform.localPosition = ShareFunction.TurnToUGUI(screenPoint);
				switch (j)
				{
				case 0:
					mSetEur(gameObject, 90f, value, transform);
					break;
				case 1:
					mSetEur(gameObject, 0f, value, transform);
					break;
				case 2:
					mSetEur(gameObject, 0f, value, transform);
					break;
				case 3:
					mSetEur(gameObject, -90f, value, transform);
					break;
				case 4:
					mSetEur(gameObject, -90f, value, transform);
					break;
				case 5:
					mSetEur(gameObject, -180f, value, transform);
					break;
				case 6:
					mSetEur(gameObject, 180f, value, transform);
					break;
				case 7:
					mSetEur(gameObject, 90f, value, transform);
					break;
				}
				gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Example: at yaw 30, value1 is 30 and handle 0 gets z = 90 − 30 = 60. At yaw 330 (−30),
	/// value1 is also 30 and it gets 90 + 30 = 120.
	/// </summary>
	private static void mSetEur(GameObject transform, float value0, float value1, Transform trans)
	{
		if (trans.localEulerAngles.y > 180f)
		{
			transform.transform.eulerAngles = new Vector3(0f, 0f, value0 + value1);
		}
		else
		{
			transform.transform.eulerAngles = new Vector3(0f, 0f, value0 - value1);
		}
	}

	/// <summary>
	/// Places a copy of pre 100 units to the right of parent's local position, names it "rotation"
	/// and gives it drag behaviour.
	/// </summary>
	private static void mCreateRoationBtn(GameObject parent, GameObject pre)
	{
		GameObject gameObject = UnityEngine.Object.Instantiate(pre);
		gameObject.transform.SetParent(parent.transform);
		gameObject.transform.localPosition = parent.transform.localPosition + new Vector3(100f, 0f, 0f);
		gameObject.transform.localScale = Vector3.one;
		gameObject.name = "rotation";
		gameObject.AddComponent<JieGouDragPointMgr>();
	}

	/// <summary>
	/// Removes only the input fields; the handles, their parent and dragList are left alone.
	/// </summary>
	public static void Destroy()
	{
		for (int i = 0; i < InputList.Count; i++)
		{
			if ((bool)InputList[i])
			{
				UnityEngine.Object.Destroy(InputList[i].gameObject);
			}
		}
		InputList.Clear();
	}

	/// <summary>
	/// Shows or hides the fields, the drag handles and their container together, skipping any that
	/// were already destroyed.
	/// </summary>
	public static void Display(bool bl)
	{
		for (int i = 0; i < InputList.Count; i++)
		{
			if ((bool)InputList[i])
			{
				InputList[i].gameObject.SetActive(bl);
			}
		}
		for (int j = 0; j < JieGouRayline.dragList.Count; j++)
		{
			if ((bool)JieGouRayline.dragList[j])
			{
				JieGouRayline.dragList[j].SetActive(bl);
			}
		}
		if ((bool)parent)
		{
			parent.SetActive(bl);
		}
	}
}
