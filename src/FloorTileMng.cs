/*
 * Turns the user's hard-decoration picks into textures and geometry on the house. A catalogue pick
 * arrives through a GameMessage handler and sets a click mode, the textures and IDs to use, and
 * the laying pattern. The next left click in the scene reaches OnObjClick through the per-frame
 * Update hook. It then applies the pick to the hit floor, wall or roof, or builds a skirting,
 * ceiling, border or moulding strip for the room. CreareTileTex composes pattern textures and
 * SetMat maps them and records each result in MatData.yzInfo by object name. SaveMatInfo and
 * RestoreMat write that dictionary out and rebuild it for a loaded house, and Clear puts original
 * textures back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Alchemy;
using LitJson;
using script.common;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// All members are static, so there is one selection state for the whole application, and each
/// catalogue pick overwrites the previous one. Initialize must run before any handler here, because
/// the coroutine host and the Update hook are set up there.
/// </summary>
public class FloorTileMng
{
	/// <summary>
	/// 左键单击状态
	/// </summary>
	public enum LeftMouseClickMode
	{
		/// <summary>
		/// 无
		/// </summary>
		None = 0,

		/// <summary>
		/// 拼花
		/// </summary>
		ProgramTex = 1,

		/// <summary>
		/// 踢脚线
		/// </summary>
		KickingLine = 2,

		/// <summary>
		/// 装饰线
		/// </summary>
		DecoratingLine = 3,

		/// <summary>
		/// 细胞装饰线
		/// </summary>
		cell_DecoratingLine = 4,

		/// <summary>
		/// 细胞顶脚线
		/// </summary>
		cell_dingjiaoxian = 5,

		/// <summary>
		/// 波导线
		/// </summary>
		Bodaxian = 6,

		/// <summary>
		/// 磨边
		/// </summary>
		GrindingKnife = 7,

		/// <summary>
		/// DiaoDing has no branch in the switch of OnObjClick, so a left click made while this mode
		/// is set changes nothing there.
		/// </summary>
		DiaoDing = 8
	}

	/// <summary>
	/// Ceiling lines built by this class, keyed by object name (CeilingLine_ plus the room index).
	/// A new line for the same room destroys and replaces the old one, and Clear destroys them all
	/// and empties the dictionary.
	/// </summary>
	public static Dictionary<string, GameObject> createdObjs = new Dictionary<string, GameObject>();
	/// <summary>
	/// FloorCoroutine component that Initialize attaches to the Earth object. Texture downloads run
	/// on it, so a new pick or a right click can stop them with StopAllCoroutines.
	/// </summary>
	private static MonoBehaviour coroutine;

	/// <summary>
	/// Textures for the current pick. OnObjClick copies this list into each new YZInfo, and the
	/// strip builders read only its first entry, so it must not be empty when a skirting, border or
	/// moulding click arrives.
	/// </summary>
	private static List<Texture> textures = new List<Texture>();
	/// <summary>
	/// Material IDs for the current pick. They are stored with each result as texturIds and are
	/// what SaveMatInfo writes and Restore downloads again. Skirting and moulding picks leave this
	/// list empty.
	/// </summary>
	private static List<string> Ids = new List<string>();
	/// <summary>
	/// Laying pattern for the next ProgramTex click. In CreareTileTex it decides how many textures
	/// are read and how they are composed.
	/// </summary>
	private static ProgramMapType curType = ProgramMapType.ZhiPu;
	/// <summary>
	/// Last catalogue category received by OnTileItemClick; only stored here.
	/// </summary>
	private static CommIngType commingType;

	/// <summary>
	/// Scratch image handed by ref to every FloorTiledMgr pattern call. All compositions share this
	/// one field, and any call may replace it.
	/// </summary>
	private static Texture2D noBorderImage;
	/// <summary>
	/// What the next left click in the scene does. Most branches of OnObjClick set it back to None
	/// once they have run, and a right press always cancels it.
	/// </summary>
	public static LeftMouseClickMode clickMode = LeftMouseClickMode.None;

	/// <summary>
	/// False while DownTex is loading textures, and OnObjClick ignores scene clicks while it is
	/// false. A completed GetTextures sets it back to true, and so does stopping the download with
	/// a right press or a pick that needs no download.
	/// </summary>
	private static bool readyToClick = true;

	/// <summary>
	/// Set when a catalogue item is picked and cleared on the next left button release in the
	/// scene.
	/// </summary>
	public static bool flag = false;

	/// <summary>
	/// Keeps Initialize and UnInitialize paired, so the message handlers and the Update hook are
	/// added at most once and removed only when they were added.
	/// </summary>
	private static bool active = false;


	/// <summary>
	/// 打开硬装系统
	/// </summary>
	public static void Initialize(bool showYingZhuang = false)
	{
		// With showYingZhuang the mode is entered: payProject stays YingZhuang until
		// UIHardFitting.OnClose resets it. Otherwise it is set only around the view switch.
		EnumList.payProject = EnumList.PayProjec.YingZhuang;
		Mess.OnViewState(EnumList.ViewType.ThreeD);
		if (showYingZhuang)
		{
			Message_Deal.IsTagType(true, MainState.YingZhuang);
			CommInter.OnOpenWindow(PanelName.UIHardFitting);
		}
		else
			EnumList.payProject = EnumList.PayProjec.NONE;
		// A repeated call only switches the view and tag again. It adds no second coroutine host
		// or handler set.
		if (active)
			return;
		active = true;
		// Coroutines need a MonoBehaviour host, and this class is static, so one FloorCoroutine is
		// added to the Earth object and used for every download.
		coroutine = script.common.SystemEvt.Earth.gameObject.AddComponent<FloorCoroutine>();
		GameMessage<MessageDef.OnProgrammeType>.msgHandler += OnItemClick;
		GameMessage<MessageDef.OnEditorFloorTile>.msgHandler += OnTilePropertyChange;
		GameMessage<MessageDef.OnEditorWidthTile>.msgHandler += OnWidthChange;
		GameMessage<MessageDef.OnReMaterial>.msgHandler += OnTexChangge;
		GameMessage<MessageDef.IsCommTexture>.msgHandler += OnTileItemClick;
		SystemEvt.updateEvt += Update;
	}

	/// <summary>
	/// 关闭打开硬装系统
	/// </summary>
	private static void UnInitialize()
	{
		Debug.Log("结束硬装");
		// Each -= below must match a += in Initialize. The active check keeps the removal from
		// running twice.
		if (!active)
			return;
		active = false;
		Message_Deal.IsTagType(false, MainState.YingZhuang);
		GameMessage<MessageDef.OnProgrammeType>.msgHandler -= OnItemClick;
		GameMessage<MessageDef.OnEditorFloorTile>.msgHandler -= OnTilePropertyChange;
		GameMessage<MessageDef.OnEditorWidthTile>.msgHandler -= OnWidthChange;
		GameMessage<MessageDef.OnReMaterial>.msgHandler -= OnTexChangge;
		GameMessage<MessageDef.IsCommTexture>.msgHandler -= OnTileItemClick;
		SystemEvt.updateEvt -= Update;
	}

	/// <summary>
	/// Handles a pattern pick. The ID list comes from GetIDs for the chosen pattern, not from the
	/// message. Any earlier download is stopped before the new one starts, so only one coroutine
	/// writes textures at a time.
	/// </summary>
	private static void OnItemClick(MessageDef.OnProgrammeType arg)
	{
		clickMode = LeftMouseClickMode.ProgramTex;
		flag = true;
		curType = arg.arg_type;
		Ids = new List<string>(GetIDs(curType));
		coroutine.StopAllCoroutines();
		coroutine.StartCoroutine(DownTex(arg.arg_texrure));
	}

	/// <summary>
	/// Shows the wait cursor for the whole download, then the picked image as the cursor. The
	/// parameter only sets the cursor; the textures used later come from Ids through GetTextures.
	/// </summary>
	private static IEnumerator DownTex(Texture2D tex)
	{
		readyToClick = false;
		MouseController.SetMouseCursor(CoordinateTrans.cursor[0], EnumList.MouseStyle.Wait);
		yield return GetTextures(Ids);
		MouseController.SetMouseCursor(tex, EnumList.MouseStyle.Tex);
	}

	/// <summary>
	/// Turns the string IDs into ints and steps MatData.GetTexturs one frame at a time. int.Parse
	/// throws on a non-numeric ID. After the last step it reads the enumerator's Current as the
	/// texture array that replaces textures.
	/// </summary>
	private static IEnumerator GetTextures(List<string> picIDs)
	{
		int[] ids = new int[picIDs.Count];
		for (int i = 0; i < picIDs.Count; i++)
			ids[i] = int.Parse(picIDs[i]);
		var ie = MatData.GetTexturs(ids);
		while (ie.MoveNext())
			yield return Message_Deal.IEwaitForEndOfFrame;

		// The last value the enumerator yielded is taken as the result. If it is not a Texture[],
		// the cast gives null and the List constructor throws, so readyToClick is never set back.
		textures = new List<Texture>(ie.Current as Texture[]);
		readyToClick = true;
		yield return true;
	}

	/**@MethodName : OnTileItemClick
     * @Description : 点击瓷砖
     * @Para  : MessageDef.IsCommTexture arg
     * @Return :
     * */
	private static void OnTileItemClick(MessageDef.IsCommTexture arg)
	{
		Debug.Log(arg.arg_Type);
		commingType = arg.arg_Type;
		flag = true;
		// Each category sets clickMode and fills textures and Ids for the scene click that
		// follows. Categories not listed change only commingType and flag.
		switch (arg.arg_Type)
		{
			// Grinding keeps only the cursor image; textures and Ids are left as they were.
			// OnObjClick later passes CoordinateTrans.mouseStyle to PinHuaMgr.
			case CommIngType.yz_grindingKnife:
				coroutine.StopAllCoroutines();
				readyToClick = true;
				MouseController.SetMouseCursor(arg.arg_texture as Texture2D, EnumList.MouseStyle.Tex);
				clickMode = LeftMouseClickMode.GrindingKnife;
				break;
			case CommIngType.yz_ceramicTile:
				// In the tile editor a tile object is made at once instead of arming a click. It
				// is a 0.6 by 0.6 square with corners (0,0), (0,0.6), (0.6,0.6) and (0.6,0).
				// EveryFrame moves it with the mouse, and the next left press starts laying it.
				if (EnumList.payProject == EnumList.PayProjec.TileEidtor)
				{
					Tile.flag = true;
					// Only one drag tile exists at a time, so an earlier one that was never laid
					// is destroyed first.
					if (Tile.dragObj)
						UnityEngine.GameObject.Destroy(Tile.dragObj);
					var pos = new Vector2[4]
					{
						new Vector2(0f, 0f),
						new Vector2(0f, 0.6f),
						new Vector2(0.6f, 0.6f),
						new Vector2(0.6f, 0f)
					};
					// Tile.num is incremented after use, so the names run Tile0, Tile1 and so on.
					Tile.dragObj = Tile.CreateTileObj(pos, arg.arg_texture, "Tile" + Tile.num++);
					Tile.firstTile = true;
					offset = Vector3.zero;
				}
				else
				{
					// Outside the editor a single tile is applied straight-laid with the texture
					// already in the message. No download starts, and any running one is stopped.
					coroutine.StopAllCoroutines();
					readyToClick = true;
					MouseController.SetMouseCursor(arg.arg_texture as Texture2D, EnumList.MouseStyle.Tex);
					clickMode = LeftMouseClickMode.ProgramTex;
					curType = ProgramMapType.ZhiPu;
					Ids.Clear();
					Ids.Add(arg.arg_id);
					textures.Clear();
					textures.Add(arg.arg_texture);
				}

				break;
			case CommIngType.yz_Bodaxian:
				clickMode = LeftMouseClickMode.Bodaxian;
				// The border texture is downloaded by its fixed ID. The texture in the message
				// only becomes the cursor.
				var ids = GetIDs(ProgramMapType.BoDao_WuJiaoZhuan);
				if (ids == null)
					return;
				Ids.Clear();
				textures.Clear();
				for (int i = 0; i < ids.Length; i++)
				{
					Ids.Add(ids[i]);
				}

				coroutine.StopAllCoroutines();
				coroutine.StartCoroutine(DownTex(arg.arg_texture as Texture2D));
				break;
			case CommIngType.yz_KickingLine:
				// Skirting uses the message texture directly and has no ID, so Ids is emptied.
				coroutine.StopAllCoroutines();
				readyToClick = true;
				Ids.Clear();
				textures.Clear();
				textures.Add(arg.arg_texture);
				MouseController.SetMouseCursor(arg.arg_texture as Texture2D, EnumList.MouseStyle.Tex);
				clickMode = LeftMouseClickMode.KickingLine;
				break;
			case CommIngType.yz_DecoratingLine:
				DecLine(arg.arg_texture, LeftMouseClickMode.DecoratingLine);
				break;
			case CommIngType.cell_DecoratingLine:
				DecLine(arg.arg_texture, LeftMouseClickMode.cell_DecoratingLine);
				break;
			case CommIngType.cell_dingjiaoxian:
				DecLine(arg.arg_texture, LeftMouseClickMode.cell_dingjiaoxian);
				break;
			// Carpet uses seamless laying with its single ID. textures gets the message texture
			// now, and DownTex replaces it with the downloaded one when it finishes.
			case CommIngType.yz_Carpet: //地毯
				clickMode = LeftMouseClickMode.ProgramTex;
				curType = ProgramMapType.WuFengZhiPu;
				Ids.Clear();
				textures.Clear();
				Ids.Add(arg.arg_id);
				textures.Add(arg.arg_texture);
				coroutine.StopAllCoroutines();
				coroutine.StartCoroutine(DownTex(arg.arg_texture as Texture2D));
				break;
			// Flooring, wall coverings and paints take the same path as carpet. For WuFengZhiPu,
			// CreareTileTex returns the single texture unchanged.
			case CommIngType.yz_Floor: //地板
			case CommIngType.yz_wallpaper: //墙布
			case CommIngType.yz_WallCloth: //墙纸
			case CommIngType.cell_tuliao: //涂料
			case CommIngType.cell_youqi: //油漆
				clickMode = LeftMouseClickMode.ProgramTex;
				curType = ProgramMapType.WuFengZhiPu;
				Ids.Clear();
				textures.Clear();
				Ids.Add(arg.arg_id);
				textures.Add(arg.arg_texture);
				coroutine.StopAllCoroutines();
				coroutine.StartCoroutine(DownTex(arg.arg_texture as Texture2D));
				break;
		}
	}

	/// <summary>
	/// Shared by the three moulding categories. They use the message texture with no ID and differ
	/// only in the click mode, which later decides the branch in OnObjClick and the panel
	/// CreateDecLine opens.
	/// </summary>
	private static void DecLine(Texture m_texture, LeftMouseClickMode m_clickedMode)
	{
		coroutine.StopAllCoroutines();
		readyToClick = true;
		Ids.Clear();
		textures.Clear();
		textures.Add(m_texture);
		MouseController.SetMouseCursor(m_texture as Texture2D, EnumList.MouseStyle.Tex);
		clickMode = m_clickedMode;
	}

	/// <summary>
	/// Runs every frame through SystemEvt.updateEvt while the system is active. Button events are
	/// handled before EveryFrame, so a press that lays the drag tile clears Tile.dragObj before it
	/// would be moved again.
	/// </summary>
	private static void Update()
	{
		if (Input.GetMouseButtonDown(0))
			_LeftMouseButtonDown();
		if (Input.GetMouseButtonUp(0))
			_LeftMouseButtonUp();

		if (Input.GetMouseButtonDown(1))
			_RightMouseButtonDown();
		if (Input.GetMouseButtonUp(1))
			_RightMouseButtonUp();
		EveryFrame();
	}

	private static void _LeftMouseButtonDown()
	{
		// A press over a UI element never reaches the scene.
		if (EventSystem.current.IsPointerOverGameObject())
			return;
		// mNull is invoked on every scene press but one on a structure or its handles (JieGouDrag
		// calls it itself, then opens the structure's size panel and outline). ShowInfo hooks
		// ClosePlane to it, so an open settings panel closes when the user clicks into the scene.
		if (SystemEvt.mNull != null && !Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out _, float.PositiveInfinity, 1 << LayerMask.NameToLayer("JieGou")))
			SystemEvt.mNull();
		// Only the first collider under the cursor counts, and OnObjClick filters it by tag. A ray
		// that hits nothing skips the pick entirely.
		if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out var hit))
		{
			OnObjClick(hit);
		}

		if (EnumList.payProject == EnumList.PayProjec.TileEidtor)
		{
			// firstTile marks a drag tile just created from the catalogue. The first press after
			// that starts laying it and drops the reference. firstTile is cleared on every press
			// in the editor.
			if (Tile.dragObj && Tile.firstTile)
			{
				Tile.StartPadding(Tile.dragObj);
				Tile.dragObj = null;
			}

			Tile.firstTile = false;
		}
	}

	/// <summary>
	/// Offset from a grabbed tile's position to the point where it was hit, set in OnObjClick.
	/// EveryFrame adds it to the ray point, so the tile keeps its grab point instead of jumping to
	/// the cursor. Only x and z are used.
	/// </summary>
	private static Vector3 offset;

	private static void _LeftMouseButtonUp()
	{
		if (EventSystem.current.IsPointerOverGameObject())
			return;
		// Releasing the button ends any drag in the tile editor. A selected tile is laid, then the
		// drag state is reset and EndTilePading is called.
		if (EnumList.payProject == EnumList.PayProjec.TileEidtor)
		{
			if (Tile.tileSeltObj)
			{
				Tile.Padding();
			}

			Tile.dragObj = null;
			Tile.firstTile = false;
			Tile.EndTilePading();
		}

		if (flag)
			flag = false;
	}

	private static void _RightMouseButtonDown()
	{
		if (EventSystem.current.IsPointerOverGameObject())
			return;
		// A right press cancels the pending pick. Downloads stop and clickMode returns to None, so
		// the next left click only opens settings for a recorded object.
		coroutine.StopAllCoroutines();
		readyToClick = true;
		clickMode = LeftMouseClickMode.None;
		if (EnumList.payProject == EnumList.PayProjec.TileEidtor)
		{
			Tile.firstTile = false;
			Tile.EndTilePading();
		}
	}

	private static void _RightMouseButtonUp()
	{
		if (EnumList.payProject == EnumList.PayProjec.TileEidtor)
		{
			// A drag tile not yet laid is destroyed when the right button is released.
			if (Tile.dragObj)
			{
				UnityEngine.GameObject.Destroy(Tile.dragObj);
				Tile.dragObj = null;
			}
		}
	}

	private static void EveryFrame()
	{
		if (EnumList.payProject == EnumList.PayProjec.TileEidtor)
		{
			if (Tile.dragObj != null)
			{
				// The ray hits only the EditRegion layer, so the tile slides over the editing
				// area. Its height stays at Tile.objPos_y, and the moved tile is then passed to
				// AttachToPoint.
				if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out var hit, float.PositiveInfinity,
					1 << LayerMask.NameToLayer("EditRegion")))
				{
					Tile.dragObj.transform.position = new Vector3(hit.point.x + offset.x, Tile.objPos_y,
						hit.point.z + offset.z);
					Tile.AttachToPoint(Tile.dragObj);
				}
			}
		}
	}

	/**@MethodName : OnTilePropertyChange
     * @Description : 瓷砖属性变化
     * @Para  : MessageDef.OnEditorFloorTile arg
     * @Return :
     * */
	private static void OnTilePropertyChange(MessageDef.OnEditorFloorTile arg)
	{
		// The object's name must be a key in MatData.yzInfo, or the indexer throws. Border strips
		// keep their current mapping and are left alone.
		if (MatData.yzInfo[arg.arg_obj.name].YZ_Type == YZ_type.Bodaxian_WuJiao)
			return;
		var info = MatData.yzInfo[arg.arg_obj.name];
		// Only the stored offsets, angle and alignment change here. The composed texture is kept
		// and only the UVs are rebuilt, while OnWidthChange recomposes the texture.
		info.matInfo.ofstX = arg.arg_x;
		info.matInfo.ofstY = arg.arg_y;
		info.matInfo.angle = arg.arg_angle;
		info.matInfo.aliType = arg.arg_alignMent;
		// Wall faces stand upright, so their polygon is first laid flat. It is centred on its
		// centroid, rotated so the face normal points up, then turned so the first edge points
		// along +Z. UVs built from that flat copy follow the wall's own edges.
		if (arg.arg_obj.CompareTag("WALL") && arg.arg_obj.GetComponent<PolygonInfo>() != null)
		{
			var poly = arg.arg_obj.GetComponent<PolygonInfo>();
			//将多边形旋转到XZ平面
			var rot = Quaternion.FromToRotation(poly.polyNormal, Vector3.up);
			List<Vector3> ver = new List<Vector3>(poly.polygon);
			var center = AnalyticGeometry3D.CalcCenter(ver.ToArray());
			for (int i = 0; i < ver.Count; i++)
			{
				ver[i] -= center;
			}

			for (int i = 0; i < ver.Count; i++)
			{
				ver[i] = rot * ver[i];
			}

			//将xz平面的图形旋转后与1,0,1对齐
			Quaternion rotationXzTransform;
			// FromToRotation has no unique axis for exactly opposite vectors. An edge pointing
			// along -Z therefore gets an explicit half turn about Y, which is what the quaternion
			// (0,1,0,0) encodes.
			if ((ver[1] - ver[0]).normalized == -Vector3.forward)
				rotationXzTransform = new Quaternion(0, 1, 0, 0);
			else
				rotationXzTransform = Quaternion.FromToRotation(ver[1] - ver[0], Vector3.forward);
			for (int i = 0; i < ver.Count; i++)
			{
				ver[i] = rotationXzTransform * ver[i];
			}

			// The temporary mesh only supplies vertices and bounds to T_BuildUV. The returned UVs
			// go onto the real mesh, so that mesh must have as many vertices as poly.polygon, in
			// the same order.
			Mesh mesh = new Mesh();
			mesh.vertices = ver.ToArray();
			mesh.RecalculateBounds();

			// Offsets are divided by 1000 before use, so a stored 250 becomes 0.25. Width and
			// height are passed as stored.
			Vector2[] uvs = MeshGenerator.T_BuildUV(mesh, new Vector2(info.matInfo.width, info.matInfo.height),
				new Vector2(info.matInfo.ofstX / 1000f, info.matInfo.ofstY / 1000f),
				info.matInfo.angle, info.matInfo.aliType, false);
			arg.arg_obj.GetComponent<MeshFilter>().mesh.uv = uvs;
		}
		else
		{
			// Other objects, and walls without PolygonInfo, are mapped from their own mesh, with no
			// flattening step.
			Vector2[] uvs = MeshGenerator.T_BuildUV(arg.arg_obj.GetComponent<MeshFilter>().mesh,
				new Vector2(info.matInfo.width, info.matInfo.height),
				new Vector2(info.matInfo.ofstX / 1000f, info.matInfo.ofstY / 1000f), //x,y
				info.matInfo.angle, info.matInfo.aliType, false);
			arg.arg_obj.GetComponent<MeshFilter>().mesh.uv = uvs;
		}
	}

	/**@MethodName : OnWidthChange
     * @Description : 宽度缝隙变化
     * @Para  : MessageDef.OnEditorWidthTile arg
     * @Return :
     * */
	private static void OnWidthChange(MessageDef.OnEditorWidthTile arg)
	{
		if (MatData.yzInfo[arg.arg_obj.name].YZ_Type == YZ_type.Bodaxian_WuJiao)
			return;
		// The joint width changes the composed image itself, so SetMat recomposes it and rebuilds
		// the UVs. The value reaches the pattern builders cast to int.
		MatData.yzInfo[arg.arg_obj.name].matInfo.lineWidth = arg.arg_width;
		SetMat(MatData.yzInfo[arg.arg_obj.name]);
	}

	private static void OnTexChangge(MessageDef.OnReMaterial arg)
	{
		// The new list is stored before the type check, so border strips keep it too.
		MatData.yzInfo[arg.arg_obj.name].texs = arg.arg_texture;
		if (MatData.yzInfo[arg.arg_obj.name].YZ_Type == YZ_type.Bodaxian_WuJiao)
		{
			// Border strips get the first texture on every one of their materials as it is, with
			// no pattern. Any other object is recomposed by SetMat with its stored pattern, which
			// needs at least as many textures as that pattern reads.
			Material[] mats = MatData.yzInfo[arg.arg_obj.name].thisObj.GetComponent<MeshRenderer>().materials;
			for (int i = 0; i < mats.Length; i++)
			{
				mats[i].mainTexture = MatData.yzInfo[arg.arg_obj.name].texs[0];
			}
		}
		else
			SetMat(MatData.yzInfo[arg.arg_obj.name]);
	}

	/**@MethodName : OnObjClick
     * @Description : 瓷砖点击分发
     * @Para  : RaycastHit hit
     * @Return :
     * */
	private static void OnObjClick(RaycastHit hit)
	{
		// Only floors, walls, tiles, border strips, edit-region planes and roofs react. Every
		// other hit, including mouldings, skirting and ceiling lines, returns here.
		if (!hit.collider.CompareTag("FLOOR") &&
		    !hit.collider.CompareTag("WALL") &&
		    !hit.collider.CompareTag("YZ_ceramicTile") &&
		    !hit.collider.CompareTag("YZ_BoDa") &&
		    !hit.collider.CompareTag("EditRegion_PL") &&
		    !hit.collider.CompareTag("roof"))
			return;
		// This check comes after the tag filter and before tile selection. While a download runs,
		// a press in the tile editor does not select or drag a tile either.
		if (!readyToClick)
			return;
		GameObject hitObj = hit.collider.gameObject;
		if (EnumList.payProject == EnumList.PayProjec.TileEidtor)
		{
			// In the tile editor, pressing a laid tile selects it and starts dragging it; pressing
			// anything else clears the selection.
			if (hitObj.CompareTag("YZ_ceramicTile"))
			{
				offset = hitObj.transform.position - hit.point;
				Tile.dragObj = hitObj;
				Tile.seltObj = hitObj;
			}
			else
			{
				Tile.seltObj = null;
			}
		}

		switch (clickMode)
		{
			// Grinding goes either onto a new PinHuaObject on the edit-region plane or onto the
			// clicked floor. Any other surface only ends the mode and leaves the cursor as it was.
			case LeftMouseClickMode.GrindingKnife:
				if (hit.collider.CompareTag("EditRegion_PL"))
				{
					var prefab = Resources.Load("ShuiDao/Prefabs/PinHuaObject") as GameObject;
					// The shared parent is made on first use and placed under the parent of the
					// current edit region, so EditRegion.curEditRg must be set here.
					if (PinHuaMgr.pinHuaObjParent == null)
					{
						var g = new GameObject("pinHuaObjParent");
						g.tag = "PinHua";
						g.layer = LayerMask.NameToLayer("EditRegion");
						g.transform.localPosition = Vector3.zero;
						g.transform.localScale = Vector3.one;
						g.transform.SetParent(EditRegion.curEditRg.parent);
						PinHuaMgr.pinHuaObjParent = g;
					}

					// Placed at the hit point's x and z with y fixed at 0.12, under the shared
					// parent.
					var pingHua = GameObject.Instantiate(prefab,
						new Vector3(hit.point.x, 0.12f, hit.point.z), Quaternion.identity, PinHuaMgr.pinHuaObjParent.transform);
					pingHua.layer = LayerMask.NameToLayer("EditRegion");
					// ObjectDrag is added only when the prefab lacks it.
					if (!pingHua.GetComponent<ObjectDrag>())
						pingHua.AddComponent<ObjectDrag>();
					PinHuaMgr.SetPlaneTexture(pingHua, CoordinateTrans.mouseStyle);
					MouseController.SetMouseCursor(null, EnumList.MouseStyle.None);
					MouseController.FinishOperate();
				}
				else if (hit.collider.CompareTag("FLOOR"))
				{
					PinHuaMgr.SetPlaneTexture(hit.transform.gameObject, CoordinateTrans.mouseStyle);
					MouseController.SetMouseCursor(null, EnumList.MouseStyle.None);
					MouseController.FinishOperate();
				}

				clickMode = LeftMouseClickMode.None;
				break;
			case LeftMouseClickMode.ProgramTex:
				YZInfo info;
				// An object decorated before keeps its origTex, so Clear can still put the first
				// texture back. textures and Ids are copied, so later picks do not change this
				// record. The record starts with LeftUp alignment and zero offsets and angle.
				if (MatData.yzInfo.ContainsKey(hit.collider.name))
					info = new YZInfo(new List<Texture>(textures), hitObj, YZ_type.ProgramTex, AlignmentType.LeftUp, 0f, 0f, 0f, 1f)
					{
						texturIds = new List<string>(Ids),
						origTex = MatData.yzInfo[hit.collider.name].origTex
					};
				else
					info = new YZInfo(new List<Texture>(textures), hitObj, YZ_type.ProgramTex, AlignmentType.LeftUp, 0f, 0f, 0f, 1f)
					{
						texturIds = new List<string>(Ids)
					};
				info.matInfo.programMapType = curType;

				MouseController.SetMouseCursor(null, EnumList.MouseStyle.None);
				MouseController.FinishOperate();
				// SetMat returns null when CreareTileTex has no case for curType. The object is
				// then left as it was and a tip is shown. The cursor and mode are reset in both
				// cases.
				if (SetMat(info) == null) CommonUtils.SetTips(true, "暂未实现此拼法");
				clickMode = LeftMouseClickMode.None;
				break;
			case LeftMouseClickMode.KickingLine:
				Debug.Log("KickingLine");
				// Skirting runs around a room, so hits on walls or tiles cancel the mode with a
				// tip to pick the floor.
				if (hit.collider.CompareTag("YZ_DecoratingLine") || hit.collider.name.Contains("tile_cube") || hit.collider.CompareTag("WALL"))
				{
					CommonUtils.SetTips(true, "请选择地面");
					MouseController.SetMouseCursor(null, EnumList.MouseStyle.None);
					MouseController.FinishOperate();
					clickMode = LeftMouseClickMode.None;
					return;
				}

				// -1 means the point lies in no room. The mode stays armed, so the user can click
				// again.
				int roomIndex = DrawHouseUnit.unique.CheckWhichRoomIn(hit.point);
				if (roomIndex == -1)
				{
					CommonUtils.SetTips(true, "请点击房间内区域");
					return;
				}

				var kl = KickingLine(textures[0], roomIndex);
				YZInfo yzInfo = new YZInfo(new List<Texture>(textures), kl, YZ_type.KickingLine, AlignmentType.LeftUp, 0f, 0f,
					0f, 1f) { texturIds = new List<string>(Ids) };
				// Skirting objects are named KickingLine_ plus the room index, so a room holds one
				// skirting. The new strip is built first, then the previous strip's object is
				// destroyed at once and its record and createdObjs entry replaced.
				if (MatData.yzInfo.ContainsKey(kl.name))
				{
					UnityEngine.Object.DestroyImmediate(MatData.yzInfo[kl.name].thisObj);
					createdObjs.Remove(kl.name);

					if (MatData.yzInfo.ContainsKey(kl.name))
						MatData.yzInfo.Remove(kl.name);
					MatData.yzInfo.Add(kl.name, yzInfo);
				}
				else
					MatData.yzInfo.Add(kl.name, yzInfo);

				MouseController.SetMouseCursor(null, EnumList.MouseStyle.None);
				MouseController.FinishOperate();
				clickMode = LeftMouseClickMode.None;
				break;
			// Mouldings follow the clicked surface's own polygon, so CreateDecLine builds them
			// from the hit object instead of from a room.
			case LeftMouseClickMode.DecoratingLine:
			case LeftMouseClickMode.cell_DecoratingLine:
				CreateDecLine(hitObj, hit, clickMode);
				break;
			case LeftMouseClickMode.cell_dingjiaoxian:
				// Ceiling lines are tracked in createdObjs, not yzInfo, so SaveMatInfo does not
				// save them but Clear destroys them. clickMode is not reset in this branch, so
				// each further click rebuilds the line of the clicked room until a right press.
				int roomIndexDingJiaoXian = DrawHouseUnit.unique.CheckWhichRoomIn(hit.point);
				if (roomIndexDingJiaoXian == -1)
				{
					CommonUtils.SetTips(true, "请点击房间内区域");
					return;
				}

				var ceilingLine = CeilingLine(roomIndexDingJiaoXian);
				// Destroy takes effect at the end of the frame, but the old entry is removed from
				// the dictionary at once so the new line can take the same key.
				if (createdObjs.ContainsKey(ceilingLine.name))
				{
					UnityEngine.GameObject.Destroy(createdObjs[ceilingLine.name]);
					createdObjs.Remove(ceilingLine.name);
				}

				createdObjs.Add(ceilingLine.name, ceilingLine);
				CommInter.OnOpenWindow(PanelName.UILineSection, new UILineSectionData(CommIngType.cell_dingjiaoxian), true, null);
				MouseController.SetMouseCursor(null, EnumList.MouseStyle.None);
				MouseController.FinishOperate();
				break;
			case LeftMouseClickMode.Bodaxian:
				if (hit.collider.CompareTag("YZ_DecoratingLine") || hit.collider.name.Contains("tile_cube") || hit.collider.CompareTag("WALL"))
				{
					CommonUtils.SetTips(true, "请选择地面");
					MouseController.SetMouseCursor(null, EnumList.MouseStyle.None);
					MouseController.FinishOperate();
					clickMode = LeftMouseClickMode.None;
					return;
				}

				// Border strips follow the same room lookup and floor-only rule as skirting.
				int index = DrawHouseUnit.unique.CheckWhichRoomIn(hit.point);
				if (index == -1)
				{
					CommonUtils.SetTips(true, "请点击房间内区域");
					return;
				}

				// Border objects are named boda_ plus the room index and are replaced like
				// skirting. The downloaded border ID is stored, so the strip is saved with it.
				var go = BoDaoXian(textures[0], index);
				YZInfo yz = new YZInfo(new List<Texture>(textures), go, YZ_type.Bodaxian_WuJiao, AlignmentType.LeftUp, 0f, 0f, 0f,
					1f)
				{
					texturIds = new List<string>(Ids)
				};
				if (MatData.yzInfo.ContainsKey(go.name))
				{
					UnityEngine.Object.DestroyImmediate(MatData.yzInfo[go.name].thisObj);
					createdObjs.Remove(go.name);

					if (MatData.yzInfo.ContainsKey(go.name))
						MatData.yzInfo.Remove(go.name);
					MatData.yzInfo.Add(go.name, yz);
				}
				else
					MatData.yzInfo.Add(go.name, yz);

				MouseController.SetMouseCursor(null, EnumList.MouseStyle.None);
				MouseController.FinishOperate();
				clickMode = LeftMouseClickMode.None;

				break;
			// With nothing armed, pressing a recorded object opens its settings panel.
			case LeftMouseClickMode.None:
			{
				if (MatData.yzInfo.ContainsKey(hit.collider.name))
				{
					var f = MatData.yzInfo[hit.collider.name];
					ShowInfo(f);
				}

				break;
			}
		}
	}

	/// <summary>
	/// 显示设置瓷砖的属性面板
	/// </summary>
	/// <param name="info"></param>
	private static void ShowInfo(YZInfo info)
	{
		// Each call adds one ClosePlane subscription to mNull. Removing a handler takes one -= per
		// subscription, and removing one that is not there does nothing.
		CommInter.OnOpenWindow(PanelName.UIRegionalSetting, new UIRegionalSettingData(info), true, null);
		SystemEvt.mNull += ClosePlane;
	}

	public static void ClosePlane()
	{
		// Closes both panels this class may have opened and unhooks itself, so later scene presses
		// do not call it again.
		CommInter.OnCloseWindow(PanelName.UIAttrWallpaper, true);
		SystemEvt.mNull -= ClosePlane;
		CommInter.OnCloseWindow(PanelName.UIRegionalSetting, true);
		SystemEvt.mNull -= ClosePlane;
	}

	/// <summary>
	/// 设置tile属性
	/// </summary>
	/// <param name="info">相关的所有属性</param>
	/// <param name="_obj">不为空时，才赋值</param>
	/// <returns>返回设置的纹理</returns>
	public static Texture SetMat(YZInfo info, UnityEngine.GameObject _obj = null)
	{
		// When _obj is given, the record is rebound to that object before anything else.
		if (_obj != null)
			info.thisObj = _obj;
		var obj = info.thisObj;
		// Renderer.material gives this renderer its own material instance, so the new texture does
		// not spread to other objects that share the material.
		Material mat = obj.GetComponent<MeshRenderer>().material;
		var mainTex = CreareTileTex(info); //创建平铺纹理
		// A null texture means the pattern has no case. The record is then not stored and the
		// object keeps its material.
		if (mainTex == null)
			return mainTex;
		// Records are keyed by object name, so objects with the same name share one entry and the
		// latest call wins.
		if (MatData.yzInfo.ContainsKey(obj.name))
			MatData.yzInfo[obj.name] = info;
		else
			MatData.yzInfo.Add(obj.name, info);
		mat.mainTexture = mainTex;
		info.mainTex = mat.mainTexture;
		//计算UV
		obj.GetComponent<MeshFilter>().mesh.RecalculateBounds();
		Vector2[] uvs;
		var poly = obj.GetComponent<PolygonInfo>();
		// Walls are laid flat the same way as in OnTilePropertyChange. A wall without PolygonInfo
		// is mapped from its own mesh.
		if (obj.CompareTag("WALL") && poly != null)
		{
			//将多边形旋转到XZ平面
			var rot = Quaternion.FromToRotation(poly.polyNormal, Vector3.up);
			List<Vector3> ver = new List<Vector3>(poly.polygon);
			var center = AnalyticGeometry3D.CalcCenter(ver.ToArray());
			for (int i = 0; i < ver.Count; i++)
			{
				ver[i] -= center;
			}

			for (int i = 0; i < ver.Count; i++)
			{
				ver[i] = rot * ver[i];
			}

			//将xz平面的图形旋转后与1,0,1对齐
			Quaternion rotationXzTransform;
			if ((ver[1] - ver[0]).normalized == -Vector3.forward)
				rotationXzTransform = new Quaternion(0, 1, 0, 0);
			else
				rotationXzTransform = Quaternion.FromToRotation(ver[1] - ver[0], Vector3.forward);
			for (int i = 0; i < ver.Count; i++)
			{
				ver[i] = rotationXzTransform * ver[i];
			}

			Mesh mesh = new Mesh();
			mesh.vertices = ver.ToArray();
			mesh.RecalculateBounds();
			uvs = MeshGenerator.T_BuildUV(mesh, new Vector2(info.matInfo.width, info.matInfo.height),
				new Vector2(info.matInfo.ofstX / 1000f, info.matInfo.ofstY / 1000f),
				info.matInfo.angle, info.matInfo.aliType, false);
		}
		else
			uvs = MeshGenerator.T_BuildUV(obj.GetComponent<MeshFilter>().mesh,
				new Vector2(info.matInfo.width, info.matInfo.height),
				new Vector2(info.matInfo.ofstX / 1000f, info.matInfo.ofstY / 1000f), //x,y
				info.matInfo.angle, info.matInfo.aliType, false);

		obj.GetComponent<MeshFilter>().mesh.uv = uvs;
		return mat.mainTexture;
	}

	/// <summary>
	/// 重新创建瓷砖纹理
	/// </summary>
	/// <param name="info"></param>
	private static Texture CreareTileTex(YZInfo info)
	{
		// Each case rebuilds info.texs with exactly the textures that pattern reads. A longer list
		// is trimmed, and a shorter one throws ArgumentOutOfRangeException. lineWidth is cast to
		// int, so 2.7 becomes 2.
		switch (info.matInfo.programMapType)
		{
			// Seamless laying returns the first texture unchanged, and no image is composed.
			case ProgramMapType.WuFengZhiPu:
				info.texs = new List<Texture> { info.texs[0] };
				return info.texs[0];
			case ProgramMapType.JiaoCuoPu:
				info.texs = new List<Texture> { info.texs[0], info.texs[1] };
				return FloorTiledMgr.JiaoCuoPu(info.texs[0] as Texture2D, info.texs[1] as Texture2D, info.thisObj, ref noBorderImage, (int)info.matInfo.lineWidth);
			case ProgramMapType.SanJiaoPu:
				info.texs = new List<Texture> { info.texs[0], info.texs[1] };
				return FloorTiledMgr.SanJiaoPu(info.texs[0] as Texture2D, info.texs[1] as Texture2D, info.thisObj, ref noBorderImage, (int)info.matInfo.lineWidth);
			case ProgramMapType.SanLiuJiuPu:
				info.texs = new List<Texture> { info.texs[0] };
				return FloorTiledMgr.SanLiuJiuPu(info.texs[0] as Texture2D, info.thisObj, ref noBorderImage, (int)info.matInfo.lineWidth);
			case ProgramMapType.SanJiaoPu_2:
				info.texs = new List<Texture> { info.texs[0], info.texs[1] };
				return FloorTiledMgr.SanJiaoPu_2(info.texs[0] as Texture2D, info.texs[1] as Texture2D, info.thisObj,
					ref noBorderImage, (int)info.matInfo.lineWidth);
			case ProgramMapType.JianGePu:
				info.texs = new List<Texture> { info.texs[0], info.texs[1] };
				return FloorTiledMgr.JianGePu(info.texs[0] as Texture2D, info.texs[1] as Texture2D, info.thisObj,
					ref noBorderImage, (int)info.matInfo.lineWidth);
			case ProgramMapType.ZhiPu:
				info.texs = new List<Texture> { info.texs[0] };
				return FloorTiledMgr.ZhiPu(info.texs[0] as Texture2D, info.thisObj, ref noBorderImage, (int)info.matInfo.lineWidth);
			case ProgramMapType.FengChePu:
				info.texs = new List<Texture> { info.texs[0], info.texs[1] };
				return FloorTiledMgr.FengChePu(info.texs[0] as Texture2D, info.texs[1] as Texture2D, info.thisObj, ref noBorderImage, (int)info.matInfo.lineWidth);
			case ProgramMapType.XuanFengPu:
				info.texs = new List<Texture> { info.texs[0] };
				return FloorTiledMgr.XuanFengPu(info.texs[0] as Texture2D, info.thisObj, ref noBorderImage, (int)info.matInfo.lineWidth);
			case ProgramMapType.DaZhuanQianXiaoZhuan:
				info.texs = new List<Texture> { info.texs[0], info.texs[1] };
				return FloorTiledMgr.DaZhuanQianXiaoZhuan(info.texs[0] as Texture2D, info.texs[1] as Texture2D, info.thisObj, ref noBorderImage, (int)info.matInfo.lineWidth);
			case ProgramMapType.DaZhuanQianXiaoZhuan_201:
				info.texs = new List<Texture> { info.texs[0], info.texs[1], info.texs[2] };
				return FloorTiledMgr.DaZhuanQianXiaoZhuan_201(info.texs[0] as Texture2D, info.texs[1] as Texture2D, info.texs[2] as Texture2D, info.thisObj, ref noBorderImage, (int)info.matInfo.lineWidth);
			case ProgramMapType.DaZhuanQianXiaoZhuan_202:
				info.texs = new List<Texture> { info.texs[0], info.texs[1], info.texs[2] };
				return FloorTiledMgr.DaZhuanQianXiaoZhuan_202(info.texs[0] as Texture2D, info.texs[1] as Texture2D, info.texs[2] as Texture2D, info.thisObj, ref noBorderImage, (int)info.matInfo.lineWidth);
			case ProgramMapType.DaZhuanQianXiaoZhuan_301:
				info.texs = new List<Texture> { info.texs[0], info.texs[1], info.texs[2] };
				return FloorTiledMgr.DaZhuanQianXiaoZhuan_301(info.texs[0] as Texture2D, info.texs[1] as Texture2D, info.texs[2] as Texture2D, info.thisObj, ref noBorderImage, (int)info.matInfo.lineWidth);
			case ProgramMapType.DaZhuanQianXiaoZhuan_302:
				info.texs = new List<Texture> { info.texs[0], info.texs[1], info.texs[2] };
				return FloorTiledMgr.DaZhuanQianXiaoZhuan_302(info.texs[0] as Texture2D, info.texs[1] as Texture2D, info.texs[2] as Texture2D, info.thisObj, ref noBorderImage, (int)info.matInfo.lineWidth);
			case ProgramMapType.DaZhuanQianXiaoZhuan_303:
				info.texs = new List<Texture> { info.texs[0], info.texs[1], info.texs[2] };
				return FloorTiledMgr.DaZhuanQianXiaoZhuan_303(info.texs[0] as Texture2D, info.texs[1] as Texture2D, info.texs[2] as Texture2D, info.thisObj, ref noBorderImage, (int)info.matInfo.lineWidth);
			case ProgramMapType.GongZiPu:
				info.texs = new List<Texture> { info.texs[0]};
				return FloorTiledMgr.GongZiPu(info.texs[0] as Texture2D, info.thisObj, ref noBorderImage, (int)info.matInfo.lineWidth);
			case ProgramMapType.CuoWeiPu:
				info.texs = new List<Texture> { info.texs[0],info.texs[1] };
				return FloorTiledMgr.CuoWeiPu(info.texs[0] as Texture2D, info.texs[1] as Texture2D, info.thisObj, ref noBorderImage, (int)info.matInfo.lineWidth);
			case ProgramMapType.BianZhiPu:
				info.texs = new List<Texture> { info.texs[0],info.texs[1] };
				return  FloorTiledMgr.BianZhiPu(info.texs[0] as Texture2D, info.texs[1] as Texture2D, info.thisObj, ref noBorderImage, (int)info.matInfo.lineWidth);
			case ProgramMapType.LiTiPu:
				info.texs = new List<Texture> { info.texs[0],info.texs[1],info.texs[2] };
				return FloorTiledMgr.LiTiPu(info.texs[0] as Texture2D, info.texs[1] as Texture2D, info.texs[2] as Texture2D, info.thisObj, ref noBorderImage, (int)info.matInfo.lineWidth);
			case ProgramMapType.SanWeiYiTi:
				info.texs = new List<Texture> { info.texs[0],info.texs[1],info.texs[2] };
				return FloorTiledMgr.SanWeiYiTi(info.texs[0] as Texture2D, info.texs[1] as Texture2D, info.texs[2] as Texture2D, info.thisObj, ref noBorderImage, (int)info.matInfo.lineWidth); 
			case ProgramMapType.DaZhuanQianXiaoZhuan_304:
				info.texs = new List<Texture> {info.texs[0], info.texs[1] };
				return FloorTiledMgr.DaZhuanQianXiaoZhuan_304(info.texs[0] as Texture2D, info.texs[1] as Texture2D, info.thisObj, ref noBorderImage, (int)info.matInfo.lineWidth);
			case ProgramMapType.XingGuangCuiCan:
				info.texs = new List<Texture> { info.texs[0], info.texs[1] };
				return FloorTiledMgr.XingGuangCuiCan(info.texs[0] as Texture2D, info.texs[1] as Texture2D, info.thisObj, ref noBorderImage, (int)info.matInfo.lineWidth);
			case ProgramMapType.FengChePu_2:
				info.texs = new List<Texture> { info.texs[0], info.texs[1] };
				return FloorTiledMgr.FengChePu_2(info.texs[0] as Texture2D, info.texs[1] as Texture2D, info.thisObj,
					ref noBorderImage, (int)info.matInfo.lineWidth);
			case ProgramMapType.pxcw_2_1:
				info.texs = new List<Texture> { info.texs[0], info.texs[1] };
				return FloorTiledMgr.PingXingCuoWei21(info.texs[0] as Texture2D, info.texs[1] as Texture2D, info.thisObj, ref noBorderImage, (int)info.matInfo.lineWidth);
			case ProgramMapType.jingzipu_2_1:
				info.texs = new List<Texture> { info.texs[0], info.texs[1] };
				return FloorTiledMgr.JingZiPu21(info.texs[0] as Texture2D, info.texs[1] as Texture2D, info.thisObj, ref noBorderImage, (int)info.matInfo.lineWidth);
			case ProgramMapType.jjxy:
				info.texs = new List<Texture> { info.texs[0], info.texs[1] };
				return FloorTiledMgr.JinJinXiangYi(info.texs[0] as Texture2D, info.texs[1] as Texture2D, info.thisObj, ref noBorderImage, (int)info.matInfo.lineWidth);
			case ProgramMapType.LiuJiaoPu:
				info.texs = new List<Texture> { info.texs[0] };
				return FloorTiledMgr.LiuBianPu(info.texs[0] as Texture2D, info.thisObj, ref noBorderImage, (int)info.matInfo.lineWidth);
			case ProgramMapType.pingxingpu_1_1:
				info.texs = new List<Texture> { info.texs[0], info.texs[1] };
				return FloorTiledMgr.PingXingPu1(info.texs[0] as Texture2D, info.texs[1] as Texture2D, info.thisObj, ref noBorderImage, (int)info.matInfo.lineWidth);
			case ProgramMapType.tizipu_3:
				info.texs = new List<Texture> { info.texs[0], info.texs[1] };
				return FloorTiledMgr.TiZiPu3(info.texs[0] as Texture2D, info.texs[1] as Texture2D, info.thisObj, ref noBorderImage, (int)info.matInfo.lineWidth);
			case ProgramMapType.PingXingPu41111:
				info.texs = new List<Texture> { info.texs[0], info.texs[1], info.texs[2], info.texs[3] };
				return FloorTiledMgr.PingXingPu41111(info.texs[0] as Texture2D, info.texs[1] as Texture2D, info.texs[2] as Texture2D, info.texs[3] as Texture2D, info.thisObj, ref noBorderImage, (int)info.matInfo.lineWidth);
			case ProgramMapType.JiaoCuoPu282:
				info.texs = new List<Texture> { info.texs[0], info.texs[1] };
				return FloorTiledMgr.JiaoCuoPu282(info.texs[0] as Texture2D, info.texs[1] as Texture2D, info.thisObj, ref noBorderImage, (int)info.matInfo.lineWidth);
			case ProgramMapType.JiaoCuoPu3222:
				info.texs = new List<Texture> { info.texs[0], info.texs[1], info.texs[2] };
				return FloorTiledMgr.JiaoCuoPu3222(info.texs[0] as Texture2D, info.texs[1] as Texture2D, info.texs[2] as Texture2D, info.thisObj, ref noBorderImage, (int)info.matInfo.lineWidth);
			case ProgramMapType.yugupin:
				info.texs = new List<Texture> { info.texs[0], info.texs[1], info.texs[2] };
				return FloorTiledMgr.YuGuPin(info.texs[0] as Texture2D, info.texs[1] as Texture2D, info.texs[2] as Texture2D, info.thisObj, ref noBorderImage, (int)info.matInfo.lineWidth);
			case ProgramMapType.fengchepu_3_1:
				info.texs = new List<Texture> { info.texs[0], info.texs[1], info.texs[2], info.texs[3], info.texs[4] };
				return FloorTiledMgr.FengChePu31(info.texs[0] as Texture2D,
					info.texs[1] as Texture2D, info.texs[2] as Texture2D,
					info.texs[3] as Texture2D, info.texs[4] as Texture2D, info.thisObj, ref noBorderImage,
					(int)info.matInfo.lineWidth);
			case ProgramMapType.fengchepu_3_2:
				info.texs = new List<Texture>
					{ info.texs[0], info.texs[1], info.texs[2], info.texs[3], info.texs[4], info.texs[5], info.texs[6] };
				return FloorTiledMgr.FengChePu32(info.texs[0] as Texture2D,
					info.texs[1] as Texture2D, info.texs[2] as Texture2D,
					info.texs[3] as Texture2D, info.texs[4] as Texture2D,
					info.texs[5] as Texture2D, info.texs[6] as Texture2D,
					info.thisObj, ref noBorderImage,
					(int)info.matInfo.lineWidth);
			case ProgramMapType.fengchepu_3:
				info.texs = new List<Texture> { info.texs[0], info.texs[1] };
				return FloorTiledMgr.FengChePu3(info.texs[0] as Texture2D, info.texs[1] as Texture2D,
					info.thisObj, ref noBorderImage,
					(int)info.matInfo.lineWidth);
			case ProgramMapType.fengchepu_4:
				info.texs = new List<Texture> { info.texs[0], info.texs[1] };
				return FloorTiledMgr.FengChePu4(info.texs[0] as Texture2D, info.texs[1] as Texture2D,
					info.thisObj, ref noBorderImage,
					(int)info.matInfo.lineWidth);
			case ProgramMapType.fengchepu_7:
				info.texs = new List<Texture> { info.texs[0], info.texs[1] };
				return FloorTiledMgr.FengChePu7(info.texs[0] as Texture2D, info.texs[1] as Texture2D,
					info.thisObj, ref noBorderImage,
					(int)info.matInfo.lineWidth);
			case ProgramMapType.fengchepu_8:
				info.texs = new List<Texture> { info.texs[0], info.texs[1], info.texs[2], info.texs[3] };
				return FloorTiledMgr.FengChePu8(info.texs[0] as Texture2D,
					info.texs[1] as Texture2D, info.texs[2] as Texture2D,
					info.texs[3] as Texture2D, info.thisObj, ref noBorderImage,
					(int)info.matInfo.lineWidth);
			case ProgramMapType.MoFang211:
				info.texs = new List<Texture> { info.texs[0], info.texs[1] };
				return FloorTiledMgr.MoFangPu211(info.texs[0] as Texture2D, info.texs[1] as Texture2D, info.thisObj, ref noBorderImage, (int)info.matInfo.lineWidth);
			case ProgramMapType.MoFang241:
				info.texs = new List<Texture> { info.texs[0], info.texs[1] };
				return FloorTiledMgr.MoFangPu241(info.texs[0] as Texture2D, info.texs[1] as Texture2D, info.thisObj, ref noBorderImage, (int)info.matInfo.lineWidth);
			case ProgramMapType.MoFang246:
				info.texs = new List<Texture> { info.texs[0], info.texs[1] };
				return FloorTiledMgr.MoFangPu246(info.texs[0] as Texture2D, info.texs[1] as Texture2D, info.thisObj, ref noBorderImage, (int)info.matInfo.lineWidth);
			case ProgramMapType.MoFang253:
				info.texs = new List<Texture> { info.texs[0], info.texs[1] };
				return FloorTiledMgr.MoFangPu253(info.texs[0] as Texture2D, info.texs[1] as Texture2D, info.thisObj, ref noBorderImage, (int)info.matInfo.lineWidth);
			case ProgramMapType.MoFang3184:
				info.texs = new List<Texture> { info.texs[0], info.texs[1], info.texs[2] };
				return  FloorTiledMgr.MoFangPu3184(info.texs[0] as Texture2D, info.texs[1] as Texture2D, info.texs[2] as Texture2D, info.thisObj, ref noBorderImage, (int)info.matInfo.lineWidth);
			case ProgramMapType.MoFang38122:
				info.texs = new List<Texture> { info.texs[0], info.texs[1],info.texs[2] };
				return FloorTiledMgr.MoFangPu38122(info.texs[0] as Texture2D, info.texs[1] as Texture2D, info.texs[2] as Texture2D, info.thisObj, ref noBorderImage, (int)info.matInfo.lineWidth); 
			case ProgramMapType.MoFang3984:
				info.texs = new List<Texture> { info.texs[0], info.texs[1],info.texs[2] };
				return FloorTiledMgr.MoFangPu3984(info.texs[0] as Texture2D, info.texs[1] as Texture2D, info.texs[2] as Texture2D, info.thisObj, ref noBorderImage, (int)info.matInfo.lineWidth);
			case ProgramMapType.spgzp_1:
				info.texs = new List<Texture> { info.texs[0], info.texs[1] };
				return FloorTiledMgr.ShuangPinGongZi1(info.texs[0] as Texture2D, info.texs[1] as Texture2D, info.thisObj, ref noBorderImage, (int)info.matInfo.lineWidth);
			case ProgramMapType.spgzp_2:
				info.texs = new List<Texture> { info.texs[0], info.texs[1] };
				return FloorTiledMgr.ShuangPinGongZi2(info.texs[0] as Texture2D, info.texs[1] as Texture2D, info.thisObj, ref noBorderImage, (int)info.matInfo.lineWidth);
			case ProgramMapType.hsp_1:
				info.texs = new List<Texture> { info.texs[0], info.texs[1] };
				return FloorTiledMgr.HengShuPin1(info.texs[0] as Texture2D, info.texs[1] as Texture2D, info.thisObj, ref noBorderImage, (int)info.matInfo.lineWidth);
			case ProgramMapType.tizipu_2:
				info.texs = new List<Texture> { info.texs[0],info.texs[1],info.texs[2] };
				return FloorTiledMgr.TiZiPu2(info.texs[0] as Texture2D, info.texs[1] as Texture2D, info.texs[2] as Texture2D,info.thisObj, ref noBorderImage, (int)info.matInfo.lineWidth);
			case ProgramMapType.TiZiPu4:
				info.texs = new List<Texture> { info.texs[0],info.texs[1],info.texs[2] };
				return FloorTiledMgr.TiZiPu4(info.texs[0] as Texture2D, info.texs[1] as Texture2D, info.texs[2] as Texture2D,info.thisObj, ref noBorderImage, (int)info.matInfo.lineWidth);
			case ProgramMapType.TiZiPu5:
				info.texs = new List<Texture> { info.texs[0], info.texs[1], info.texs[2] };
				return FloorTiledMgr.TiZiPu5(info.texs[0] as Texture2D, info.texs[1] as Texture2D, info.texs[2] as Texture2D,
					info.thisObj, ref noBorderImage, (int)info.matInfo.lineWidth);
			case ProgramMapType.TiZiPu7:
				info.texs = new List<Texture> { info.texs[0], info.texs[1], info.texs[2] };
				return FloorTiledMgr.TiZiPu7(info.texs[0] as Texture2D, info.texs[1] as Texture2D, info.texs[2] as Texture2D,
					info.thisObj, ref noBorderImage, (int)info.matInfo.lineWidth);
			case ProgramMapType.TiZiPu8:
				info.texs = new List<Texture> { info.texs[0], info.texs[1], info.texs[2], info.texs[3] };
				return FloorTiledMgr.TiZiPu8(info.texs[0] as Texture2D, info.texs[1] as Texture2D, info.texs[2] as Texture2D,
					info.texs[3] as Texture2D,
					info.thisObj, ref noBorderImage, (int)info.matInfo.lineWidth);
			case ProgramMapType.JiaoCuoPu211:
				info.texs = new List<Texture> { info.texs[0], info.texs[1] };
				return FloorTiledMgr.JiaoCuoPu211(info.texs[0] as Texture2D, info.texs[1] as Texture2D,
					info.thisObj, ref noBorderImage, (int)info.matInfo.lineWidth);
			case ProgramMapType.JiaoCuoPu222:
				info.texs = new List<Texture> { info.texs[0], info.texs[1] };
				return FloorTiledMgr.JiaoCuoPu222(info.texs[0] as Texture2D, info.texs[1] as Texture2D,
					info.thisObj, ref noBorderImage, (int)info.matInfo.lineWidth);
			case ProgramMapType.JiaoCuoPu242:
				info.texs = new List<Texture> { info.texs[0], info.texs[1] };
				return FloorTiledMgr.JiaoCuoPu242(info.texs[0] as Texture2D, info.texs[1] as Texture2D,
					info.thisObj, ref noBorderImage, (int)info.matInfo.lineWidth);
			case ProgramMapType.JiaoCuoPu281:
				info.texs = new List<Texture> { info.texs[0], info.texs[1] };
				return FloorTiledMgr.JiaoCuoPu281(info.texs[0] as Texture2D,
					info.texs[1] as Texture2D,
					info.thisObj, ref noBorderImage, (int)info.matInfo.lineWidth);
			case ProgramMapType.jinzipu:
				info.texs = new List<Texture> { info.texs[0], info.texs[1], info.texs[2] };
				return FloorTiledMgr.JingZiPu31(info.texs[0] as Texture2D, info.texs[1] as Texture2D,
					info.texs[2] as Texture2D, info.thisObj, ref noBorderImage, (int)info.matInfo.lineWidth);
			case ProgramMapType.hsp_2:
				info.texs = new List<Texture> { info.texs[0], info.texs[1], info.texs[2], info.texs[3] };
				return FloorTiledMgr.HengShuPu25(info.texs[0] as Texture2D, info.texs[1] as Texture2D,
					info.texs[2] as Texture2D, info.texs[3] as Texture2D, info.thisObj, ref noBorderImage,
					(int)info.matInfo.lineWidth);
			case ProgramMapType.hsp_3:
				info.texs = new List<Texture> { info.texs[0], info.texs[1] };
				return FloorTiledMgr.HengShuPu32(info.texs[0] as Texture2D,
					info.texs[1] as Texture2D, info.thisObj, ref noBorderImage,
					(int)info.matInfo.lineWidth);
			case ProgramMapType.hsp_4:
				info.texs = new List<Texture> { info.texs[0], info.texs[1] };
				return FloorTiledMgr.HengShuPu43(info.texs[0] as Texture2D,
					info.texs[1] as Texture2D, info.thisObj, ref noBorderImage,
					(int)info.matInfo.lineWidth);
			case ProgramMapType.SanWeiYiTi_2:
				info.texs = new List<Texture> { info.texs[0], info.texs[1], info.texs[2] };
				return FloorTiledMgr.SanWeiYiTi2(
					info.texs[0] as Texture2D, info.texs[1] as Texture2D, info.texs[2] as Texture2D,
					info.thisObj, ref noBorderImage, (int)info.matInfo.lineWidth);
			case ProgramMapType.pingxingpu_7_1:
				info.texs = new List<Texture>
				{
					info.texs[0], info.texs[1], info.texs[2], info.texs[3], info.texs[4], info.texs[5], info.texs[6]
				};
				return FloorTiledMgr.PingXing71(info.texs[0] as Texture2D, info.texs[1] as Texture2D,
					info.texs[2] as Texture2D, info.texs[3] as Texture2D, info.texs[4] as Texture2D,
					info.texs[5] as Texture2D, info.texs[6] as Texture2D,
					info.thisObj, ref noBorderImage, (int)info.matInfo.lineWidth);
			case ProgramMapType.SanJiaoXingPuFa3:
				info.texs = new List<Texture> { info.texs[0], info.texs[1] };
				return FloorTiledMgr.SanJiaoXingPuFa3(info.texs[0] as Texture2D, info.texs[1] as Texture2D, info.thisObj,
					ref noBorderImage, (int)info.matInfo.lineWidth);
			case ProgramMapType.FengChePuQianXiaoZhuan304:
				info.texs = new List<Texture> { info.texs[0], info.texs[1], info.texs[2] };
				return FloorTiledMgr.FengCheQianXiaoZhuan3448(info.texs[0] as Texture2D, info.texs[1] as Texture2D, info.texs[2] as Texture2D,info.thisObj,
					ref noBorderImage, (int)info.matInfo.lineWidth);
			case ProgramMapType.tizipu_shuang:
				info.texs = new List<Texture> { info.texs[0], info.texs[1] };
				return FloorTiledMgr.TiZiPuShuang(info.texs[0] as Texture2D, info.texs[1] as Texture2D, info.thisObj,
					ref noBorderImage, (int)info.matInfo.lineWidth);
			case ProgramMapType.PingXingPu223:
				info.texs = new List<Texture> { info.texs[0], info.texs[1] };
				return FloorTiledMgr.PingXingPu223(info.texs[0] as Texture2D, info.texs[1] as Texture2D,
					info.thisObj,
					ref noBorderImage, (int)info.matInfo.lineWidth);
			case ProgramMapType.PingXingPu3511:
				info.texs = new List<Texture> { info.texs[0], info.texs[1], info.texs[2] };
				return FloorTiledMgr.PingXingPu3511(info.texs[0] as Texture2D, info.texs[1] as Texture2D,
					info.texs[2] as Texture2D, info.thisObj,
					ref noBorderImage, (int)info.matInfo.lineWidth);
			case ProgramMapType.PingXingPu221:
				info.texs = new List<Texture> { info.texs[0], info.texs[1] };
				return FloorTiledMgr.PingXingPu221(info.texs[0] as Texture2D, info.texs[1] as Texture2D,
					info.thisObj,
					ref noBorderImage, (int)info.matInfo.lineWidth);
			case ProgramMapType.DaZhuanQianXiaoSanJiaoZhuan:
				info.texs = new List<Texture> { info.texs[0], info.texs[1], info.texs[2] };
				return FloorTiledMgr.DaZhuanQianXiaoSanJiaoZhuan(info.texs[0] as Texture2D, info.texs[1] as Texture2D,
					info.texs[2] as Texture2D,
					info.thisObj, ref noBorderImage, (int)info.matInfo.lineWidth);
			case ProgramMapType.XingGuangCuiCan_2:
				info.texs = new List<Texture> { info.texs[0], info.texs[1], info.texs[2] };
				return FloorTiledMgr.XingGuangCuiCan2(info.texs[0] as Texture2D, info.texs[1] as Texture2D,
					info.texs[2] as Texture2D,
					info.thisObj, ref noBorderImage, (int)info.matInfo.lineWidth);
			case ProgramMapType.MoFang_JuXing_1:
				info.texs = new List<Texture> { info.texs[0], info.texs[1], info.texs[2], info.texs[3] };
				return FloorTiledMgr.MoFangJuXing1(info.texs[0] as Texture2D, info.texs[1] as Texture2D,
					info.texs[2] as Texture2D, info.texs[3] as Texture2D,
					info.thisObj, ref noBorderImage, (int)info.matInfo.lineWidth);
			case ProgramMapType.MoFang_JuXing_2:
				info.texs = new List<Texture> { info.texs[0], info.texs[1], info.texs[2] };
				return FloorTiledMgr.MoFangJuXing2(info.texs[0] as Texture2D, info.texs[1] as Texture2D,
					info.texs[2] as Texture2D,
					info.thisObj, ref noBorderImage, (int)info.matInfo.lineWidth);
		}
		// Patterns without a case give null, which SetMat passes back to its caller.
		return null;
	}

	/// <summary>
	/// 选择拼法时根据类型获取不同的贴图ID
	/// </summary>
	/// <param name="type"></param>
	/// <returns></returns>
	private static string[] GetIDs(ProgramMapType type)
	{
		// IDs are fixed per pattern, and their order is the order GetTexturs is asked for them.
		// For JianGePu, "4253" and "4257" become texs[0] and texs[1].
		switch (type)
		{
			case ProgramMapType.ZhiPu:
				//顺纹直铺
				return new[] { "4754" };
			case ProgramMapType.JianGePu:
				//间隔铺
				return new[] { "4253", "4257" };
			case ProgramMapType.SanLiuJiuPu:
				//斜铺3*6*9
				return new[] { "4253" };
			case ProgramMapType.FengChePu:
				//风车铺
				return new[] { "4763", "4764" };
			case ProgramMapType.SanJiaoPu:
				//三角铺
				return new[] { "4253", "4257" };
			case ProgramMapType.SanJiaoPu_2:
				//三角铺
				return new[] { "4253", "4257" };
			case ProgramMapType.JiaoCuoPu:
				//交错铺
				return new[] { "4253", "4257" };
			case ProgramMapType.XuanFengPu:
				//旋风铺
				return new[] { "4429" };
			case ProgramMapType.DaZhuanQianXiaoZhuan:
				//大砖嵌小砖
				return new[] { "4663", "4662" };
			case ProgramMapType.DaZhuanQianXiaoZhuan_201:
				//大砖嵌小砖
				return new[] { "4264", "4297", "4293" };
			case ProgramMapType.DaZhuanQianXiaoZhuan_202:
				//大砖嵌小砖
				return new[] { "4267", "4297", "4293" };
			case ProgramMapType.DaZhuanQianXiaoZhuan_301:
				//大砖嵌小砖
				return new[] { "4270", "4297", "4293" };
			case ProgramMapType.DaZhuanQianXiaoZhuan_302:
				//大砖嵌小砖
				return new[] { "4273", "4297", "4293" };
			case ProgramMapType.DaZhuanQianXiaoZhuan_303:
				//大砖嵌小砖
				return new[] { "4276", "4297", "4293" };
			case ProgramMapType.LiTiPu:
				//立体铺
				return new[] { "4276", "4297", "4293" };
			case ProgramMapType.SanWeiYiTi:
				//立体铺
				return new[] { "4276", "4297", "4293" };
			case ProgramMapType.GongZiPu:
				//工字铺
				return new[] { "4763" };
			case ProgramMapType.CuoWeiPu:
				//错位铺
				return new[] { "4380", "4381" };
			case ProgramMapType.BianZhiPu:
				//变纸铺
				return new[] { "4253", "4257" };
			case ProgramMapType.DaZhuanQianXiaoZhuan_304:
				//大砖嵌小砖
				return new[] { "4253", "4257" };
			case ProgramMapType.XingGuangCuiCan:
				return new[] { "4253", "4257" };
			case ProgramMapType.FengChePu_2:
				return new[] { "4253", "4257" };
			case ProgramMapType.BoDao_WuJiaoZhuan:
				//波导外角转
				return new string[] { "5668" };
			// Patterns without a case get seven IDs. That is the largest count CreareTileTex
			// reads, used by fengchepu_3_2 and pingxingpu_7_1.
			default:
				return new[] { "4276", "4297", "4293", "4253", "4257", "4267", "4662" };
		}
	}

	/// <summary>
	/// 创建仿石膏线
	/// </summary>
	/// <param name="roomIndex"></param>
	private static GameObject CeilingLine(int roomIndex)
	{
		// Cross-section of the line as a closed 2D outline that starts and ends at (0,0).
		Vector2[] initPath = new Vector2[15]
		{
			new Vector2(0.0f, 0.0f), new Vector2(0.0f, -0.08f), new Vector2(0.01193f, -0.08f),
			new Vector2(0.01509f, -0.07129f), new Vector2(0.019f, -0.06231f), new Vector2(0.02443f, -0.05279f),
			new Vector2(0.03211f, -0.04249f), new Vector2(0.04011f, -0.03502f), new Vector2(0.04888f, -0.02999f),
			new Vector2(0.05817f, -0.02658f), new Vector2(0.06772f, -0.02398f), new Vector2(0.06772f, -0.01301f),
			new Vector2(0.08f, -0.01301f), new Vector2(0.08f, 0.0f), new Vector2(0.0f, 0.0f)
		};
		for (int i = 0; i < initPath.Length; i++)
		{
			// Every point is scaled by 1.5, so (0.08, -0.01301) becomes (0.12, -0.019515).
			initPath[i] *= 1.5f;
		}

		//得到节点
		AnalyticGeometry2D.Point[] regionPoints = DrawHouseUnit.unique.regions[roomIndex].ToArray();

		// The room outline's 2D points become a path at wall height, with 2D y mapped to world z,
		// so the strip runs along the top of the walls.
		Vector3[] path = new Vector3[regionPoints.Length];
		for (int i = 0; i < path.Length; i++)
		{
			path[i] = new Vector3(regionPoints[i].x, DHConfig.wallHeight, regionPoints[i].y);
		}

		Material material = UnityEngine.Object.Instantiate(Resources.Load("Materials/Mat")) as Material;
		material.mainTexture = textures[0];
		material.SetFloat("_Metallic", 0.33f);
		material.SetFloat("_Glossiness", 0.6f);
		// The profile is lofted along the path with Vector3.down as the direction. The object goes
		// on RoofLayer and gets a mesh collider built from the lofted mesh.
		GameObject lineObj =
			MeshGenerator.T_Lofting(path, initPath, material, Vector3.down, "CeilingLine_" + roomIndex);
		lineObj.layer = LayerMask.NameToLayer("RoofLayer");
		lineObj.tag = "Ceil_DingJiaoXian";
		lineObj.AddComponent<ObjectMeta>();
		lineObj.AddComponent<MeshCollider>().sharedMesh = lineObj.GetComponent<MeshFilter>().mesh;
		return lineObj;
	}

	/// <summary>
	/// 创建装饰线条
	/// </summary>
	/// <param name="hitObj"></param>
	/// <param name="hit"></param>
	/// <param name="m_ClickMode"></param>
	private static void CreateDecLine(GameObject hitObj, RaycastHit hit, LeftMouseClickMode m_ClickMode)
	{
		// Only objects with PolygonInfo get a moulding; any other object shows a tip.
		var poly = hitObj.GetComponent<PolygonInfo>();
		if (poly != null)
		{
			List<Vector3> ver = new List<Vector3>(poly.polygon);
			// The outline is closed by repeating the first vertex when it is still open, so the
			// loft goes all the way round. An outline that is already closed is left as it is.
			if (ver[0] != ver[ver.Count - 1])
				ver.Add(ver[0]);
			// textures[0] is the moulding texture that DecLine stored.
			var lineObj = DecoratingLine(textures[0], ver.ToArray(), hit);

			// Inside an edit region the line is added to that region. Otherwise it is parented to
			// the clicked object, whose own space the outline is in, and takes its layer.
			if (EditRegion.curEditRg != null)
			{
				EditRegion.curEditRg.AddObj(lineObj);
				var curPos = hitObj.transform.localPosition;
				// x and z come from the clicked plane's local position under the same parent. y is
				// read from the line's world position and written back as a local value.
				lineObj.transform.localPosition = new Vector3(curPos.x, lineObj.transform.position.y, curPos.z);
			}
			else
			{
				lineObj.transform.SetParent(hitObj.transform, false);
				lineObj.layer = hitObj.layer;
			}

			YZInfo yzInfo = new YZInfo(new List<Texture>(textures), lineObj, YZ_type.DecoratingLine, AlignmentType.LeftUp, 0f, 0f,
				0f, 1f) { texturIds = new List<string>(Ids) };
			// The key is DecoratingLine_ plus the clicked object's name, so a second moulding on
			// the same surface overwrites the record. The earlier line object is not destroyed
			// here.
			if (MatData.yzInfo.ContainsKey(lineObj.name))
				MatData.yzInfo[lineObj.name] = yzInfo;
			else
				MatData.yzInfo.Add(lineObj.name, yzInfo);
			// 打开设置线条对话框
			if (m_ClickMode == LeftMouseClickMode.DecoratingLine)
			{
				CommInter.OnOpenWindow(PanelName.UILineSection, new UILineSectionData(CommIngType.yz_DecoratingLine), true, null);
			}
			else if (m_ClickMode == LeftMouseClickMode.cell_DecoratingLine)
			{
				CommInter.OnOpenWindow(PanelName.UILineSection, new UILineSectionData(CommIngType.cell_DecoratingLine), true, null);
			}
		}

		if (poly == null)
			CommonUtils.SetTips(true, "此区域无法生成装饰线条");
		MouseController.SetMouseCursor(null, EnumList.MouseStyle.None);
		MouseController.FinishOperate();
		clickMode = LeftMouseClickMode.None;
	}

	/// <summary>
	/// 创建波导线
	/// </summary>
	/// <param name="_tex"></param>
	/// <param name="roomIndex"></param>
	/// <returns></returns>
	private static GameObject BoDaoXian(Texture _tex, int roomIndex)
	{
		// 创建波导线材质
		var mat = UnityEngine.Object.Instantiate(Resources.Load("Materials/Mat")) as Material;
		// The texture's pixel size is passed as the tile size, so a 512 by 256 texture gives (512,
		// 256).
		mat.mainTexture = _tex;
		mat.SetFloat("_Metallic", 0.3f);
		mat.SetFloat("_Glossiness", 0.65f);
		Vector2 tileTexSize = new Vector2(_tex.width, _tex.height);
		List<Vector2> path = new List<Vector2>();
		// The room outline's points are copied as they are into a 2D path for the plane builder.
		for (int i = 0; i < DrawHouseUnit.unique.regions[roomIndex].Count; i++)
		{
			path.Add(new Vector2(DrawHouseUnit.unique.regions[roomIndex][i].x,
				DrawHouseUnit.unique.regions[roomIndex][i].y));
		}

		// The plane is named boda_ plus the room index, built with -0.2 and the tile size, then
		// raised 0.115 on y and put on FloorLayer.
		var go = MeshGenerator.Z_CreateBodaoPlane(path, -0.2f, "boda_" + roomIndex, mat, tileTexSize);
		go.transform.Translate(new Vector3(0f, 0.115f, 0f));
		go.layer = LayerMask.NameToLayer("FloorLayer");
		// 添加波导线标签
		go.tag = "YZ_BoDa";
		go.AddComponent<ObjectMeta>();
		go.AddComponent<MeshCollider>().sharedMesh = go.GetComponent<MeshFilter>().mesh;
		return go;
	}

	/// <summary>
	/// 创建踢脚线
	/// </summary>
	/// <param name="_tex"></param>
	/// <param name="roomIndex"></param>
	/// <returns></returns>
	private static GameObject KickingLine(Texture _tex, int roomIndex)
	{
		// The room outline is offset by minus half the wall width; a wall width of 0.24 gives
		// -0.12. The result becomes a path at height 0.01.
		var polygonPoint = DrawHouseUnit.unique.regions[roomIndex].ToArray();
		var newPolygon = Polygon.PolygonOffset(polygonPoint, -(DHConfig.wallWidth / 2f));
		Vector3[] path = new Vector3[newPolygon.Length];
		for (int i = 0; i < newPolygon.Length; i++)
		{
			path[i] = new Vector3(newPolygon[i].x, 0.01f, newPolygon[i].y);
		}

		// A closed rectangle 0.02 wide and 0.05 high, lofted along the path with Vector3.up as the
		// direction.
		Vector2[] initPath = new Vector2[5]
		{
			new Vector2(0.0f, 0.0f), new Vector2(0.0f, 0.05f), new Vector2(0.02f, 0.05f), new Vector2(0.02f, 0.0f),
			new Vector2(0.0f, 0.0f)
		};
		Material material = UnityEngine.Object.Instantiate(Resources.Load("Materials/Mat")) as Material;
		// Without a texture, the instantiated material keeps the texture it was loaded with.
		if (_tex != null)
		{
			material.mainTexture = _tex;
		}

		material.SetFloat("_Metallic", 0.3f);
		material.SetFloat("_Glossiness", 0.5f);
		GameObject lineObj =
			MeshGenerator.T_Lofting(path, initPath, material, Vector3.up, "KickingLine_" + roomIndex);
		lineObj.layer = LayerMask.NameToLayer("FloorLayer");
		//给踢脚线指定标签
		lineObj.tag = "YZ_KickingLine";
		lineObj.AddComponent<ObjectMeta>();
		lineObj.AddComponent<MeshCollider>().sharedMesh = lineObj.GetComponent<MeshFilter>().mesh;
		return lineObj;
	}

	/// <summary>
	/// 创建装饰线条
	/// </summary>
	/// <param name="_tex"></param>
	/// <param name="path"></param>
	/// <param name="hit"></param>
	/// <returns></returns>
	private static GameObject DecoratingLine(Texture _tex, Vector3[] path, RaycastHit hit)
	{
		// Closed cross-section outline. Scaled by 1.8, its widest point of 0.036201 becomes about
		// 0.0652.
		Vector2[] initPath = new Vector2[]
		{
			new Vector2(0f, 0f), new Vector2(0f, 0.006917f), new Vector2(0.003601f, 0.011979f),
			new Vector2(0.008734f, 0.013331f), new Vector2(0.014217f, 0.011128f), new Vector2(0.018202f, 0.008183f),
			new Vector2(0.021183f, 0.006619f), new Vector2(0.0273f, 0.007358f), new Vector2(0.030557f, 0.008509f),
			new Vector2(0.033167f, 0.007978f), new Vector2(0.035012f, 0.005665f), new Vector2(0.035857f, 0.002985f),
			new Vector2(0.036201f, 0f), new Vector2(0f, 0f)
		};
		for (int i = 0; i < initPath.Length; i++)
		{
			initPath[i] *= 1.8f;
		}

		Material material = UnityEngine.Object.Instantiate(Resources.Load("Materials/Mat")) as Material;
		material.mainTexture = _tex;
		material.SetFloat("_Metallic", 0.33f);
		material.SetFloat("_Glossiness", 0.6f);

		// The hit normal gives the loft direction. The name, DecoratingLine_ plus the collider's
		// name, is also the key used in yzInfo.
		GameObject lineObj = MeshGenerator.T_Lofting(path, initPath, material, hit.normal,
			"DecoratingLine_" + hit.collider.name);
		//给装饰线条添加标签
		lineObj.tag = "YZ_DecoratingLine";
		lineObj.AddComponent<MeshCollider>().sharedMesh = lineObj.GetComponent<MeshFilter>().mesh;

		return lineObj;
	}

	/// <summary>
	/// 清除创建的物体并恢复贴图
	/// </summary>
	public static void Clear()
	{
		// Only objects in createdObjs are destroyed. Skirting, borders and mouldings recorded in
		// yzInfo stay in the scene, and yzInfo is not emptied.
		foreach (var obj in createdObjs)
		{
			UnityEngine.Object.Destroy(obj.Value);
		}

		createdObjs.Clear();

		//恢复所有物体UV
		foreach (var yz in MatData.yzInfo)
		{
			// Objects are found by name with GameObject.Find, which sees only active objects and
			// returns the first match when names repeat.
			var obj = GameObject.Find(yz.Key);
			if (obj != null)
			{
				var mats = obj.GetComponent<MeshRenderer>().materials;
				// Only the first material gets origTex back. Width and height are set to 1, and
				// the UVs are rebuilt from those values with T_BuildUVW.
				mats[0].mainTexture = yz.Value.origTex;
				yz.Value.mainTex = yz.Value.origTex;
				yz.Value.matInfo.width = 1.0f;
				yz.Value.matInfo.height = 1.0f;
				obj.GetComponent<MeshFilter>().mesh.uv = MeshGenerator.T_BuildUVW(obj.GetComponent<MeshFilter>().mesh,
					yz.Value.matInfo.width, yz.Value.matInfo.height, yz.Value.matInfo.width);
			}
		}

		if (EditRegion.curEditRg != null)
			EditRegion.curEditRg.Clear();
	}

	/// <summary>
	/// 筛选硬装信息
	/// </summary>
	/// <returns></returns>
	public static Dictionary<string, Dictionary<string, List<string>>> SaveMatInfo()
	{
		// Each record becomes string lists under objName, floorTiledType, stitchingIDs and
		// otherInfo, which RestoreMat reads by the same keys.
		var yzIfoDic = new Dictionary<string, Dictionary<string, List<string>>>();
		foreach (var yzInfo in MatData.yzInfo)
		{
			Dictionary<string, List<string>> effList = new Dictionary<string, List<string>>();
			effList.Add("objName", new List<string> { yzInfo.Key });
			effList.Add("floorTiledType", new List<string> { ((int)yzInfo.Value.matInfo.programMapType).ToString() });
			List<string> ids = new List<string>();
			for (int i = 0; i < yzInfo.Value.texturIds.Count; i++)
			{
				ids.Add(yzInfo.Value.texturIds[i]);
			}

			effList.Add("stitchingIDs", ids);
			// Restore reads this order back by index: 0 alignment, 1 width, 2 height, 3 joint
			// width, 4 x offset, 5 y offset, 6 angle. ToString here and float.Parse in RestoreMat
			// both use the current culture.
			effList.Add("otherInfo", new List<string>()
			{
				((int)yzInfo.Value.matInfo.aliType).ToString(),
				yzInfo.Value.matInfo.width.ToString(),
				yzInfo.Value.matInfo.height.ToString(),
				yzInfo.Value.matInfo.lineWidth.ToString(),
				yzInfo.Value.matInfo.ofstX.ToString(),
				yzInfo.Value.matInfo.ofstY.ToString(),
				yzInfo.Value.matInfo.angle.ToString(),
			});

			// The outer key is the object's instance ID, which is unique only within a run.
			// Restoring uses the objName list instead.
			yzIfoDic.Add(yzInfo.Value.thisObj.GetInstanceID().ToString(), effList);
		}

		return yzIfoDic;
	}

	/// <summary>
	/// 恢复硬装信息
	/// </summary>
	/// <returns></returns>
	public static IEnumerator RestoreMat(JsonData jsondata)
	{
		//开始恢复硬装
		for (int i = 0; i < jsondata.Count; i++)
		{
			// Each entry is matched to an object by its saved name under HouseMng.Root.
			var objName = jsondata[i]["objName"][0];
			var floorTiledType = (ProgramMapType)int.Parse(jsondata[i]["floorTiledType"][0].ToString());
			string[] textureId = null;
			if (ReadJSON.ContainsKey(jsondata[i], "stitchingIDs"))
			{
				textureId = new string[jsondata[i]["stitchingIDs"].Count];
			}
			else
			{
				// Entries without stitchingIDs are skipped without advancing the progress count.
				continue;
			}

			for (int j = 0; j < jsondata[i]["stitchingIDs"].Count; j++)
			{
				textureId[j] = jsondata[i]["stitchingIDs"][j].ToString();
			}

			float[] otherInfo = new float[jsondata[i]["otherInfo"].Count];
			for (int j = 0; j < otherInfo.Length; j++)
			{
				otherInfo[j] = float.Parse(jsondata[i]["otherInfo"][j].ToString());
			}

			List<Transform> objsTran = new List<Transform>(); //找到的物体
			Transform parent = HouseMng.Root(); //父物体
			HashSet<string> objsName = new HashSet<string>(); //名称
			objsName.Add(objName.ToString());
			ShareFunction.FindChild(parent, objsName, ref objsTran);
			// If no object has that name, the entry still counts as done for the progress event.
			if (objsTran.Count == 0)
			{
				UFrame.IsWaitForProgressEvt?.Invoke(++RegainHouseMgr.count, RegainHouseMgr.toltal);
				continue;
			}

			// Each object is restored by its own coroutine, which is not awaited. RestoreMat ends
			// after one frame while the downloads go on, and each Restore reports its own
			// progress.
			SystemEvt.StartCoroutineAction(Restore(objsTran[0].gameObject, floorTiledType,
				textureId, otherInfo));
		}

		yield return null;
	}

	private static IEnumerator Restore(GameObject obj, ProgramMapType tiledType, string[] strs, float[] propts)
	{
		if (obj == null)
		{
			Debug.Log((object)null);
			UFrame.IsWaitForProgressEvt?.Invoke(++RegainHouseMgr.count, RegainHouseMgr.toltal);
			yield return null;
		}

		List<Texture> texs = new List<Texture>();
		// Every restored record is ProgramTex, whatever type it had when saved.
		YZ_type YZtype = YZ_type.ProgramTex;
		List<string> ids = new List<string>();
		// Textures are fetched one ID at a time in saved order, so texs lines up with the
		// pattern's texture slots in CreareTileTex.
		for (int i = 0; i < strs.Length; i++)
		{
			ids.Add(strs[i]);
			var ie = MatData.GetTextur(int.Parse(strs[i]));
			while (ie.MoveNext())
				yield return Message_Deal.IEwaitForEndOfFrame;
			// A failed download ends this coroutine. The object keeps its current look and SetMat
			// is skipped for it, but it still counts for the progress event.
			if (ie.Current == null)
			{
				UFrame.IsWaitForProgressEvt?.Invoke(++RegainHouseMgr.count, RegainHouseMgr.toltal);
				yield break;
			}
			texs.Add(ie.Current as Texture);
		}

		// Reads otherInfo in the order SaveMatInfo wrote it. The alignment goes from float through
		// int to the enum, so 2.0 gives value 2.
		AlignmentType aliType = (AlignmentType)(int)propts[0];
		float ofx = propts[4];
		float ofy = propts[5];
		float angle = propts[6];
		float lineWid = propts[3];
		float width = propts[1];
		float height = propts[2];
		YZInfo info = new YZInfo(texs, obj, YZtype, aliType, ofx, ofy, angle, lineWid, width, height, null)
		{
			texturIds = ids
		};

		info.matInfo.programMapType = tiledType;
		// SetMat composes the pattern with the restored textures and registers the record under
		// the object's name.
		SetMat(info);
		UFrame.IsWaitForProgressEvt?.Invoke(++RegainHouseMgr.count, RegainHouseMgr.toltal);
	}
}
