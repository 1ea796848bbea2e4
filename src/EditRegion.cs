/*
 * Edits a floor or wall polygon as a flat 2D region in which the user draws inner edges and
 * rectangles. The constructor flattens the host object's polygon onto the xz plane, seeds the base
 * region's point and edge tables with the outline, and builds a polygon tree. EditeRegion finds or
 * creates one region per host object name and activates it. Activation hooks the update,
 * input-message and post-render handlers, sets curEditRg and switches the camera to a top-down 2D
 * view. While active, clicks add edges through AddEdges, the tree is reloaded, and Refresh
 * rebuilds every edge and plane GameObject. Done unhooks everything and turns the parent back onto
 * the original surface.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.EventSystems;
using System;
using script.common;
using AnalyticGeometry2D;
	
//目前将多边形编辑区域的坐标转成xz平面上，以便于求包含及求交
public class EditRegion : RegionAlgorism.Region
{
    /// <summary>
    /// Set by Initial and cleared by Done. OnInputMsg dereferences it, and that handler is only
    /// subscribed while a region is active.
    /// </summary>
    public static EditRegion curEditRg=null;//当前正在绘制的区域
    /// <summary>
    /// Keyed by the host object's name. DrawPlane stores the same key in each PlaneEditor, so
    /// EditeRegion can map a clicked plane back to its region.
    /// </summary>
    public static Dictionary<string, EditRegion> allEdRegions = new Dictionary<string, EditRegion>();
	/// <summary>
	/// Static materials are instantiated once and shared by every region. Each constructor run
	/// reassigns the colours of the two snapping materials.
	/// </summary>
	static Material matDrawLine = GameObject.Instantiate(Resources.Load<Material>("Materials/Gizm"));
	public static Material matAttackPoint=GameObject.Instantiate(Resources.Load<Material>("Materials/Gizm"));//精确吸附点的提示
    static Material matAttackLine = GameObject.Instantiate(Resources.Load<Material>("Materials/Gizm"));//轴吸附线的提示
    /// <summary>
    /// Closed ring: the last point equals the first. Its order is flipped whenever Polygon.Area is
    /// positive, so every region stores the same winding.
    /// </summary>
    public readonly List<Vector2> outPoly=new List<Vector2>();//区域轮廓点，转到xz平面
    /// <summary>
    /// Keyed by object name. AddObj and CreatExtrude destroy and replace an existing object that
    /// has the same name.
    /// </summary>
    Dictionary<string, GameObject> createdObjs = new Dictionary<string, GameObject>();//离开区域时，区域编辑创建的物体的集合
    /// <summary>
    /// Rebuilt from the polygon tree on every Refresh. Done restores the original layer on each
    /// entry.
    /// </summary>
    public HashSet<GameObject> planeObjs = new HashSet<GameObject>();//编辑区域中的所有平面的集合
    /// <summary>
    /// Rebuilt from allEdges on every Refresh. Each entry owns its own material and meshes, which
    /// DestroyEdgeObj frees.
    /// </summary>
    HashSet<GameObject> lineObjs = new HashSet<GameObject>();//编辑区域中所有线的集合
    readonly PolyTreeNode polyTreeRoot;//多边形树的根节点
    public static NDrawType drawType = NDrawType.None;//绘制类型
    /// <summary>
    /// Stays zero until the first click of a drawing mode and then becomes once. Free mode stays at
    /// once until CancelDraw resets it, so successive clicks chain into a polyline.
    /// </summary>
    EnumList.ClickTimes clickTimes;//绘制时的点击次数

    public Transform parent;//编辑区域的根节点
    /// <summary>
    /// Compared in Equals and GetHashCode together with key and Active.
    /// </summary>
    private readonly GameObject keyObj;//记录一个地面对象，判断地面对象是否移动转动等
    /// <summary>
    /// Centroid of the host polygon. Done adds it to the host position to place the parent back on
    /// the surface.
    /// </summary>
    private readonly Vector3 origCenter;//地面原始坐标中心，为了判断地面对象是否移动等
    private readonly Vector3 origNormal;//地面原始法向量，为了判断地面对象是否有改变方向等
    private readonly string key;//地面的名字
    private readonly LayerMask oLayer;//原始地面对象所在图层
    public readonly string oTag;//地面对象 标签
    private readonly PolygonInfo polygonInfo;//地面对象的多边形信息
    
    /// <summary>
    /// Forward by default. For a WALL it becomes the first outline edge, which Done uses to undo
    /// the in-plane turn applied to walls.
    /// </summary>
    private readonly Vector3 origUp = Vector3.forward;//当时绘制地面时xz平面上的局部up方向
    
    private EditRegion(PolygonInfo info)//传入参数为地面对象的 multiple组件
    {
		outPoly.Clear(); //将区域轮廓点转成xz平面上的点		
        polygonInfo = info;
        keyObj = info.gameObject;
        // The centroid is taken before the copy below is shifted, so tempPolygon ends up centred
        // on the origin.
        origCenter = AnalyticGeometry3D.CalcCenter(info.polygon.ToArray());
        origNormal = info.polyNormal;
        key = info.name;
        
        oLayer = info.gameObject.layer;
		oTag=info.tag;
		// Only walls record their first edge here. Floors keep forward, which makes the first
		// rotation in Done an identity.
		if (oTag=="WALL")
		{
			origUp = info.polygon[1] - info.polygon[0];
		}
		Material tMat = info.GetComponent<MeshRenderer>().material;
        
        // Works on a copy of the Vector3 list so that info.polygon is left unchanged.
        List<Vector3> tempPolygon = new List<Vector3>(polygonInfo.polygon);
		for (int i = 0; i < tempPolygon.Count; i++)
		{
			tempPolygon[i] -= origCenter;
		}		

		// Turns the polygon's normal onto +y so that the points lie in the xz plane and their y
		// can be dropped.
		Quaternion quat = Quaternion.FromToRotation(origNormal, Vector3.up);
		for (int i = 0; i < tempPolygon.Count; i++)
		{
			tempPolygon[i] = quat * tempPolygon[i];
		}			
		
		// First edge direction after flattening. For walls it is rotated onto +z so the wall's
		// in-plane orientation is fixed.
		Vector3 d2Dir = tempPolygon[1] - tempPolygon[0];
        Quaternion quat2;//这个是用来将多边形投影到xz平面上的变换
       // FromToRotation has no unique answer for exactly opposite vectors. A 180° turn about y
       // maps -forward onto forward, so it is used in that case.
       if (d2Dir.normalized == -Vector3.forward)
       {
           quat2 = new Quaternion(0f, 1f, 0f, 0f);
       }
       else
       {
           quat2 = Quaternion.FromToRotation(d2Dir,Vector3.forward);
       }
     
        for (int i = 0; i < tempPolygon.Count; i++)
        {
            if (oTag=="WALL")
            {
                tempPolygon[i] = quat2 * tempPolygon[i];
            }
            // Each 3D point becomes Vector2(x, z). Every later 2D coordinate, and every raycast
            // hit read as (x, z), lives in this plane.
            outPoly.Add(new Vector2(tempPolygon[i].x, tempPolygon[i].z));
        }
        // Example: a counter-clockwise square with positive area is reversed, so outPoly always
        // has non-positive signed area.
        if (Polygon.Area(outPoly) > 0)
        {
            outPoly.Reverse();
        }
        // Closes the ring, which the loop below needs because it pairs each point i with point
        // i+1.
        if (outPoly[0] != outPoly[outPoly.Count-1])
        {
            outPoly.Add(outPoly[0]);
        }
        // Looks each endpoint up in allPoints so that neighbouring edges share one EdPoint
        // instance. Without this, the outline corners would be duplicated and the edges would not
        // join. Outline edges are built with true, while user-drawn edges use false.
        for (int i = 0; i < outPoly.Count - 1; i++)
        {	
			EdPoint p1 = new EdPoint(outPoly[i].x, outPoly[i].y);
			EdPoint p2 = new EdPoint(outPoly[i+1].x, outPoly[i+1].y);
			if (allPoints.ContainsKey(p1))
			{
				p1 = (EdPoint)allPoints[p1];
			}
			else
			{
				allPoints.Add(p1, p1);
			}
			if (allPoints.ContainsKey(p2))
			{
				p2 = (EdPoint)allPoints[p2];
			}
			else
			{
				allPoints.Add(p2, p2);
			}
            EdEdge edge =  new EdEdge(p1, p2, true);
            AddNonCrossingEdge(edge);
        }
        
        // The root holds the full outline. Inner polygons found from the edges are loaded as its
        // children by ReLoadAllPoly.
        polyTreeRoot = new PolyTreeNode(outPoly);

		// Every edge, plane and created object is parented here, so Done can move them all at once
		// by moving this transform.
		parent = new GameObject("EditRegion_"+key).transform;//并生产区域的父节点
        parent.SetParent(info.gameObject.transform);
		parent.position=new Vector3(0,0.01f,0);
		//绘制时精确吸附点和线的材质
		matAttackPoint.color = new Color32(49, 77, 121, 255);
		matAttackLine.color = new Color32(49, 77, 121, 230);
    }
    /// <summary>
    /// A clicked object that carries a PlaneEditor is a plane drawn by an existing region. That
    /// region is reused by key, or null is returned with nothing created. Any other object is
    /// looked up by name and created on first use. Create returns null when the object has no
    /// PolygonInfo.
    /// </summary>
    public static EditRegion EditeRegion(GameObject obj)//进入区域编辑
    {
		PlaneEditor pe=obj.GetComponent<PlaneEditor>();
		if(pe)
		{
			if (allEdRegions.ContainsKey(pe.key))
			{
				allEdRegions[pe.key].SetActive(true);
				return allEdRegions[pe.key];
			}
			else
			{
				return null;
			}
		}
		else
		{
			if (allEdRegions.ContainsKey(obj.name))
			{
				allEdRegions[obj.name].SetActive(true);
				return allEdRegions[obj.name];
			}
			
			EditRegion eR = Create(obj);
			if (eR != null)
			{
				eR.SetActive(true);
			}
			return eR;
		}
    }
    public bool Active { get; private set; } = false;//判断编辑区域是否激活
    /// <summary>
    /// Dictionary.Add throws when the name is already registered, which is why EditeRegion checks
    /// ContainsKey first.
    /// </summary>
    private static EditRegion Create(GameObject obj)
    {
        PolygonInfo polygonInfo = obj.GetComponent<PolygonInfo>();
        if (polygonInfo == null)
        {
            Debug.Log("No info..");
            return null;
        }
        EditRegion eR = new EditRegion(polygonInfo);
        allEdRegions.Add(obj.name, eR);
        return eR;
    }
    
    
    /// <summary>
    /// Acts only on a change of state. A second activation therefore does not subscribe the
    /// handlers twice, and a second close does not run Done again.
    /// </summary>
    private void SetActive(bool b,bool regain=false)//进入或离开区域编辑
    {
		if (!Active && b)
		{			
			Active = b;
			// The parent is reset before Refresh so that new edges and planes are laid out in the
			// flat pose that raycasts read as (x, z).
			Initial();
			Refresh();
			// Each of these three subscriptions is removed again in Done.
			GameMessage<MessageDef.OnEditorInput>.msgHandler += OnInputMsg;
			SystemEvt.updateEvt += Update;
            Alchemy.UFrame.OnPostREvt += DrawHight;
			InitCamera();
			GameMessage<MessageDef.OnCutting>.Dispatch(new MessageDef.OnCutting { arg_ison = true });
			if(PinHuaMgr.pinHuaObjParent!=null)
			{
				PinHuaMgr.SetLayer("EditRegion");
			}
		}     
		else if (Active && !b)
		{
            Done();
		}
    }
    /// <summary>
    /// Returns the parent to a flat pose: position (0, 0.01, 0) with identity local rotation. It
    /// also makes this region the current one.
    /// </summary>
    private void Initial()//初始化相关内容
    {
		parent.position = new Vector3(0, 0.01f, 0);
		parent.localRotation = Quaternion.identity;
		curEditRg = this;	  
	}
    /// <summary>
    /// Closes the tips panel and turns off the editor button before leaving edit mode.
    /// </summary>
    public void OnDownEditeBtn()//编辑区域完成对象的删除时，提示框关闭,修正地面对象的位置和旋转,恢复地面对象的图层和标签
    {
        CommInter.OnCloseWindow(PanelName.Comm_Tips,false);
		CommonUtils.SetEditorButton(false);
        Done();
    }
    /// <summary>
    /// CancelDraw runs first so that the GL preview handlers are removed before the objects they
    /// refer to change. Line objects are destroyed here, while planes stay and return to the host's
    /// layer.
    /// </summary>
    private void Done()//编辑完成退出
    {
		Active=false;
		CancelDraw();
		
		foreach (GameObject line in lineObjs)
		{
			DestroyEdgeObj(line);
		}
		lineObjs.Clear();
		// The normal is compared with straight down. For example, a normal of (0,-1,0) gives 0°,
		// so its planes are reversed, while a wall normal of (1,0,0) gives 90° and is left as is.
		if (Vector3.Angle(origNormal,-Vector3.up)<80f)
		{		
			foreach (GameObject plane in planeObjs)
			{
				plane.layer=(int)oLayer;
				plane.GetComponent<PlaneEditor>().DelUI();
				plane.GetComponent<PlaneEditor>().UnSelected();
				plane.AddComponent<ObjectMeta>();
				MeshGenerator.T_Reverse(plane);
			}
		}
		else
		{
            foreach (GameObject plane in planeObjs)
            {
                plane.layer = (int)oLayer;
                plane.GetComponent<PlaneEditor>().DelUI();
                plane.GetComponent<PlaneEditor>().UnSelected();
				plane.AddComponent<ObjectMeta>();
            }
        }
		foreach (KeyValuePair<string,GameObject> newObj in createdObjs)
		{
			newObj.Value.layer=(int)oLayer;
		}	
		

		PinHuaMgr.SetLayer("FloorLayer");
		// Moves the parent onto the original surface and lifts it 0.005 along the normal, so the
		// planes sit just off the host surface.
		parent.position=origCenter+polygonInfo.transform.position+origNormal.normalized*0.005f;		
		//求出XZ平面下的旋转变换		
		Quaternion q = Quaternion.FromToRotation(Vector3.forward, origUp);
		Vector3 up = q * Vector3.up;
		Quaternion q2;
		if (up.normalized == -origNormal.normalized)
		{
			q2 = new Quaternion(0f, 1f, 0f, 0f);
		}
		else
		{
			q2 = Quaternion.FromToRotation(up, origNormal);
		}
		q = q2 * q;
		parent.localRotation = q;
        CommonUtils.OnInputAllDestroy();
        GameMessage<MessageDef.OnEditorInput>.msgHandler -= OnInputMsg;
        Alchemy.UFrame.OnPostREvt -= DrawHight;
        SystemEvt.updateEvt -= Update;
        GameMessage<MessageDef.OnCutting>.Dispatch(new MessageDef.OnCutting { arg_ison = false });
        curEditRg = null;
    }

    /// <summary>
    /// Parents the object to the region and puts it on the edit layer. Any object already stored
    /// under the same name is destroyed first, and Done later moves the object to the host's layer.
    /// </summary>
    public void AddObj(GameObject obj)//增添已编辑好的区域到地面上
	{
		obj.transform.SetParent(parent);
		if (createdObjs.ContainsKey(obj.name))
		{
			GameObject.Destroy(createdObjs[obj.name]);
			createdObjs.Remove(obj.name);
		}
		
        obj.layer = LyMgr.L_EditRegion;
        createdObjs.Add(obj.name, obj);
	}

    /// <summary>
    /// Only the EditRegion layer is rendered. The view is centred on the outline centroid at the
    /// camera target's current height, and both 3D camera controllers are disabled.
    /// </summary>
    private void InitCamera()//初始化相机的位置及朝向和视图模式
    {		
        Camera.main.cullingMask=(1 << LayerMask.NameToLayer("EditRegion"));
        Vector2 center = Polygon.CalcCenter(outPoly);
		CameraCtr.Top(new Vector3(center.x,CameraCtr.target.position.y,center.y));
		Camera.main.GetComponent<Camera3D>().enabled=false;
		Camera.main.GetComponent<CameraMY>().enabled=false;
		EnumList.mType = EnumList.ViewType.TwoD;
    }
    
    /// <summary>
    /// _poly must be closed, with the last point equal to the first, so Count-1 edges are made. For
    /// example, 5 rectangle points give 4 edges. The tree is reloaded only when AddEdges reports
    /// true, but the redraw always runs.
    /// </summary>
    private void AddInsidePoly(List<EdPoint> _poly)//在区域中添加小内部区域
    {
		List<Edge> addEdges=new List<Edge>(4);
		for (int i = 0; i < _poly.Count-1; i++)
		{
			addEdges.Add(new EdEdge(_poly[i],_poly[i+1],false));
		}
		if(AddEdges(addEdges))
		{
			polyTreeRoot.ReLoadAllPoly(this);
		}
		Refresh();		
    }

    /// <summary>
    /// Full recompute after edge coordinates change in place: the point table and the intersections
    /// are rebuilt, then the tree is reloaded and redrawn.
    /// </summary>
    public void ReCalcRegion()
    {
        RefreshHashTable();
        CalcWithEdges();
        polyTreeRoot.ReLoadAllPoly(this);
        Refresh();
    }

    //Refresh类提供给外部编辑时调用，刷新调整后的多边形和边，这种方式是先消除再重绘，因为边编辑交点可能改变，直接编辑运算繁琐，polyTree可以保证正确性

    public void Refresh()//刷新绘制边和多边形
    {
        RefreshAllEdgesObjs();
        RefreshAllPlaneObjs();
    }
	/// <summary>
	/// Snapshots the current lines before drawing, because DrawEdge adds new lines to lineObjs.
	/// Only the snapshot is destroyed afterwards, so lineObjs ends up holding just the freshly
	/// drawn lines.
	/// </summary>
	private void RefreshAllEdgesObjs()//刷新绘制边
	{
		CommonUtils.OnInputAllDestroy();
		foreach (var line in lineObjs)
		{
			linesToDel.Add(line);
		}
        foreach (var _edge in allEdges)
		{
             DrawEdge((EdEdge)_edge.Value);            
        }
		for (int i = 0; i < linesToDel.Count; i++)
		{
			DestroyEdgeObj(linesToDel[i]);
			lineObjs.Remove(linesToDel[i]);
		}
        linesToDel.Clear();
	}
	/// <summary>
	/// Runtime-created meshes and materials are not freed along with their GameObject, so each one
	/// is destroyed explicitly.
	/// </summary>
	private static void DestroyEdgeObj(GameObject line)//销毁边对象及其材质和网格
	{
		MeshRenderer r = line.GetComponent<MeshRenderer>();
		if (r != null) { GameObject.Destroy(r.sharedMaterial); }
		MeshFilter f = line.GetComponent<MeshFilter>();
		if (f != null) { GameObject.Destroy(f.sharedMesh); }
		MeshCollider c = line.GetComponent<MeshCollider>();
		if (c != null) { GameObject.Destroy(c.sharedMesh); }
		GameObject.Destroy(line);
	}
    /// <summary>
    /// Reused buffers that are emptied at the end of each refresh.
    /// </summary>
    private List<GameObject> linesToDel = new List<GameObject>();//用于在重绘边之前消除当前编辑区域中的所有边对象，类似的还有planesToDel
    private List<GameObject> planesToDel = new List<GameObject>();//用于在重绘多边形之前消除当前编辑区域中的所有多边形组成的面片对象


    /// <summary>
    /// Every edge the base class creates through this path is a user edge (false) and goes through
    /// the non-crossing insertion.
    /// </summary>
    protected override void AddEdge(Point p1, Point p2)
    {
	    AddNonCrossingEdge(new EdEdge(p1, p2,false));
    }
	/// <summary>
	/// GetQuad returns a render quad and a collider quad. Both are recentred on the render quad's
	/// centre so the transform holds the position. The height is then forced to 0.05 so edges draw
	/// above the planes at 0.01.
	/// </summary>
	private GameObject DrawEdge(EdEdge edge)//绘制边对象，编辑相关的数据，如其所属的边编辑组件中的编辑区域对象
	{
		GameObject eLine = new GameObject("edges");
	    List<Vector3[]> tempQuads = Edge.GetQuad(edge.p1,edge.p2, lineWidth, 0);
	    Vector3[] quad = tempQuads[0];
	    Vector3[] colQuad = tempQuads[1];
        Vector3 ctr = AnalyticGeometry3D.CalcCenter(quad);
        for (int i = 0; i < quad.Length; i++)
        {
            quad[i] -= ctr;
            colQuad[i] -= ctr;
        }

        ctr = new Vector3(ctr.x, 0.05f, ctr.z);//注意之前的线与编辑区域底板有重合
        eLine.transform.position = ctr;

	    eLine.layer = LyMgr.L_EditRegion;
        eLine.tag = "EditRegion_Edge";
        eLine.AddComponent<MeshRenderer>().material = GameObject.Instantiate(Resources.Load<Material>("Materials/Gizm"));//修改线的材质
        Mesh m = new Mesh
        {
            vertices = quad,
            triangles = new[] { 0, 1, 2, 2, 3, 0 }
        };
        m.RecalculateBounds();
        m.RecalculateNormals();
        eLine.AddComponent<MeshFilter>().mesh = m;

        Mesh m2 = new Mesh
        {
            vertices = colQuad,
            triangles = new[] { 0, 1, 2, 2, 3, 0 }
        };
        m2.RecalculateBounds();
        m2.RecalculateNormals();
        eLine.AddComponent<MeshCollider>().sharedMesh = m2;
		// EdgeEditor receives the edge and its region, so dragging a line can change the edge data
		// and trigger a recompute.
		eLine.AddComponent<EdgeEditor>().e=edge;//将相关区域编辑的数据赋给线组件中，方便管理		
	    eLine.GetComponent<EdgeEditor>().editRegion = this;
		eLine.transform.parent = parent;
	    lineObjs.Add(eLine);
		return eLine;
	}

	/// <summary>
	/// planeNum restarts at 0 so plane names such as key_ER_Plane_0 and key_ER_Plane_1 come out in
	/// the same traversal order each time. This lets saved material info keyed by name be found
	/// again. The root is drawn only when it has no children; otherwise its children are drawn
	/// recursively.
	/// </summary>
	private void RefreshAllPlaneObjs()//刷新绘制编辑区域中的面片，根据多边形树中的数据绘制
	{
		planeNum = 0;
		foreach (var _plane in planeObjs)
		{
			planesToDel.Add(_plane);
        }
	    if (polyTreeRoot.childs == null||polyTreeRoot.childs.Count==0)
	    {
	        DrawPlane(polyTreeRoot);
	    }
	    else
	    {
	        for (int i = 0; i < polyTreeRoot.childs.Count; i++)
	        {
	            DrawPlane(polyTreeRoot.childs[i]);
	        }
	    }
		for (int i = 0; i < planesToDel.Count; i++)
		{
			GameObject.Destroy(planesToDel[i]);
			planeObjs.Remove(planesToDel[i]);
		}
        planesToDel.Clear();
	}

    /// <summary>
    /// Draws one node and then recurses into its children depth-first, with each nested polygon
    /// becoming its own plane object. The holes used for the mesh are offset by -0.001, while
    /// PlaneEditor keeps the holes as given.
    /// </summary>
    private void DrawPlane(PolyTreeNode _polyTree)//_polyTree存储了区域中的多边形表示的位置信息
    {
	    List<List<Vector2>> holes = new List<List<Vector2>>();
	    for (int i = 0; i < _polyTree.holes.Count; i++)
	    {
	        holes.Add(new List<Vector2>(Polygon.PolygonOffset(_polyTree.holes[i],-0.001f)));
	    }
     
		GameObject eArea = MeshGenerator.T_Plane(_polyTree.poly,holes,0.01f,false,key+"_ER_Plane_"+ planeNum++, DHConfig.wallMat3D);
        eArea.layer = LyMgr.L_EditRegion;
        eArea.tag = "EditRegion_PL";
        PlaneEditor p = eArea.AddComponent<PlaneEditor>();
		p.key=key;

        List<Vector2> outLine = new List<Vector2>();
        for (int i = 0; i < _polyTree.poly.Count; i++)
        {
            outLine.Add(new Vector2(_polyTree.poly[i].x, _polyTree.poly[i].y));
        }
        p.outLine = outLine;
        p.holes = _polyTree.holes;
        eArea.transform.parent = parent;
        planeObjs.Add(eArea);
		// Material lookup order: first saved info for this plane name, then info saved under the
		// host key, and finally a default program texture.
		if (MatData.yzInfo.ContainsKey(eArea.name))
		{
			MatData.yzInfo[eArea.name].thisObj = eArea;
			FloorTileMng.SetMat(MatData.yzInfo[eArea.name],null);
		}	
        else if (MatData.yzInfo.ContainsKey(key)) { FloorTileMng.SetMat(new YZInfo(eArea, MatData.yzInfo[key]),null); }        
        else { FloorTileMng.SetMat(new YZInfo(null,eArea,YZ_type.ProgramTex,AlignmentType.LeftUp,0,0,0,1,0.6f,0.6f,null),null); }
		
        if (_polyTree.childs != null)
        {
            for (int i = 0; i < _polyTree.childs.Count; i++)
            {
                DrawPlane(_polyTree.childs[i]);
            }
        }
    }

    /// <summary>
    /// Runs only while the region is active, through SystemEvt.updateEvt. Button handlers run
    /// before EveryFrame.
    /// </summary>
    void Update()//绘制区域编辑的整体控制通过编辑指针，管理编辑区域中的各组件
    {
        if (Input.GetMouseButtonDown(0))
        {
            _LeftMouseButtonDown();
        }
        if (Input.GetMouseButtonUp(0))
        {
            _LeftMouseButtonUp();
        }
        if (Input.GetMouseButtonDown(1))
        {
            _RightMouseButtonDown();
        }
        if (Input.GetMouseButtonUp(1))
        {
            _RightMouseButtonUp();
        }
		EveryFrame();
    }

    /// <summary>
    /// Clicks over UI are ignored. Otherwise the raycast tests every layer, and only a hit is
    /// passed on.
    /// </summary>
    void _LeftMouseButtonDown()//左键按下
    {
        if (EventSystem.current.IsPointerOverGameObject())
        {
            return;
        }
        RaycastHit hit;
        if (!Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity)) { }
        else 
		{ 
			//有物体
			OnObjClick(hit); 
		}

    }
    
    /// <summary>
    /// The raycast is limited to the edit layer. The previous selection is always unselected first.
    /// Selection only toggles when nothing is being drawn, no tile click mode is on and a plane was
    /// hit. An edge drag in progress returns before selection changes, and clicking the already
    /// selected plane clears selectedObj.
    /// </summary>
    void _LeftMouseButtonUp()//左键放开，主要处理地上区域的点击情况,离开区域编辑地面对象信息
    {
        if (EventSystem.current.IsPointerOverGameObject())
        {
            return;
        }
        RaycastHit hit;
        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity,1<<LyMgr.L_EditRegion))
        {
			if(selectedObj)
			{
				selectedObj.GetComponent<PlaneEditor>().UnSelected();
			}
			
			if(drawType==NDrawType.None && FloorTileMng.clickMode==FloorTileMng.LeftMouseClickMode.None && hit.collider.CompareTag("EditRegion_PL"))
			{
				if (EdgeEditor.dragFlag) { return; }
				if (hit.collider.gameObject == selectedObj) { selectedObj = null; }
				else { hit.collider.gameObject.GetComponent<PlaneEditor>().Selected(); }
			}
			else
			{
				selectedObj=null;
			}
        }
		
    }

    /// <summary>
    /// A right click outside UI ends any drawing in progress.
    /// </summary>
    void _RightMouseButtonDown()
    {
        if (EventSystem.current.IsPointerOverGameObject())
        {
            return;
        }
        CancelDraw();

    }
    void _RightMouseButtonUp()
    {
    }
	
	/// <summary>
	/// F3 toggles axis snapping, L starts free drawing and R starts rectangle drawing. Space
	/// cancels drawing, or repeats the last chosen mode when idle. In a drawing mode, the snapped
	/// hover point becomes secHitPoint each frame, and attachPoint drives DrawHight.
	/// </summary>
	void EveryFrame()//开关轴吸附等 每帧每次更新
	{
		if(Input.GetKeyDown(KeyCode.F3))
		{
			axisAttach=!axisAttach;
		}
		if(Input.GetKeyDown(KeyCode.L))
        {
			OnToggFreeDraw();
		}
		if(Input.GetKeyDown(KeyCode.R))
        {
			OnToggRect();
		}
        if (Input.GetKeyDown(KeyCode.Space))
        {
            if(drawType!=NDrawType.None)
		    {
			    CancelDraw();
		    }
		    else
		    {
			    if (lastAction == null) { return; }
			    lastAction();
		    }
        }
        //实现轴吸附
        if (drawType == NDrawType.Free || drawType == NDrawType.Rect)
		{
			RaycastHit hit;
			if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity))
			{	                
                // fstHitPoint is passed so that the hover point can also line up with the first
                // click's x or y.
                attachPoint = Attach(new EdPoint(hit.point.x, hit.point.z), axisValue, pointValue, fstHitPoint);
				if (attachPoint == null) { secHitPoint=new EdPoint(hit.point.x,hit.point.z); }
				else{ secHitPoint=(EdPoint)attachPoint.p; }
				
			}
		}
	}

    /// <summary>
    /// Clicks outside outPoly are rejected, with a tip shown only while drawing. In Free mode the
    /// first click sets a start point, and each later click adds an edge to the snapped hover point
    /// and moves the start there. In Rect mode the second click builds an axis-aligned rectangle
    /// from two corners.
    /// </summary>
    void OnObjClick(RaycastHit hit)//做检查，如果点的不是地上，没有吸附啥的，如果是地上，根据绘制类型绘制轮廓或完成区域轮廓的确定和小块初始轮廓确定
    {
        if (!Polygon.Contains(outPoly, new Vector2(hit.point.x, hit.point.z))) { if(drawType!=NDrawType.None){ CommonUtils.SetTips(true, "请在区域内绘制",false); } return; }//地上区域不在editregion内不能绘制，也不启动轴吸附		
        switch (drawType)
        {
            case NDrawType.None:
                {
                    break;
                }
            case NDrawType.Free:
                {
					switch (clickTimes)
					{
						case EnumList.ClickTimes.zero:
							{
								clickTimes = EnumList.ClickTimes.once;								
								AttachPoint attach=Attach(new EdPoint(hit.point.x, hit.point.z), axisValue, pointValue, fstHitPoint);
								if (attach == null) { fstHitPoint = new EdPoint(hit.point.x, hit.point.z); }
								else{ fstHitPoint = (EdPoint)attach.p;}																
							}
							break;
						case EnumList.ClickTimes.once:
							{
								// Equal points are skipped so that a zero-length edge is never
								// added.
								if (fstHitPoint != null && secHitPoint != null && !fstHitPoint.Equals(secHitPoint))
								{                                    
									EdPoint tempSecHitPoint = secHitPoint;
									EdPoint p1 = new EdPoint(fstHitPoint.x, fstHitPoint.y);
									EdPoint p2 = new EdPoint(tempSecHitPoint.x,tempSecHitPoint.y);
									if(AddEdges(new List<Edge>{new EdEdge(p1,p2,false)}))
                                    {
                                        polyTreeRoot.ReLoadAllPoly(this);
                                    }
                                    Refresh();
                                    fstHitPoint = tempSecHitPoint;//这里处理下让下一次绘制基于上一次或新的吸附点吸附
								}
							}
							break;									
					}					
                    break;
                }
			case NDrawType.Rect:
				{					
					switch (clickTimes)
					{
						case EnumList.ClickTimes.zero:
							{
								clickTimes = EnumList.ClickTimes.once;								
								// No first point exists yet, so only existing points and axes are
								// used for snapping.
								AttachPoint attach=Attach(new EdPoint(hit.point.x, hit.point.z), axisValue, pointValue);
								if (attach == null) { fstHitPoint = new EdPoint(hit.point.x, hit.point.z); }
								else{ fstHitPoint = (EdPoint)attach.p;}
                                Alchemy.UFrame.OnPostREvt += DrawGLQuads;
                            }
							
							break;
						case EnumList.ClickTimes.once:
							{
								// Example: corners (1,1) and (3,2) give (1,1), (3,1), (3,2), (1,2)
								// and back to (1,1). A corner pair that fails RectLegal leaves the
								// state at once, so the next click tries again.
								if (fstHitPoint != null && secHitPoint != null&& fstHitPoint.RectLegal(secHitPoint))
								{
									clickTimes = EnumList.ClickTimes.zero;
									EdPoint p1 = new EdPoint(fstHitPoint.x, fstHitPoint.y);
									EdPoint p2 = new EdPoint(secHitPoint.x, fstHitPoint.y);
									EdPoint p3 = new EdPoint(secHitPoint.x, secHitPoint.y);
									EdPoint p4 = new EdPoint(fstHitPoint.x, secHitPoint.y);
									List<EdPoint> tPoly = new List<EdPoint> { p1, p2, p3, p4, p1 };
									AddInsidePoly(tPoly);
                                    Alchemy.UFrame.OnPostREvt -= DrawGLQuads;
                                    fstHitPoint = null;
									secHitPoint = null;
									return;
								}								
							}							
							break;									
					}					
                    break;
				}

		}              
    }
    /// <summary>
    /// Makes the base class build EdPoint instances, because this class casts points and edges to
    /// the Ed types throughout.
    /// </summary>
    protected override Point NewPoint(Point p)
    {
        return new EdPoint(p.x, p.y);
    }

    /// <summary>
    /// The cast throws InvalidCastException for a point that is not an EdPoint.
    /// </summary>
    protected override void AddPoint(Point p)
    {
        base.AddPoint((EdPoint) p);
    }

    /// <summary>
    /// Removing a handler that was never added has no effect, so both GL previews can be removed
    /// without checks. lastAction is kept so that Space can resume the mode.
    /// </summary>
    void CancelDraw()//退出绘制
    {
        Debug.Log("结束绘制");
        drawType = NDrawType.None;
        clickTimes = EnumList.ClickTimes.zero;
        fstHitPoint = null;
        secHitPoint = null;
        attachPoint = null;
        MouseController.SetMouseCursor(null, EnumList.MouseStyle.None);
        MouseController.FinishOperate();
        Alchemy.UFrame.OnPostREvt -= DrawGLQuads;
        Alchemy.UFrame.OnPostREvt -= DrawGLLine;
    }

	/// <summary>
	/// Unlike Refresh, this also drops the saved material info for each removed plane.
	/// </summary>
	void ClearEdgesAndPlans()//清除所有的多边形组成的面片和边
	{
        foreach (var item in lineObjs)
		{
			DestroyEdgeObj(item);
		}
        foreach (var item in planeObjs)
		{
            if(MatData.yzInfo.ContainsKey(item.name))
            {
                MatData.yzInfo.Remove(item.name);
            }
			GameObject.Destroy(item);
		}        
		lineObjs.Clear();
		planeObjs.Clear();		
        CommonUtils.OnInputAllDestroy();
	}

    /// <summary>
    /// The extrusion goes on the host's layer under the parent with local y set to 0. A previous
    /// object with the same Extrude_ name is destroyed and replaced.
    /// </summary>
    public GameObject CreatExtrude(List<Vector2> outPoly,List<List<Vector2>> holes, float _thicknes, Material mat = null,string name= "t_mesh")
    {
        GameObject ex=MeshGenerator.T_Extrude(outPoly.ToArray(),holes,_thicknes,mat, "Extrude_" + name);
		ex.layer = (int)oLayer;
		ex.transform.parent=parent;
		ex.transform.localPosition=new Vector3(ex.transform.localPosition.x,0,ex.transform.localPosition.z);//保证其在地面上 0位置
        if (createdObjs.ContainsKey(ex.name))//如果已有将其擦除
        {
            GameObject.Destroy(createdObjs[ex.name]);
            createdObjs[ex.name] = ex;
        }
        else
        {
            createdObjs.Add(ex.name, ex);
        }
        return ex;
    }
	
	/// <summary>
	/// Converts Point holes to Vector2 and then follows the same path as the overload above.
	/// </summary>
	public GameObject CreatExtrude(List<Vector2> outPoly,List<List<Point>> holes, float _thicknes, Material mat = null,string name= "t_mesh")
	{
        List<List<Vector2>> holes2=new List<List<Vector2>>();
        for (int i = 0; i < holes.Count; i++)
        {
            List<Vector2> newOne=new List<Vector2>();
            for (int j = 0; j < holes[i].Count; j++)
            {
                newOne.Add(new Vector2(holes[i][j].x,holes[i][j].y));
            }
            holes2.Add(newOne);
        }
		GameObject ex=MeshGenerator.T_Extrude(outPoly.ToArray(),holes2,_thicknes,mat, "Extrude_" + name);
		ex.layer = (int)oLayer;
		ex.transform.parent=parent;
		ex.transform.localPosition=new Vector3(ex.transform.localPosition.x,0,ex.transform.localPosition.z);//保证其在地面上 0位置
        if (createdObjs.ContainsKey(ex.name))//如果已有将其擦除
        {
            GameObject.Destroy(createdObjs[ex.name]);
            createdObjs[ex.name] = ex;
        }
        else
        {
            createdObjs.Add(ex.name, ex);
        }
        return ex;
    }
    //存储和读取需要获得的数据只是轮廓点个数 以及顶点坐标
    public static Dictionary<string, List<PointInfo>> GetSaveData()
    {
        Dictionary<string, List<PointInfo>> temp = new Dictionary<string, List<PointInfo>>();
        var enumerator = allEdRegions.GetEnumerator();        
        while (enumerator.MoveNext())//求所有的轮廓点的个数
        {
            List<PointInfo> data = new List<PointInfo>();
            var enumerator2 = enumerator.Current.Value.allEdges.GetEnumerator();
            while (enumerator2.MoveNext())
            {
                EdEdge ege = (EdEdge)(enumerator2.Current.Value);
                if(!ege.freezed)
                {
                    data.Add(new PointInfo(enumerator2.Current.Value.p1));
                    data.Add(new PointInfo(enumerator2.Current.Value.p2));
                }
            }
            temp.Add(enumerator.Current.Key,data);
        }
        return temp;
    }
	/// <summary>
	/// Reads the pair layout from GetSaveData. Integer division drops an odd trailing point, so for
	/// example 7 points give 3 edges. Hosts are found by name under house3D and skipped if absent.
	/// Initial, recompute and Done leave the region inactive, with its parent placed on the
	/// surface.
	/// </summary>
	public static void Restore(Dictionary<string,List<Point>> infos)
	{
		var enumerator=infos.GetEnumerator();
		while(enumerator.MoveNext())
		{
		    List<Transform> eles = new List<Transform>();
		    ShareFunction.FindChild(DrawHouseUnit.house3D, new HashSet<string> { enumerator.Current.Key }, ref eles);
		    if (eles.Count == 0)
		    {
		        continue;
		    }
			EditRegion eR=EditRegion.Create(eles[0].gameObject);
			if(eR!=null)
			{
				eR.Initial();
				List<Edge> addEdges = new List<Edge>();
				for(int i=(enumerator.Current.Value.Count/2),e=0;e<i;e++)
                {

				    addEdges.Add(new EdEdge(
                        enumerator.Current.Value[e * 2],
                        enumerator.Current.Value[e * 2 + 1], false));
				}
				eR.AddEdges(addEdges);
				//要做个刷新
				eR.ReCalcRegion();				
				eR.Done();
			}
		}
	}	
	
	/// <summary>
	/// Resets the region to its outline alone: the base data and tree children are dropped, the
	/// objects are destroyed, and the outline edges are seeded again exactly as in the constructor
	/// before redrawing.
	/// </summary>
	public void Clear()
	{
		base.Clear();
		polyTreeRoot.ClearChilds();
		ClearEdgesAndPlans();
		for (int i = 0; i < outPoly.Count - 1; i++)
        {			
			EdPoint p1 = new EdPoint(outPoly[i].x, outPoly[i].y);
			EdPoint p2 = new EdPoint(outPoly[i+1].x, outPoly[i+1].y);
			if (allPoints.ContainsKey(p1))
			{
				p1 = (EdPoint)allPoints[p1];
			}
			else
			{
				allPoints.Add(p1, p1);
			}
			if (allPoints.ContainsKey(p2))
			{
				p2 = (EdPoint)allPoints[p2];
			}
			else
			{
				allPoints.Add(p2, p2);
			}
            EdEdge edge =  new EdEdge(p1, p2, true);
            AddNonCrossingEdge(edge);
        }
		Refresh();
	}
    
	/// <summary>
	/// Also clears the root outline, destroys the created objects and the parent, so the region
	/// cannot be redrawn afterwards.
	/// </summary>
	private void Delete()
	{
		base.Clear();
		ClearEdgesAndPlans();
		polyTreeRoot.poly.Clear();
		foreach (KeyValuePair<string, GameObject> extrude in createdObjs)
		{
			GameObject.Destroy(extrude.Value);
		}
		createdObjs.Clear();

		if(this.parent!=null)
		{
			UnityEngine.GameObject.Destroy(parent.gameObject);
		}
	}
	/// <summary>
	/// Deletes every region and then empties the registry.
	/// </summary>
	public static void DeleteAll()
	{
		foreach (KeyValuePair<string, EditRegion> ER in allEdRegions)
		{
			ER.Value.Delete();
		}
		allEdRegions.Clear();		
	}
    
    /// <summary>
    /// Snapping to an existing point comes first. The first non-dragged point within pointThreshold
    /// is returned with flag true, and it is not necessarily the nearest one. Axis snapping
    /// follows, if enabled, using float.MinValue to mean unset. Example: at p=(2.03,5.00) with a
    /// stored point (2.00,1.00), 0.03&lt;0.07 sets newX and no y matches, so the result is
    /// (2.00,5.00) with Axis.Y.
    /// </summary>
    private AttachPoint Attach(EdPoint p, float axisThreshold, float pointThreshold,EdPoint fstHitPoint=null)//判断并检查吸附
    {
		var enumerator = allPoints.GetEnumerator();      
		while (enumerator.MoveNext())
		{
            if (!((EdPoint)enumerator.Current.Value).isDrag)
            {
                if (Point.Distance(enumerator.Current.Value, p) < pointThreshold)
                {
                    return new AttachPoint { p = (EdPoint)enumerator.Current.Value, flag = true };
                }
            }           
		}
        if (axisAttach)
        {
            float newX=float.MinValue;
            float newY=float.MinValue;
            if (fstHitPoint != null)
            {
                if (Mathf.Abs(fstHitPoint.x - p.x) < axisThreshold)
                {
                    newX = fstHitPoint.x;
                }
                if(Mathf.Abs(fstHitPoint.y - p.y) < axisThreshold)
                {
                    newY = fstHitPoint.y;
                }
            }
		    enumerator = allPoints.GetEnumerator();
            while(enumerator.MoveNext())
            {
				if(((EdPoint)enumerator.Current.Value).isDrag)
				{
					continue;
				}
		        if (Mathf.Abs(enumerator.Current.Value.x - p.x) < axisThreshold)
                {
                    newX =enumerator.Current.Value.x;
                    // Once both axes have a candidate, the first point that completes the pair
                    // ends the search.
                    if (newY != float.MinValue) { return new AttachPoint { p = new EdPoint(newX,newY), flag = false,Axis = EnumList.Axis.XY}; }
                }
                if (Mathf.Abs(enumerator.Current.Value.y - p.y) < axisThreshold)
                {
                    newY = enumerator.Current.Value.y;
                    if(newX != float.MinValue) {return new AttachPoint{ p =new EdPoint(newX,newY), flag = false,Axis = EnumList.Axis.XY }; }
                }
            }
		    if (newX == float.MinValue && newY == float.MinValue) { return null; }
            if (newX == float.MinValue) { return new AttachPoint { p = new EdPoint(p.x,newY), flag = false, Axis = EnumList.Axis.X }; }
            if (newY == float.MinValue) { return new AttachPoint { p = new EdPoint(newX, p.y), flag = false, Axis = EnumList.Axis.Y}; }
        }
	    return null;

	}

    /// <summary>
    /// Moves e1 so it lies d away from e0 along one axis, on the side where it already is. Up/Down
    /// edges have both endpoints' y set, and other edges have x set. Example: e0 at y=0, e1 at y=-2
    /// and input 1500 give d=1.5 and a new y of -1.5. Mathf.Sign(0) is 1, so a coincident edge
    /// moves to the positive side.
    /// </summary>
    static void OnInputMsg(MessageDef.OnEditorInput arg)//卡尺输入：边移到离其平行边所输入的距离处
    {
        EdEdge e0 = arg.arg_edg0, e1 = arg.arg_edg1;
        float d = arg.arg_newValue / 1000f;
        if (e1.dir == EdgeDir.Up || e1.dir == EdgeDir.Down)
            e1.p1.y = e1.p2.y = e0.p1.y + Mathf.Sign(e1.p1.y - e0.p1.y) * d;
        else
            e1.p1.x = e1.p2.x = e0.p1.x + Mathf.Sign(e1.p1.x - e0.p1.x) * d;
        curEditRg.ReCalcRegion();
    }
    public static GameObject selectedObj = null;  //选中的平面对象
    /// <summary>
    /// First clicked point after snapping, which is the start of the next free edge or one
    /// rectangle corner.
    /// </summary>
    static EdPoint fstHitPoint = null;//小轮廓的左下角点
    /// <summary>
    /// Snapped hover point, updated every frame while drawing.
    /// </summary>
    static EdPoint secHitPoint = null;//小轮廓的右上角点
    /// <summary>
    /// Per-axis snapping distance, compared separately on x and y.
    /// </summary>
    static readonly float axisValue = 0.07f;//xz分别判断的阈值
    /// <summary>
    /// Distance within which the cursor snaps onto an existing point.
    /// </summary>
    static readonly float pointValue = 0.0994f;//整体判断的阈值
    static readonly float lineWidth = 0.015f;//绘制边的线宽
    protected static bool axisAttach = true;//开关轴吸附	
	/// <summary>
	/// Restarted at 0 on each plane refresh, so names are unique within one refresh.
	/// </summary>
	private static int planeNum=0;//保证产生的平面对象的名字都不一样
	//做轴吸附的显示  
	static AttachPoint attachPoint = null;
    /// <summary>
    /// Half the side of the snap marker square, which makes the marker 0.08 wide.
    /// </summary>
    static readonly float halfSize = 0.04f;
    /// <summary>
    /// Remembers the last chosen mode so that Space can start it again.
    /// </summary>
    static Action lastAction = null;

    /// <summary>
    /// Stores the mode as lastAction before running it.
    /// </summary>
    public static void OnToggFreeDraw()
    {
        lastAction = () => { ToggFreeDraw(); };
        lastAction();
    }
    public static void OnToggRect()
    {
        lastAction = () => { ToggRect(); };
        lastAction();
    }
    /// <summary>
    /// Removing the handler before adding it keeps DrawGLLine subscribed only once, however often
    /// the mode is chosen.
    /// </summary>
    static void ToggFreeDraw()
    {
        drawType = NDrawType.Free;
        CommonUtils.SetTips(true, "按<color='red'> F3 </color>打开或关闭轴吸附",false);
        Alchemy.UFrame.OnPostREvt -= DrawGLLine;
        Alchemy.UFrame.OnPostREvt += DrawGLLine;
        MouseController.SetMouseCursor(CoordinateTrans.cursor[1], EnumList.MouseStyle.Draw);
    }
    /// <summary>
    /// Resets the rectangle state. The rectangle preview is subscribed only on the first click in
    /// OnObjClick.
    /// </summary>
    static void ToggRect()
    {
        drawType = NDrawType.Rect;
        if (curEditRg != null) { curEditRg.clickTimes = EnumList.ClickTimes.zero; }
        fstHitPoint = null;
        secHitPoint = null;
        Alchemy.UFrame.OnPostREvt -= DrawGLQuads;
        CommonUtils.SetTips(true, "按<color='red'> F3 </color>打开或关闭轴吸附",false);
        Alchemy.UFrame.OnPostREvt -= DrawGLLine;
        MouseController.SetMouseCursor(CoordinateTrans.cursor[1], EnumList.MouseStyle.Draw);
    }
    /// <summary>
    /// Drawn in world space after each render, and only when both the start point and the hover
    /// point exist.
    /// </summary>
    static void DrawGLLine()//自由绘制时的候选线
    {
		if(fstHitPoint!=null&&secHitPoint!=null)
		{
			Vector2 p1 = new Vector2(fstHitPoint.x, fstHitPoint.y);
			Vector2 p2 = new Vector2(secHitPoint.x, secHitPoint.y);
            Vector3[]quad = Edge.GetQuad(p1, p2, lineWidth, 0)[0];

            matDrawLine.SetPass(0);
            GL.PushMatrix();

            GL.Begin(GL.QUADS);

            for (int i = 0; i < quad.Length; i++)
            {
                GL.Vertex3(quad[i].x, quad[i].y, quad[i].z);
            }
            GL.End();
			
            GL.PopMatrix();
		}
    }
    /// <summary>
    /// Draws the four sides of the candidate rectangle as thin quads.
    /// </summary>
    static void DrawGLQuads()//矩形绘制时的候选区域
    {
		if(fstHitPoint!=null&&secHitPoint!=null)
		{
			Vector2 p1 = new Vector2(fstHitPoint.x, fstHitPoint.y);
			Vector2 p2 = new Vector2(secHitPoint.x, fstHitPoint.y);
			Vector2 p3 = new Vector2(secHitPoint.x, secHitPoint.y);
			Vector2 p4 = new Vector2(fstHitPoint.x, secHitPoint.y);
            Vector2[] _P = new Vector2[] { p1, p2, p3, p4 };
            Vector3[] line_01 = Edge.GetQuad(_P[0], _P[1], lineWidth, 0)[0];
            Vector3[] line_02 = Edge.GetQuad(_P[1], _P[2], lineWidth, 0)[0];
            Vector3[] line_03 = Edge.GetQuad(_P[2], _P[3], lineWidth, 0)[0];
            Vector3[] line_04 = Edge.GetQuad(_P[3], _P[0], lineWidth, 0)[0];
            
			List<Vector3[]> quadLinesData = new List<Vector3[]>(4) { line_01, line_02, line_03, line_04 };
            matDrawLine.SetPass(0);
            GL.PushMatrix();
            
			GL.Begin(GL.QUADS);
            for (int i = 0; i < quadLinesData.Count; i++)
            {
                for (int j = 0; j < quadLinesData[i].Length; j++)
                {
                    GL.Vertex3(quadLinesData[i][j].x, quadLinesData[i][j].y, quadLinesData[i][j].z);
                }    
            }
            GL.End();			
			GL.PopMatrix();
		} 
    }
    /// <summary>
    /// flag true draws a square outline around the snapped point. Otherwise, a line about 20000
    /// long is drawn at y=0.01: Axis.X draws a line of constant z, Axis.Y a line of constant x, and
    /// XY draws both.
    /// </summary>
    static void DrawHight()//画吸附虚线或点(为原本边上或离左下角x相同，或离左下角y相同，或离左下角点的距离在阈值内)
    {
        if (attachPoint == null) { return; }
        if (attachPoint.flag)//吸附点
        {
            Vector2 a = new Vector2(attachPoint.p.x + halfSize, attachPoint.p.y + halfSize);
            Vector2 b = new Vector2(attachPoint.p.x + halfSize, attachPoint.p.y - halfSize);
            Vector2 c = new Vector2(attachPoint.p.x - halfSize, attachPoint.p.y - halfSize);
            Vector2 d = new Vector2(attachPoint.p.x - halfSize, attachPoint.p.y + halfSize);
            Vector3[] line_01 = Edge.GetQuad(a, b, 0.01f, 0)[0];
            Vector3[] line_02 = Edge.GetQuad(b, c, 0.01f, 0)[0];
            Vector3[] line_03 = Edge.GetQuad(c, d, 0.01f, 0)[0];
            Vector3[] line_04 = Edge.GetQuad(d, a, 0.01f, 0)[0];
			
            List<Vector3[]> quadLinesData = new List<Vector3[]>(4) { line_01, line_02, line_03, line_04 };
            matAttackPoint.SetPass(0);
            GL.PushMatrix();
			
			GL.Begin(GL.QUADS);			
            for (int i = 0; i < quadLinesData.Count; i++)
            {
                for (int j = 0; j < quadLinesData[i].Length; j++)
                {
					GL.Vertex3(quadLinesData[i][j].x, quadLinesData[i][j].y, quadLinesData[i][j].z);
                }
            }
            GL.End();
            GL.PopMatrix();
        }
        else//吸附轴
        {
            if (attachPoint.Axis == EnumList.Axis.X)
            {
                Vector3 p1 = new Vector3(-10000, 0.01f, attachPoint.p.y);
                Vector3 p2 = new Vector3(10000, 0.01f, attachPoint.p.y);
				
                matAttackLine.SetPass(0);
                GL.PushMatrix();            
                GL.Begin(GL.LINES);
                GL.Vertex(p1);
                GL.Vertex(p2);           
                GL.End();
                GL.PopMatrix();
            }
            else if (attachPoint.Axis == EnumList.Axis.Y)
            {
                Vector3 p1 = new Vector3(attachPoint.p.x, 0.01f, -10000);
                Vector3 p2 = new Vector3(attachPoint.p.x, 0.01f, 10000);
				
                matAttackLine.SetPass(0);
                GL.PushMatrix();          
                GL.Begin(GL.LINES);
                GL.Vertex(p1);
                GL.Vertex(p2);
                GL.End();
                GL.PopMatrix();
            }
            else if (attachPoint.Axis == EnumList.Axis.XY)
            {
                Vector3 p1 = new Vector3(-10000, 0.01f, attachPoint.p.y);
                Vector3 p2 = new Vector3(10000, 0.01f, attachPoint.p.y);
                Vector3 p3 = new Vector3(attachPoint.p.x, 0.01f, -10000);
                Vector3 p4 = new Vector3(attachPoint.p.x, 0.01f, 10000);
				
                matAttackLine.SetPass(0);
                GL.PushMatrix();     
                GL.Begin(GL.LINES);
                GL.Vertex(p1);
                GL.Vertex(p2);
                GL.Vertex(p3);
                GL.Vertex(p4);
                GL.End();
                GL.PopMatrix();
            }
        }

    }	
	/// <summary>
	/// Active is part of both Equals and GetHashCode, so their results change when the region is
	/// opened or closed.
	/// </summary>
	public override bool Equals(object obj)
	{
		var region = obj as EditRegion;
		return region != null &&
			   Active == region.Active &&
			   EqualityComparer<GameObject>.Default.Equals(keyObj, region.keyObj) &&
			   key == region.key;
	}
	
	/// <summary>
	/// Combines Active, keyObj and key in the same order that Equals compares them.
	/// </summary>
	public override int GetHashCode()
	{
		var hashCode = -755378844;
		hashCode = hashCode * -1521134295 + Active.GetHashCode();
		hashCode = hashCode * -1521134295 + EqualityComparer<GameObject>.Default.GetHashCode(keyObj);
		hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(key);
		return hashCode;
	}
}
