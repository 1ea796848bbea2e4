/*
 * Turns closet layout JSON, or an existing GameObject tree, into Unity objects with colliders plus
 * BoxData records, and registers each created object under its GameObject key in
 * ClosetTools.dicClosets. ParseJsonToData and ParseJsonToData2 create a root and build each
 * "boards" entry with ParseJsonToBoard (a prefab scaled to a size) or with one of the vertex
 * parsers (a mesh from explicit vertices). They then fit the root's collider and resize limits.
 * When there are no boards, the top-level JSON itself becomes the single board. Textures and
 * handle models are requested from AssetDownloadMgr, and completion callbacks apply them to the
 * objects built here.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using Alchemy;
using script.common;
using Object = UnityEngine.Object;

public  class ClosetJsonMgr {
	private static AssetDownloadMgr.LoadModelCpl loadModelCallback;
	private static Dictionary<string, int> nameCounts;
	private static AssetDownloadMgr.LoadPicCpl loadPicCallback;
	/// <summary>
	/// Inset that Get9Pos applies to edge and corner handle positions, pulling the handle back
	/// toward the door centre on each bounded axis.
	/// </summary>
	private const float nineBias = 0.06f;
	/// <summary>
	/// Builds a closet from layout JSON and computes its collider and size from the boards that
	/// were actually created.
	/// </summary>
	public  static BoxData ParseJsonToData(JsonData data, string m_name, string layer = null) { //解析轮廓json
		// Reparses the data from its JSON text, so the rest of the method reads from a newly built
		// JsonData tree.
		data = JsonMapper.ToObject(data.ToString());
		BoxData closet = new BoxData{id=CreateID(), name=m_name};
		string name = data["name"].ToString();
		var root = closet.box = new GameObject(name);
		ClosetTools.dicClosets.Add(root, closet);
		closet.type = GetTypeByName(layer);
		JsonData boards = data["boards"];
		for (int i=0; i<boards.Count; i++) {
			var boardd = boards[i];
			BoxData board;
			// A board with no "meshData" key, or with a null one, is built from size and scale;
			// any other board is built from its vertex lists.
			if (!ReadJSON.ContainsKey(boardd, "meshData") || boards[i]["meshData"]==null) {
				board = ParseJsonToBoard(boards[i], data, root);
			} else {
				board = ParseVertexJsonToMesh(boards[i], data, root);
			}
			board.lockSizePos = true; // 板件大小拉伸
			// A board with no GameObject is neither added to the closet nor registered.
			if (board.box == null) continue;
			closet.boards.Add(board.box, board);
			if (board.box.GetComponent<MeshRenderer>()) {
				board.box.AddComponent<BoxCollider>();
			}
			board.id = CreateID();
			closet.name = m_name;
			ClosetTools.dicClosets.Add(board.box, board);
		}
		if (boards.Count > 0) {
			var fsize = ClosetTools.CalculateFrameSize(root);
			BoxCollider bc = root.AddComponent<BoxCollider>();
			bc.size = fsize.size;
			bc.center = fsize.center - fsize.offset;
			float minAxis = GetMinSize(root);
			closet.minAxis = minAxis;
			closet.oriSize = fsize.size;
			// Each axis may be resized from 1% up to 1200 times its measured size, e.g. a width of
			// 2 allows 0.02 to 2400.
			closet.resizeableX.x = fsize.size.x * 0.01f; closet.resizeableX.y = fsize.size.x * 1200;
			closet.resizeableY.x = fsize.size.y * 0.01f; closet.resizeableY.y = fsize.size.y * 1200;
			closet.resizeableZ.x = fsize.size.z * 0.01f; closet.resizeableZ.y = fsize.size.z * 1200;
			DrawerFaceDetect(closet);
		} else {
			// With no boards, the empty root is discarded and the top-level JSON is parsed as one
			// parentless board, which becomes the closet's box.
			ClosetTools.dicClosets.Remove(root);
			Object.Destroy(root);
			BoxData board;
			if (!ReadJSON.ContainsKey(data, "meshData") || data["meshData"]==null) {
				// The same JSON is passed as both board and root, so a leaf board's position is
				// scaled by its own "scale".
				board = ParseJsonToBoard(data, data, null);
			} else {
				board = ParseVertexJsonToMesh(data, data, null);
			}
			GameObject obj = board.box;
			obj.layer = LayerMask.NameToLayer("Board");
			closet.box = obj;
			closet.oriSize = board.oriSize;
			// A single board may only be resized by ±20%, e.g. oriSize.x 1.5 allows 1.2 to 1.8.
			closet.resizeableX.x = closet.oriSize.x * 0.8f; closet.resizeableX.y = closet.oriSize.x * 1.2f;
			closet.resizeableY.x = closet.oriSize.y * 0.8f; closet.resizeableY.y = closet.oriSize.y * 1.2f;
			closet.resizeableZ.x = closet.oriSize.z * 0.8f; closet.resizeableZ.y = closet.oriSize.z * 1.2f;
			obj.AddComponent<BoxCollider>();
			ClosetTools.dicClosets.Add(obj, closet);
		}
		return closet;
	}
	/// <summary>
	/// Rebuilds a closet from stored JSON, taking position, scale, rotation, collider size and
	/// collider centre from the data instead of measuring the boards.
	/// </summary>
	public  static BoxData ParseJsonToData2(JsonData data, string m_name, string layer = null) {
		BoxData closet = new BoxData{id=CreateID(), name=m_name};
		string name = data["name"].ToString();
		var root = closet.box = new GameObject(name);
		root.transform.position = ParseJsonToV3(data["position"]);
		root.transform.localScale = ParseJsonToV3(data["scale"]);
		JsonData rot = data["rotation"]; // 柜子朝向：碰撞盒随柜子，抽屉沿柜子正面拉出
		// The quaternion's components are read in x, y, z, w order.
		root.transform.rotation = new Quaternion(float.Parse(rot["x"].ToString()), float.Parse(rot["y"].ToString()), float.Parse(rot["z"].ToString()), float.Parse(rot["w"].ToString()));
		root.layer = LayerMask.NameToLayer("Closet"); // 如放下的柜子，可被选中
		ClosetTools.dicClosets.Add(root, closet);
		closet.type = GetTypeByName(layer);
		JsonData boards = data["boards"];
		for (int i=0; i<boards.Count; i++) {
			var boardd = boards[i];
			BoxData board;
			if (!ReadJSON.ContainsKey(boardd, "meshData") || boards[i]["meshData"]==null) {
				board = ParseJsonToBoard(boards[i], data, root);
			} else {
				// Stored mesh boards use ParseVertexJsonToMesh2, which leaves vertices unscaled
				// and already adds a collider from stored bounds.
				board = ParseVertexJsonToMesh2(boards[i], data, root);
			}
			board.lockSizePos = true; // 板件大小拉伸
			if (board.box == null) continue;
			closet.boards.Add(board.box, board);
			// The extra check keeps a board that already has a BoxCollider from getting a second
			// one.
			if (board.box.GetComponent<MeshRenderer>() && !board.box.GetComponent<BoxCollider>()) {
				board.box.AddComponent<BoxCollider>();
			}
			board.id = CreateID();
			closet.name = m_name;
			ClosetTools.dicClosets.Add(board.box, board);
		}
		if (boards.Count > 0) {
			BoxCollider bc = root.AddComponent<BoxCollider>();
			// The collider comes from the saved "size" and "center" rather than from
			// ClosetTools.CalculateFrameSize.
			bc.size = ParseJsonToV3(data["size"]);
			bc.center = ParseJsonToV3(data["center"]);
			float minAxis = GetMinSize(root);
			closet.minAxis = minAxis;
			closet.oriSize = bc.size;
			closet.resizeableX.x = bc.size.x * 0.01f; closet.resizeableX.y = bc.size.x * 1200;
			closet.resizeableY.x = bc.size.y * 0.01f; closet.resizeableY.y = bc.size.y * 1200;
			closet.resizeableZ.x = bc.size.z * 0.01f; closet.resizeableZ.y = bc.size.z * 1200;
			DrawerFaceDetect(closet);
		} else {
			ClosetTools.dicClosets.Remove(root);
			Object.Destroy(root);
			BoxData board;
			if (!ReadJSON.ContainsKey(data, "meshData") || data["meshData"]==null) {
				board = ParseJsonToBoard(data, data, null);
			} else {
				board = ParseVertexJsonToMesh(data, data, null);
			}
			GameObject obj = board.box;
			obj.layer = LayerMask.NameToLayer("Board");
			closet.box = obj;
			closet.oriSize = board.oriSize;
			closet.resizeableX.x = closet.oriSize.x * 0.8f; closet.resizeableX.y = closet.oriSize.x * 1.2f;
			closet.resizeableY.x = closet.oriSize.y * 0.8f; closet.resizeableY.y = closet.oriSize.y * 1.2f;
			closet.resizeableZ.x = closet.oriSize.z * 0.8f; closet.resizeableZ.y = closet.oriSize.z * 1.2f;
			BoxCollider bc = obj.AddComponent<BoxCollider>();
			ClosetTools.dicClosets.Add(obj, closet);
		}
		return closet;
	}
	/// <summary>
	/// Wraps an existing GameObject, such as a downloaded handle, in BoxData. Each child becomes a
	/// board typed by its own name, and the object itself is registered last.
	/// </summary>
	public  static void ParseObjToData(GameObject obj, string m_name, string layer = "") { //解析轮廓外的内容  拉手
		BoxData closet = new BoxData{id=CreateID(), name=m_name}; // 创建一个物体的数据内容类
		// The name "拉手" forces layer "88", which GetTypeByName maps to Handle.
		if (m_name == "拉手") { //新建的拉手的层级都为88
			layer = "88";
		}
		closet.type = GetTypeByName(layer, m_name); // 在创建类中加入类型
		closet.box = obj; // 加入物体自身
		for (int i=0; i<obj.transform.childCount; i++) { //遍历其子物体
			Transform child = obj.transform.GetChild(i);
			BoxData board = new BoxData(); // 创建子物体数据类
			board.type = GetTypeByName(child.name); // 赋值子物体类型
			board.box = child.gameObject; // 赋值子物体本身
			board.oriLocalPos = child.transform.localPosition; // 赋值子物体局部坐标
			MeshRenderer m = child.GetComponent<MeshRenderer>();
			// A child without a MeshRenderer keeps the default oriSize.
			if (m) {
				board.oriSize = m.bounds.size;
			}
			closet.boards.Add(board.box, board);
			// Only children of type Door get lockSizePos here.
			if (board.type == BoxType.Door) {
				board.lockSizePos = true;
			}
			board.id = CreateID();
			board.name = m_name;
			ClosetTools.dicClosets.Add(board.box, board);
		}
		// With children, the collider is fitted to their frame. Without children, the object goes
		// on the Board layer and gets a collider that Unity sizes itself.
		if (obj.transform.childCount > 0) {
			FrameSize frameSize = ClosetTools.CalculateFrameSize(obj);
			BoxCollider bc = obj.AddComponent<BoxCollider>();
			bc.size = frameSize.size;
			bc.center = frameSize.center - frameSize.offset;
			float minAxis = GetMinSize(obj);
			closet.minAxis = minAxis;
			closet.oriSize = frameSize.size;
		} else {
			obj.layer = LayerMask.NameToLayer("Board");
			obj.AddComponent<BoxCollider>();
		}
		switch (closet.type) {
		case BoxType.ClosetCeil:
		case BoxType.ClosetFloor:
			DrawerFaceDetect(closet);
			break;
		}
		ClosetTools.dicClosets.Add(obj, closet); //衣柜
	}
	/// <summary>
	/// Passed as the state object to the handle-load callbacks: the BoxData that receives the
	/// handle as its box, the board the handle is parented to, and the local position that
	/// LoadHandleCpl uses.
	/// </summary>
	public class HandleDep {
		public  BoxData boxdata;
		public  GameObject parent;
		public  Vector3 localPos;
	}
	//板件
	private static BoxData ParseJsonToBoard(JsonData data, JsonData rootJson, GameObject parent) { //解析单个板件
		var name = data["name"].ToString();
		var originName = name;
		var type = new BoxData();
		// These aliases only change the name used for typing, e.g. "chouti_3" becomes "drawer"
		// (Drawer) and "pingbanmen_l" becomes "851" (Door). The original name is restored
		// afterwards.
		if (name == "handle_6683") name = "88";
		if (name.Contains("pingbanmen")) name = "851";
		if (name.Contains("chouti_")) name = "drawer";
		type.type = GetTypeByName(name);
		name = originName;
		// The size is stored as oriSize before any scaling.
		Vector3 oriSize, size = oriSize = type.oriSize = ParseJsonToV3(data["size"]);
		Vector3 scale = ParseJsonToV3(data["scale"]);
		GameObject obj = null;
		if (size == Vector3.zero || scale == Vector3.zero) {
			obj = new GameObject(name);
		} else {
			// Looks up a prefab by the BoxData's name and falls back to the Rectangle model when
			// that load returns nothing.
			var model = Resources.Load<GameObject>("YiGui/Model/"+type.name);
			if (!model) model = Resources.Load<GameObject>("YiGui/Model/Rectangle");
			obj = GameObject.Instantiate(model);
			var modelSize = obj.GetComponent<MeshRenderer>().bounds.size;
			// Scale is the target size divided by the instantiated model's bounds, e.g. size (0.6,
			// 2, 0.02) on a 1×1×1 model gives scale (0.6, 2, 0.02).
			obj.transform.localScale = new Vector3(size.x/modelSize.x, size.y/modelSize.y, size.z/modelSize.z);
			if (ReadJSON.ContainsKey(data, "texName")) LoadPicToModel(obj, data["texName"]);
		}
		obj.name = name;
		type.box = obj;
		var d = data;
		// Nested boards are parented to this object and receive this board's JSON as their root,
		// so their positions use this board's "scale".
		if (ReadJSON.ContainsKey(d, "boards")) {
			JsonData boards = data["boards"];
			for (int i=0; i<boards.Count; i++) {
				BoxData board;
				if (!ReadJSON.ContainsKey(boards[i], "meshData") || boards[i]["meshData"]==null) {
					board = ParseJsonToBoard(boards[i], data, obj);
				} else {
					board = ParseVertexJsonToMesh(boards[i], data, obj);
				}
				if (board.box) {
					type.boards.Add(board.box, board);
					if (board.box.GetComponent<MeshRenderer>()) {
						board.box.AddComponent<BoxCollider>();
					}
				}
			}
		}
		// The parent is set first, so "pos" is read as a position relative to it.
		obj.transform.SetParent(parent ? parent.transform : null);
		obj.transform.localPosition = ParseJsonToV3(data["pos"]);
		// For a container, the children are detached, the object is moved to their frame centre,
		// and they are reattached. The pivot moves while the children keep their world positions,
		// and oriLocalPos records the new local position.
		if (obj.transform.childCount > 0) {
			FrameSize frameSize = ClosetTools.CalculateFrameSize(obj);
			BoxCollider bc = obj.AddComponent<BoxCollider>();
			bc.size = frameSize.size;
			bc.center -= frameSize.offset;
			// The children are copied to a list first, because reparenting while enumerating the
			// transform would change the collection being iterated.
			var children = new List<Transform>();
			foreach (Transform item in obj.transform) {
				children.Add(item);
			}
			foreach (Transform item in children) {
				item.transform.parent = null;
			}
			obj.transform.position = frameSize.center;
			type.oriLocalPos = obj.transform.localPosition;
			foreach (Transform item in children) {
				item.parent = obj.transform;
			}
		} else {
			// For a leaf board, "pos" is scaled per axis by the root's scale, with a zero scale
			// treated as one. For example, pos (1, 2, 0) with scale (0.5, 1, 1) gives (0.5, 2, 0).
			// oriLocalPos keeps the unscaled value.
			var scaleParent = ParseJsonToV3(rootJson["scale"]);
			type.oriLocalPos = oriSize = ParseJsonToV3(data["pos"]);
			if (scaleParent == Vector3.zero) {
				scaleParent = Vector3.one;
			}
			var localScaledPos = new Vector3(oriSize.x*scaleParent.x, oriSize.y*scaleParent.y, oriSize.z*scaleParent.z);
			obj.transform.localPosition = localScaledPos;
		}
		// Doors and drawers request the handle model with goods id 6685; LoadHandleAlone places it
		// at the centre of the board.
		if (type.type == BoxType.Door || type.type == BoxType.Drawer) { // 拉手组件给板件
			var boardData = new HandleDep{
				localPos = Vector3.zero,
				parent = obj,
				boxdata = type
			};
			AssetDownloadMgr.LoadModel(IUrl.goods_info + 6685, LoadHandleAlone, boardData);
		}
		return type;
	}
	//创建vertex模型板件
	private static BoxData ParseVertexJsonToMesh(JsonData data, JsonData rootJson, GameObject parent) { //静态板解析
		var name = data["name"].ToString(); //名字
		var scale = ParseJsonToV3(data["scale"]); //scale 缩放值
		BoxData boxInfo = new BoxData();
		boxInfo.type = GetTypeByName(name);
		JsonData meshData = data["meshData"]; //3d的mesh数据
		List<Vector3> vertices = new List<Vector3>();//顶点
		List<int> indexies = new List<int>();//三角形
		List<Vector2> uv = new List<Vector2>(); //贴图坐标映射到模型
		List<Vector3> normals = new List<Vector3>(); //法线

		for (int i=0; i<meshData["vertices"].Count; i++) {
			Vector3 v = ParseJsonToV3(meshData["vertices"][i]);
			vertices.Add(new Vector3 (v.x * scale.x, v.y*scale.y, v.z * scale.z));
		}
		for (int i=0; i<meshData["index"].Count; i++) {
			indexies.Add((int)(meshData["index"][i]));
		}
		for (int i=0; i<meshData["uv"].Count; i++) {
			uv.Add(ParseJsonToV3(meshData["uv"][i]));
		}
		for (int i=0; i<meshData["normals"].Count; i++) {
			normals.Add(ParseJsonToV3(meshData["normals"][i]));
		}
		GameObject obj = new GameObject(name);
		obj.transform.parent = parent != null ? parent.transform : null;
		var oriLocalPos = boxInfo.oriLocalPos = ParseJsonToV3(data["pos"]);
		obj.transform.localPosition = oriLocalPos;
		Mesh mesh = new Mesh();
		mesh.SetVertices(vertices);
		// Indices go to submesh 0; Unity requires that their count is a multiple of three and that
		// each index is below the vertex count.
		mesh.SetTriangles(indexies, 0);
		mesh.SetUVs(0, uv);
		mesh.SetNormals(normals);
		MeshFilter mf = obj.AddComponent<MeshFilter>();
		mf.sharedMesh = mesh;
		MeshRenderer mr = obj.AddComponent<MeshRenderer>();
		// Each board gets its own copy of the Rectangle prefab's material, so a loaded texture
		// changes only this board.
		mr.material = Object.Instantiate<Material>(Resources.Load<GameObject>("YiGui/Model/Rectangle").GetComponent<MeshRenderer>().sharedMaterial);
		LoadPicToModel(obj, data["texName"]);
		// oriSize is measured from the renderer bounds after positioning. No collider is added
		// here; callers add one when a MeshRenderer is present.
		boxInfo.oriSize = mr.bounds.size;
		boxInfo.box = obj;
		boxInfo.oriLocalPos = oriLocalPos;
		return boxInfo;
	}
	/// <summary>
	/// Variant for stored meshes. Vertices are used as stored, UVs are read with x and y only, and
	/// the collider centre and size come from "bc_center" and "bc_size".
	/// </summary>
	private static BoxData ParseVertexJsonToMesh2(JsonData data, JsonData rootJson, GameObject parent) { //静态板解析mesh
		var name = data["name"].ToString(); //名字
		var scale = ParseJsonToV3(data["scale"]); //scale 缩放值
		BoxData boxInfo = new BoxData();
		boxInfo.type = GetTypeByName(name);
		JsonData meshData = data["meshData"]; //3d的mesh数据
		List<Vector3> vertices = new List<Vector3>();//顶点
		List<int> indexies = new List<int>();//三角形
		List<Vector2> uv = new List<Vector2>(); //贴图坐标映射到模型
		List<Vector3> normals = new List<Vector3>(); //法线
		for (int i=0; i<meshData["vertices"].Count; i++) {
			Vector3 v = ParseJsonToV3(meshData["vertices"][i]);
			vertices.Add(new Vector3 (v.x, v.y, v.z));
		}
		for (int i=0; i<meshData["index"].Count; i++) {
			indexies.Add((int)(meshData["index"][i]));
		}
		for (int i=0; i<meshData["uv"].Count; i++) {
			uv.Add(ParseJsonToV2(meshData["uv"][i]));
		}
		for (int i=0; i<meshData["normals"].Count; i++) {
			normals.Add(ParseJsonToV3(meshData["normals"][i]));
		}
		GameObject obj = new GameObject(name);
		obj.transform.parent = parent != null ? parent.transform : null;
		// The position is read from "localPos" rather than "pos".
		boxInfo.oriLocalPos = ParseJsonToV3(data["localPos"]);
		Mesh mesh = new Mesh();
		mesh.SetVertices(vertices);
		mesh.SetTriangles(indexies, 0);
		mesh.SetUVs(0, uv);
		mesh.SetNormals(normals);
		MeshFilter mf = obj.AddComponent<MeshFilter>();
		mf.sharedMesh = mesh;
		MeshRenderer mr = obj.AddComponent<MeshRenderer>();
		mr.material = Object.Instantiate<Material>(Resources.Load<GameObject>("YiGui/Model/Rectangle").GetComponent<MeshRenderer>().sharedMaterial);
		BoxCollider bc = obj.AddComponent<BoxCollider>();
		bc.center = ParseJsonToV3(data["bc_center"]);
		bc.size = ParseJsonToV3(data["bc_size"]);
		LoadPicToModel(obj, data["texName"]);
		boxInfo.oriSize = mr.bounds.size;
		boxInfo.box = obj;
		return boxInfo;
	}
	//解析数据
	private static Vector3 ParseJsonToV3(JsonData data) {
		return new Vector3(float.Parse(data["x"].ToString()), float.Parse(data["y"].ToString()), float.Parse(data["z"].ToString()));
	}
	private static Vector2 ParseJsonToV2(JsonData data) {
		return new Vector2(float.Parse(data["x"].ToString()), float.Parse(data["y"].ToString()));
	}
	//类型
	private static BoxType GetTypeByName(string name, string m_name = null) {
		BoxType type = BoxType.Board;
		name = (name ?? "").ToLower();
		switch(name.Split('_')[0]) {
		case "80":
			type = BoxType.Frame;
			break;
		case "81":
			type = BoxType.ClosetFloor;
			break;
		case "82":
			type = BoxType.ClosetCeil;
			break;
		case "83":
			type = BoxType.KitchenBox;
			break;
		case "84":
			type = BoxType.KitchenCeil;
			break;
		case "85":
			type = BoxType.GroupBoards;
			break;
		case "851":
			type = BoxType.Door;
			break;
		case "86":
			type = BoxType.Lintel;
			break;
		case "87":
			type = BoxType.Pillar;
			break;
		case "88":
			type = BoxType.Handle;
			break;
		case "drawer":
			type = BoxType.Drawer;
			break;
		case "89":
			type = BoxType.DoorFrame;
			break;
		}
		return type;
	}
	private static void DrawerFaceDetect(BoxData closet) {
	}
	//给板件添加材质
	private static void AddTexToBoard(GameObject obj, int color) {
		MeshRenderer mr = obj.GetComponent<MeshRenderer>();
		if (mr) {
			mr.material.mainTexture = Object.Instantiate(Resources.Load("YiGui/Model/Materials/Color_"+color)) as Texture;
		}
	}
	/// <summary>
	/// A null id requests nothing; otherwise the id is formatted into IUrl.MapPicUrl.
	/// </summary>
	private static void LoadPicToModel(GameObject obj, JsonData imgID) {
		if (imgID == null) return;
		AssetDownloadMgr.LoadPic(string.Format(IUrl.MapPicUrl, imgID), obj, LoadImgCpl);
	}
	private static void LoadImgCpl(Texture2D img, GameObject obj) {
		// The check skips objects that have been destroyed since the request.
		if (obj) {
			obj.GetComponent<MeshRenderer>().material.mainTexture = img;
		}
	}
	/// <summary>
	/// Parents the handle with the stored local position and no rotation, sets it as the BoxData's
	/// box, and registers it with ClosetHandleMgr.
	/// </summary>
	private static void LoadHandleCpl(GameObject handle, object data) {
		var args = data as HandleDep;
		handle.transform.SetParent(args.parent.transform);
		handle.transform.localPosition = args.localPos;
		handle.transform.localRotation = Quaternion.identity;
		args.boxdata.box = handle;
		ClosetHandleMgr.AddHandleEvt(args.parent, handle);
	}
		
		
	/// <summary>
	/// Same as LoadHandleCpl, except that the position comes from Get9Pos with the Center
	/// placement.
	/// </summary>
	private static void LoadHandleAlone(GameObject handle, object data) {
		var args = data as HandleDep;
		handle.transform.SetParent(args.parent.transform);
		handle.transform.localPosition = Get9Pos(args.parent, handle, YiGuiSystem.AnZhuangPosition.Center);
		handle.transform.localRotation = Quaternion.identity;
		args.boxdata.box = handle;
		ClosetHandleMgr.AddHandleEvt(args.parent, handle); 
    }

    //自定义拉手
    private static Vector3 Get9Pos(GameObject door, GameObject handle, YiGuiSystem.AnZhuangPosition part)
    {

	    handle.transform.SetParent(door.transform);
		//取得门和把手的缩放比,把手安装门上时,要用该缩放比


		//取得缩放后，门的大小
	    Vector3 doorScale = door.transform.localScale;


	    //取得缩放后，把手的大小
        Vector3 handleScale = handle.transform.localScale;

        //取得没缩放的门的碰撞器大小
        BoxCollider doorBox  = door.GetComponent<BoxCollider>();


        //取得未缩放的把手的碰撞器大小
        BoxCollider handleBox = handle.GetComponent<BoxCollider>();
       

        float doorWidth = (doorScale.x * doorBox.size.x) * 0.5f;
		float doorHeight = (doorScale.y * doorBox.size.y) * 0.5f;

	    float doorDepth = (doorScale.z * doorBox.size.z) * 0.5f;

        //缩放后门的边界
        float boxHalfX = doorWidth * handleScale.x;
        float boxHalfY = doorHeight * handleScale.y;
        float boxHalfZ = doorDepth * handleScale.z;


        var localpos = new Vector3();

        float centerZ = boxHalfZ;

        try
        {

            // The handle's back face is put on the door's front. For example, a door half depth of
            // 0.01 plus a handle half depth of 0.015, minus a handle collider centre z of 0.005,
            // gives 0.02. A handle with no BoxCollider lands in the catch and keeps the door half
            // depth.
            centerZ = boxHalfZ + ((handleScale.z * handleBox.size.z) * 0.5f - handleBox.center.z * handleScale.z);

        }
        catch
        {
            UFrame.ZDebug("该把手 是多层级模型");
          
        }

	    switch (part)
        {
            case YiGuiSystem.AnZhuangPosition.Center:

                localpos = new Vector3(0, 0, centerZ);

                break;
            case YiGuiSystem.AnZhuangPosition.Down:

                // Each edge or corner placement is pulled back toward the centre by nineBias, e.g.
                // Right with boxHalfX 0.3 gives x 0.24.
                localpos = new Vector3(0, -boxHalfY, centerZ);

                localpos.y += nineBias;

                break;
            case YiGuiSystem.AnZhuangPosition.Left:

                localpos = new Vector3(-boxHalfX, 0, centerZ);

                localpos.x += nineBias;

                break;
            case YiGuiSystem.AnZhuangPosition.LeftDown:

                localpos = new Vector3(-boxHalfX, -boxHalfY, centerZ);

                localpos.x += nineBias;

                localpos.y += nineBias;

                break;
            case YiGuiSystem.AnZhuangPosition.LeftUp:

                localpos = new Vector3(-boxHalfX, +boxHalfY, centerZ);

                localpos.x += nineBias;

                localpos.y -= nineBias;

                break;
            case YiGuiSystem.AnZhuangPosition.Right:

                localpos = new Vector3(+boxHalfX, 0, centerZ);

                localpos.x -= nineBias;

                break;
            case YiGuiSystem.AnZhuangPosition.RightDown:

                localpos = new Vector3(+boxHalfX, -boxHalfY, centerZ);

                localpos.x -= nineBias;

                localpos.y += nineBias;

                break;
            case YiGuiSystem.AnZhuangPosition.RightUp:

                localpos = new Vector3(boxHalfX , +boxHalfY, centerZ);

                localpos.x -= nineBias;

                localpos.y -= nineBias;

                break;
            case YiGuiSystem.AnZhuangPosition.Up:

                localpos = new Vector3(0, +boxHalfY, centerZ);

                localpos.y -= nineBias;

                break;
        
        }

        // A placement not listed above returns the zero vector.
        return localpos;
    }

	//生成id
	private static string CreateID() {
		var now = DateTime.Now;
		string id = string.Format("{0}{1}{2}{3}{4}{5}{6}"
			, now.Month
			, now.Day
			, now.Millisecond
			, UnityEngine.Random.Range(0, 1000)
			, UnityEngine.Random.Range(0, 1000)
			, UnityEngine.Random.Range(0, 1000)
			, UnityEngine.Random.Range(0, 1000));
		return id;
	}
	/// <summary>
	/// Searches children depth-first and returns the smallest world-bounds axis of the first
	/// MeshRenderer found, descending into a child only when the child itself has no renderer.
	/// Returns 0 when no renderer is found.
	/// </summary>
	private static float GetMinSize(GameObject obj) {
		foreach (Transform t in obj.transform) {
			MeshRenderer m = t.GetComponent<MeshRenderer>();
			if (m) {
				Vector3 size = m.bounds.size;
				return Mathf.Min(size.x, size.y, size.z);
			}
			if (t.childCount > 0) {
				float childMin = GetMinSize(t.gameObject);
				if (childMin > 0) return childMin;
			}
		}
		return 0;
	}
}
