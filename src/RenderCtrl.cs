/*
 * Renders the room that the render camera stands in, then shows and optionally saves the result.
 * InitialRooms builds the shared room polygons and bounding box, and it must run before any render
 * or lighting call. StartRend finds the camera's room and sets up according to the render type. It
 * can prepare the camera, reload lights through LightRenderManager, switch on post-processing, add
 * a roof slab, and either send the camera into fainalImage or start an asynchronous panorama
 * capture. EndRend, run as a coroutine, reads the image back, hands it to RenderTexList and tears
 * the setup down before clearing isRendeding.
 */
using AnalyticGeometry2D;
using CapturePanorama;
using DG.Tweening;
using script;
using script.common;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.PostProcessing;

public class RenderCtrl :MonoBehaviour {

	/// <summary>
	/// Only read here: SaveRendImage reads pixels from it and StartRend assigns it as a camera
	/// target, so it must be assigned before a Normal or Top render.
	/// </summary>
	public static RenderTexture fainalImage;
	/// <summary>
	/// StartRend reads its position before InitialCamera runs, so a camera must already be assigned
	/// when a render starts.
	/// </summary>
	public static Camera rendCamera;
    /// <summary>
    /// Built by InitialRooms; roomIndex points into this list for all per-room lighting and
    /// geometry.
    /// </summary>
    public static List<Polygon> rooms;
	public static PostProcessingBehaviour postProcessScript;
	public static Texture2D Renderings;
	/// <summary>
	/// Fixture objects whose positions AddPointLight copies; also passed to LightRenderManager on
	/// reload.
	/// </summary>
	public static List<GameObject> lightfixtures;

	/// <summary>
	/// World height used for the centre point light and for every spotlight from AddSpotLight.
	/// </summary>
	public float lightHeight;
	/// <summary>
	/// Floor area per spotlight: AddSpotLight divides the room area by it and truncates to get its
	/// target count.
	/// </summary>
	public float spotLightFactor;
	/// <summary>
	/// Distance each spotlight is moved off its wall along the edge normal in OffsetPoint.
	/// </summary>
	public float spotLightOffsetFactor;

	public Color ambientLight;
	public Light drlight;
	public GameObject trans_lights;
	public GameObject fainalRenderImage;
	public Texture2D normalTex2D;
	public Texture2D panoramaTex;
	public static CapturePanorama.CapturePanorama panorama;

	private static Material floorMaterial;
	private static Texture floorTempTex;
	private Vector2 floorTexTiling;

	private static Material roofMaterial;
	private static Texture roofTempTex;
	private Vector2 roofTexTiling;
	private Shader roofShader;

	public static SpriteRenderer cam360;

	/// <summary>
	/// Saved by DrLightSet and written back by RestoreDrLight, so DrLightSet must run first or the
	/// sun gets the default zero mask.
	/// </summary>
	private int defaultCulingMask;
	private static GameObject cameraObj;

	/// <summary>
	/// Index of the room holding the camera, or -1 when it is in none; set by CheckWitchRoomIn.
	/// </summary>
	private static int roomIndex;
	/// <summary>
	/// Passed to RenderTexList.ShowTex alongside the finished image.
	/// </summary>
	public static Point roomIndex_p;

	private Vector3 cameraPos;

	public static GameObject rendCtrl;

	private GameObject solidroof;

	/// <summary>
	/// Bounding box over all rooms, filled by CalcSize; all zero until InitialRooms has run.
	/// </summary>
	private static float xMin = 0;
	private static float xMax = 0;
	private static float yMin = 0;
	private static float yMax = 0;

    private static float xMaxWidth = 0;
    private static float yMaxWidth = 0;
    private static float xyMaxWidth = 0;

    private static float xCenter = 0;
    private static float yCenter = 0;

    private List<Vector2> windowPos = new List<Vector2>();

	private List<GameObject>SpotLights = new List<GameObject>();
	private List<GameObject>PointLights = new List<GameObject>();

	/// <summary>
	/// Blocks StartRend from starting a second render; only EndRend clears it.
	/// </summary>
	public static bool isRendeding = false;
    public static float XMin
    {
        get
        {
            return xMin;
        }
    }

    public static float XMax
    {
        get
        {
            return xMax;
        }
    }

    public static float YMin
    {
        get
        {
            return yMin;
        }
    }

    public static float YMax
    {
        get
        {
            return yMax;
        }
    }

    public static float XMaxWidth
    {
        get
        {
            return xMaxWidth;
        }
    }

    public static float YMaxWidth
    {
        get
        {
            return yMaxWidth;
        }
    }

    public static float XyMaxWidth
    {
        get
        {
            return xyMaxWidth;
        }
    }

    public static float XCenter
    {
        get
        {
            return xCenter;
        }
    }

    public static float YCenter
    {
        get
        {
            return yCenter;
        }
    }

    /// <summary>
    /// Adds the panorama capture component to this object and loads its materials and compute
    /// shaders from Resources; VR renders call CaptureScreenshotAsync on this component.
    /// </summary>
    void Start () {

        rendCtrl = this.gameObject;

			panorama = rendCtrl.AddComponent<CapturePanorama.CapturePanorama>();
		panorama.fadeMaterial = Resources.Load<Material> ("CapturePanorama/Materials/Fade material");
		panorama.convertPanoramaShader = Resources.Load<ComputeShader> ("CapturePanorama/Compute Shaders/ConvertPanoramaShader");
		panorama.convertPanoramaStereoShader = Resources.Load<ComputeShader> ("CapturePanorama/Compute Shaders/ConvertPanoramaStereoShader");
		panorama.textureToBufferShader = Resources.Load<ComputeShader> ("CapturePanorama/Compute Shaders/TextureToBufferShader");
    }

    public  void StartRend()
    {
      
        if (!isRendeding)
        {
			// The camera's x and z go into the polygon test, since room polygons lie in the world
			// x/z plane.
			roomIndex =CheckWitchRoomIn(rendCamera.transform.position);
			roomIndex_p = DrawHouseUnit.unique.CheckIndex(rendCamera.transform.position);
			// Outside every room nothing is set up and isRendeding stays false, so the caller can
			// try again.
			if (roomIndex < 0)
			{
				return;
			}
            if (EnumList._renderType == EnumList.RenderType.Normal)
            {
				isRendeding = true;
                InitialCamera();
                LightRenderManager.Intance.Reload(trans_lights.transform, rooms[roomIndex],lightfixtures);
                MatChange();
                PostProcess();
                CreateAuxiliaryObject();
                if (rendCamera)
                {
                    rendCamera.targetTexture = fainalImage;
                }



            }
            else if (EnumList._renderType == EnumList.RenderType.VR)
            {
				isRendeding = true;
                InitialCamera();
                LightRenderManager.Intance.Reload(trans_lights.transform, rooms[roomIndex], lightfixtures);
                MatChange();
                PostProcess();
                CreateAuxiliaryObject();
				// VR hides the top camera and the render window, plays the progress animation and
				// starts the panorama capture; EndRend later waits for its texture.
				RenderSet.renderTopCam.enabled = false;
				RenderSet.renderTopCam.gameObject.SetActive(false);
                CommInter.OnCloseWindow(PanelName.UIRender,true);
				//启动渲染系统
				CommonUtils.SetCanvas().Find("UIComm/xuanran/xuanranPanel").GetComponent<xuanRanPanelAnim>().EnterAnimation();
				rendCtrl.GetComponent<CapturePanorama.CapturePanorama>().CaptureScreenshotAsync("Temp");

			}
			else if(EnumList._renderType == EnumList.RenderType.Top)
			{
				// Top view uses the existing top camera, so no render camera, post-processing or
				// roof slab is created.
				isRendeding = true;
				LightRenderManager.Intance.Reload(trans_lights.transform, rooms[roomIndex], lightfixtures);
				MatChange();
				RenderSet.renderTopCam.targetTexture = fainalImage;
			}
        }
    }
	/// <summary>
	/// Tests rooms in list order and returns the first that contains the point, so where rooms
	/// overlap the lower index wins. Also writes roomIndex as a side effect; returns -1 when no
	/// room contains the point.
	/// </summary>
	public int CheckWitchRoomIn(Vector3 position)
	{
		int msg = -1;
		for (int i = 0; i < rooms.Count; i++) {

			if (Polygon .Contains(rooms[i].vectors,new Vector2(position.x,position.z)))
			{
				roomIndex = i;
				return i;
			}

		}
		return msg;
	}

    /// <summary>
    /// Coroutine that captures the result first and then restores the scene. In test mode or for
    /// the MVR project the capture is skipped but teardown still runs.
    /// </summary>
    public IEnumerator EndRend()
    {
		//先拍照再处理
		if(!RenderSet.testModel && EnumList.payProject != EnumList.PayProjec.MVR)
		{
			switch (EnumList._renderType) {
			case EnumList.RenderType.Top:
			case EnumList.RenderType.Normal:

				// Normal and Top both wrote into fainalImage, so they share one read-back path.
				string path = "C:/Users/Administrator/AppData/Roaming/Unity/Caches";
				string imageName = "renderTemp";
				SaveRendImage(path, imageName);
				RenderTexList.ShowTex(normalTex2D,true,roomIndex_p);
				break;

			case EnumList.RenderType.VR:
			// 等待全景图创建完成，然后调用CapturePanorama.tex
			while(CapturePanorama.CapturePanorama.tex == null)
			{

				// The coroutine stays here one frame at a time until the capture has set the
				// static texture.
				yield return Message_Deal.IEwaitForEndOfFrame;
			}
			panoramaTex = CapturePanorama.CapturePanorama.tex;

			if(RenderSet.saveToLocal)
			{
				string path1 = "C:/Users/Administrator/AppData/Roaming/Unity/Caches";

				try
				{
				FileStream fileStream = File.Open(path1 + "/panoramaTemp" + ".jpg", FileMode.Create);
				BinaryWriter writer = new BinaryWriter(fileStream);
				byte[] lightData = CapturePanorama.CapturePanorama.tex.EncodeToJPG(RenderSet.jpgQuality);
				writer.Write(lightData);
				fileStream.Close();
				}
				catch (Exception e)
				{
					CommonUtils.SetLog(e.Message);
				}
			}

			// Uploads the texture to the GPU before it is shown.
			panoramaTex.Apply();

			RenderTexList.ShowTex(panoramaTex,true,roomIndex_p);


			break;
			}
		}
		// Teardown mirrors StartRend: camera, lights, materials, post-processing, then the roof
		// slab, before the 3D view is restored.
		RestoreCamera();
        LightRenderManager.Intance.Clear();
        DeMatChange();
        DePostProcess();
        DeCreateAuxiliaryObject();
		//启用UI界面
		Mess.OnViewState(EnumList.ViewType.ThreeD);
		isRendeding = false;
    }



    /// <summary>
    /// ReadPixels copies from the active RenderTexture, so fainalImage is made active and the
    /// previous one is restored at the end. The JPG bytes are loaded back into normalTex2D, so the
    /// shown texture matches the saved file, compression included. Write errors are logged, not
    /// thrown.
    /// </summary>
    private void SaveRendImage(string contents, string pngName)
    {
        RenderTexture temp = RenderTexture.active;
        RenderTexture.active = fainalImage;
        normalTex2D = new Texture2D(fainalImage.width, fainalImage.height, TextureFormat.RGBA32, false);
        normalTex2D.ReadPixels(new Rect(0, 0, fainalImage.width, fainalImage.height), 0, 0);
        byte[] pngData = normalTex2D.EncodeToJPG(RenderSet.jpgQuality);
        normalTex2D.LoadImage(pngData);
        normalTex2D.Apply();

        if (RenderSet.saveToLocal)
        {
            CommonUtils.SetLog("保存渲染图片到： " + contents);
            try
            {
            FileStream fileStream = File.Open(contents + "/" + pngName + ".jpg", FileMode.Create);
            BinaryWriter writer = new BinaryWriter(fileStream);
            writer.Write(pngData);
            fileStream.Close();
            }
            catch (Exception e)
            {
                CommonUtils.SetLog(e.Message);
            }
        }
        RenderTexture.active = temp;
    }


    /// <summary>
    /// Skipped for the MVR project. The first call instantiates the camera prefab. Later calls only
    /// reactivate it, but Unity compares a destroyed camera to null, so after RestoreCamera a fresh
    /// one is instantiated.
    /// </summary>
    public void InitialCamera()
    {
		if(EnumList.payProject == EnumList.PayProjec.MVR)
		{
			return;
		}
        if (rendCamera == null)
        {
			
          
            // The polygon centre's y becomes world z; the height comes from RenderSet.
            cameraPos = new Vector3(rooms[0].PolygonCenter.x, RenderSet.renderCamHeight, rooms[0].PolygonCenter.y);

            cameraObj = Instantiate(Resources.Load<GameObject>("Render/Camera_Prefab/RendCam"), cameraPos, RenderSet.renderCamRot);
            rendCamera = cameraObj.transform.Find("RendCamera").GetComponent<Camera>();
            cam360 = rendCamera.transform.parent.transform.Find("Cam360").GetComponent<SpriteRenderer>();
            postProcessScript = rendCamera.GetComponent<PostProcessingBehaviour>();
        }
        else
        {
            cameraObj.SetActive(true);
            rendCamera.gameObject.SetActive(true);
            rendCamera.enabled = true;
        }
    }



    /// <summary>
    /// Sets up the sun first, then the interior lights.
    /// </summary>
    void Illumination()
    {
        DrLightSet();
        AddPointLight();
    }

    /// <summary>
    /// Undoes Illumination and resets ambient light to plain white.
    /// </summary>
    void DeIllumination()
    {
        RestoreDrLight();
        CleanUpLight();
        RenderSettings.ambientLight = new Color(1,1,1);
    }

    /// <summary>
    /// ORs the Default layer into the sun's culling mask after saving the old one. For example, a
    /// mask holding only layer 8 (256) becomes 257.
    /// </summary>
    void DrLightSet()
    {
		drlight.colorTemperature = 5500;
		drlight.intensity = 6.2f;
        drlight.shadows = LightShadows.Soft;
        drlight.shadowBias = 0.03f;
        drlight.shadowNormalBias = 0.02f;
        defaultCulingMask = drlight.cullingMask;
        int tempLayerMask = defaultCulingMask;
        drlight.cullingMask = tempLayerMask | (1 << LayerMask.NameToLayer("Default"));
    }

    /// <summary>
    /// Scales ambient light up to make up for lights that were not created. numTotal and numAct are
    /// the spotlight target and created counts from AddSpotLight. A room needs one main light per
    /// 30 units of area. Example: numTotal 10, numAct 6, area 60, one point light gives 4/10 = 0.4,
    /// plus 0.7 × (2−1)/2 = 0.35, so 0.75. Dividing by 1.8 and adding 1 gives about 1.42. With no
    /// shortfall the factor stays 1.
    /// </summary>
    void AmbientLightSet(float numTotal, float numAct)
    {
        RenderSettings.ambientLight = ambientLight;
        RenderSettings.defaultReflectionMode = UnityEngine.Rendering.DefaultReflectionMode.Skybox;
        float lightFactor = 1;
        bool isOut = false;
        float areaLightNum = Math.Abs(rooms[roomIndex].PolygonArea()) / 30.0f;
        if (numTotal - numAct != 0 || areaLightNum - PointLights.Count > 0)
        {
            isOut = true;
            lightFactor = 0;
            if (numTotal - numAct != 0)
            {
                float outLightFactor = (numTotal - numAct) / numTotal;
                lightFactor = outLightFactor;
                CommonUtils.SetLog("射灯因子" + outLightFactor);
            }
            if (areaLightNum - PointLights.Count > 0)
            {
                float mainLightFactor = (areaLightNum - PointLights.Count) / areaLightNum;
                lightFactor += 0.7f * mainLightFactor;
                CommonUtils.SetLog("主灯因子" + mainLightFactor);
            }
        }
        if (isOut)
        {
			lightFactor/=1.8f;
			lightFactor += 1;
        }
        CommonUtils.SetLog("全局光修正: " + lightFactor);
        RenderSettings.ambientLight = ambientLight *lightFactor;
    }

    /// <summary>
    /// Puts back fixed sun values and the culling mask saved by DrLightSet.
    /// </summary>
    void RestoreDrLight()
    {
		drlight.colorTemperature = 6500;
		drlight.intensity = 0.73f;
        drlight.shadows = LightShadows.None;
        drlight.cullingMask = defaultCulingMask;
    }

    void MatChange()
    {
    }

    void DeMatChange()
    {
    }
    /// <summary>
    /// Destroys the whole prefab instance, so the Cam360 sprite and post-processing component go
    /// with it.
    /// </summary>
    public static void RestoreCamera()
    {
        if (cameraObj)
        {
            Destroy(cameraObj);
        }
    }



    void PostProcess()
    {
        if (postProcessScript)
        {
            postProcessScript.enabled = true;
        }
    }

    void DePostProcess()
    {
        if (postProcessScript)
        {
            postProcessScript.enabled = false;
        }
    }

    /// <summary>
    /// Destroys every created light object, then empties both lists so a later cleanup won't touch
    /// destroyed objects.
    /// </summary>
    public void CleanUpLight()
    {
        for (int i = 0; i < SpotLights.Count; i++)
        {
            Destroy(SpotLights[i]);
        }
        SpotLights.Clear();
        for (int i = 0; i < PointLights.Count; i++)
        {
            Destroy(PointLights[i]);
        }
        PointLights.Clear();
    }


    /// <summary>
    /// Replaces any earlier room list. CalcSize reads rooms[0], so the input must hold at least one
    /// loop.
    /// </summary>
    public void InitialRooms(List<List<Point>> huiluList)
    {
        rooms = new List<Polygon>();
        for (int i = 0; i < huiluList.Count; i++)
        {
            rooms.Add( new Polygon (huiluList[i]));
        }

        CalcSize();
    }



    /// <summary>
    /// Starts from room 0's own values; with one room its widths are used as they are. Otherwise
    /// the box is widened over all rooms. Example: rooms spanning x 0–4 and 3–10 give xMin 0, xMax
    /// 10, xMaxWidth 10, xCenter 5.
    /// </summary>
    private void CalcSize()
    {
        xMin = rooms[0].XMin;
        xMax = rooms[0].XMax;
        yMin = rooms[0].YMin;
        yMax = rooms[0].YMax;

        xMaxWidth = rooms[0].XMaxWidth;
        yMaxWidth = rooms[0].YMaxWidth;
        xyMaxWidth = rooms[0].XyMaxWidth;
        xCenter = (xMax + xMin) / 2;
        yCenter = (yMax + yMin) / 2;

        if(rooms.Count == 1)
        {
            return;
        }
        for (int i = 1; i < rooms.Count; i++)
        {
            xMin = Mathf.Min(rooms[i].XMin, xMin);
            xMax = Mathf.Max(rooms[i].XMax, xMax);

            yMin = Mathf.Min(rooms[i].YMin, yMin);
            yMax = Mathf.Max(rooms[i].YMax, yMax);
        }

        xMaxWidth = xMax - xMin;
        yMaxWidth = yMax - yMin;
        xCenter = (xMax + xMin) / 2;
        yCenter = (yMax + yMin) / 2;
        xyMaxWidth = Mathf.Max(xMaxWidth, yMaxWidth);
    }






    /// <summary>
    /// With fixtures present, each gets a wide spotlight 0.2 below it. Otherwise a single point
    /// light goes at the room centre, but only if that centre lies inside the polygon, which a
    /// concave room may not satisfy. Light modes not listed in the switch keep the default light
    /// colour.
    /// </summary>
    public void AddPointLight()
    {

        if (lightfixtures != null && lightfixtures.Count > 0)
        {
            for (int i = 0; i < lightfixtures.Count; i++)
            {
                GameObject pointLight = new GameObject("pointLight" + (i + 1));
                PointLights.Add(pointLight);
                pointLight.transform.position = lightfixtures[i].transform.position;
                // Runs while the new object still has identity rotation, so it moves 0.2 straight
                // down in world space.
                pointLight.transform.Translate(0, -0.2f, 0);
                // Rotating 90° about x turns the light's forward axis to point down.
                pointLight.transform.localRotation = Quaternion.Euler(90, 0, 0);
                // SetParent keeps the world position already set.
                pointLight.transform.SetParent(trans_lights.transform);

                Light reallight = pointLight.AddComponent<Light>();
                reallight.type = LightType.Spot;
                reallight.spotAngle = 170;
                reallight.intensity = 1;
                reallight.shadows = LightShadows.Soft;
                switch (EnumList._renderLightMode)
                {
                    case EnumList.RenderLightMode.Day_4000K:
                        reallight.color = new Color(0.98f, 0.88f, 0.63f);
                        break;

                    case EnumList.RenderLightMode.Day_5500K:
                        reallight.color = new Color(0.98f, 0.96f, 0.9f);
                        break;

                    case EnumList.RenderLightMode.Day_6500K:
                        reallight.color = new Color(0.97f, 0.97f, 0.97f);
                        break;


                    case EnumList.RenderLightMode.Night_4000K:
                        reallight.color = new Color(0.98f, 0.97f, 0.95f);
                        break;

                    case EnumList.RenderLightMode.Night_6500K:
                        reallight.color = new Color(0.98f, 0.97f, 0.95f);
                        break;
                }
            }
        }
        else if (Polygon .Contains(rooms[roomIndex].vectors, rooms[roomIndex].PolygonCenter))
        {

            // Point light; its type is left at the Light default.
            GameObject pointLight = new GameObject("PointLight");
            pointLight.transform.position = new Vector3(rooms[roomIndex].PolygonCenter.x, lightHeight,
                rooms[roomIndex].PolygonCenter.y);
            pointLight.transform.SetParent(trans_lights.transform);
            pointLight.AddComponent<Light >();

            Light reallight = pointLight.GetComponent<Light>();
            reallight.intensity =1.6f;
            reallight.shadows = LightShadows.Soft;
            switch (EnumList._renderLightMode)
            {
                case EnumList.RenderLightMode.Day_4000K:
                    reallight.color = new Color (0.98f, 0.88f, 0.63f);
                    break;

                case EnumList.RenderLightMode.Day_5500K:
                    reallight.color = new Color (0.98f, 0.96f, 0.9f);
                    break;

                case EnumList.RenderLightMode.Day_6500K:
                    reallight.color = new Color (0.97f, 0.97f, 0.97f);
                    break;


                case EnumList.RenderLightMode.Night_4000K:
                    reallight.color = new Color (0.98f, 0.97f, 0.95f);
                    break;

                case EnumList.RenderLightMode.Night_6500K:
                    reallight.color = new Color (0.98f, 0.97f, 0.95f);
                    break;
            }
            PointLights.Add(pointLight);

        }
        else
        {
            CommonUtils.SetLog("room center不在房间内部，未创建主光源");
        }



    }



    /// <summary>
    /// The target count comes from floor area. Each edge gets a capacity from its length, and at
    /// most the smaller of the two totals is created. Example: a 4×5 room has four edges longer
    /// than 3, giving capacity 2 each and 8 in all. With area 20 and spotLightFactor 4 the target
    /// is 5, so the round-robin branch runs. Pass 0 places the first slot on all four edges and
    /// pass 1 places edge 0's second slot, stopping at 5. numArea returns the target and actualNum
    /// the smaller count.
    /// </summary>
    public void AddSpotLight(out int numArea,out int actualNum)
    {
        float area = Math.Abs(rooms[roomIndex].PolygonArea());
        int numOfArea = (int)(area / spotLightFactor);
        numArea = numOfArea;
        List<Polygon.PolygonEdge> roomEdge = rooms[roomIndex].Edges;
        int edgeNum = roomEdge.Count;
        for (int i = 0; i < edgeNum; i++)
        {
            // Brackets by edge length: over 16 gives 6, over 12 gives 5, over 9 gives 4, over 6
            // gives 3, over 3 gives 2, otherwise 1; a length of 10 gives 4.
            if (roomEdge[i].Length > 19)
            {
                roomEdge[i].NumOfLightCanAdd = 6;
            }
            else if (roomEdge[i].Length > 16)
            {
                roomEdge[i].NumOfLightCanAdd = 6;
            }
            else if (roomEdge[i].Length > 12)
            {
                roomEdge[i].NumOfLightCanAdd = 5;
            }
            else if (roomEdge[i].Length > 9)
            {
                roomEdge[i].NumOfLightCanAdd = 4;
            }
            else if (roomEdge[i].Length > 6)
            {
                roomEdge[i].NumOfLightCanAdd = 3;
            }
            else if (roomEdge[i].Length > 3)
            {
                roomEdge[i].NumOfLightCanAdd = 2;
            }
            else
            {
                roomEdge[i].NumOfLightCanAdd = 1;
            }
        }
        int edgeConnectedByLighg = 0;
        foreach (Polygon.PolygonEdge item in roomEdge)
        {
            edgeConnectedByLighg = edgeConnectedByLighg + item.NumOfLightCanAdd;
        }

        int lightCount = Mathf.Min(numOfArea, edgeConnectedByLighg);
        actualNum = lightCount;
        CommonUtils.SetLog("根据面积应该创建： " + numOfArea + "盏灯光。" + "根据边应该创建： " + edgeConnectedByLighg + "盏灯光。" + "最终创建： " + lightCount + "盏灯光。");
        // When the area asks for at least the edge capacity, every slot on every edge is filled.
        if (numOfArea >= edgeConnectedByLighg)
        {

            for (int i = 0; i < edgeNum; i++)
            {

                Vector3 pos = new Vector3();
                List<Vector2> Pos = OffsetPoint(rooms[roomIndex].vectors, roomEdge[i].P1, roomEdge[i].P2, roomEdge[i].NumOfLightCanAdd);
                int l = Pos.Count;
                for (int j = 0; j < l; j++)
                {
                    pos.x = Pos[j].x;
                    pos.y = lightHeight;
                    pos.z = Pos[j].y;


                    GameObject spotLight = new GameObject("spotLight" + i);
                    spotLight.transform.position = pos;
                    spotLight.transform.rotation = Quaternion.Euler(90.0f, 0, 0);
                    spotLight.transform.SetParent(trans_lights.transform);
                    spotLight.AddComponent<Light>();
                    Light reallight = spotLight.GetComponent<Light>();
                    reallight.type = LightType.Spot;
                    reallight.intensity = 1.3f;
                    reallight.shadows = LightShadows.Soft;
                    reallight.spotAngle = 85;
                    switch (EnumList._renderLightMode)
                    {
                        case EnumList.RenderLightMode.Day_4000K:
                            reallight.color = new Color(0.98f, 0.88f, 0.63f);
                            break;

                        case EnumList.RenderLightMode.Day_5500K:
                            reallight.color = new Color(0.98f, 0.96f, 0.9f);
                            break;

                        case EnumList.RenderLightMode.Day_6500K:
                            reallight.color = new Color(0.97f, 0.97f, 0.97f);
                            break;


                        case EnumList.RenderLightMode.Night_4000K:
                            reallight.color = new Color(0.98f, 0.97f, 0.95f);
                            break;

                        case EnumList.RenderLightMode.Night_6500K:
                            reallight.color = new Color(0.98f, 0.97f, 0.95f);
                            break;
                    }

                    SpotLights.Add(spotLight);

                }

            }
        }
        else
        {

            Vector3 Pos1 = new Vector3();
            int i = 0;
            // Otherwise pass i places the i-th slot of each edge in turn until the target is used
            // up. The target is below total capacity here, so the loop always reaches the return.
            while (numOfArea > 0)
            {
                for (int j = 0; j < roomEdge.Count; j++)
                {
                    List<Vector2> p = OffsetPoint(rooms[roomIndex].vectors, roomEdge[j].P1, roomEdge[j].P2, roomEdge[j].NumOfLightCanAdd);
                    int lengthCs = p.Count;
                    if (lengthCs > i)
                    {
                        Pos1.x = p[i].x;
                        Pos1.y = lightHeight;
                        Pos1.z = p[i].y;
                        GameObject spotLight = new GameObject("spotLight" + j);
                        spotLight.transform.position = Pos1;
                        spotLight.transform.rotation = Quaternion.Euler(90.0f, 0, 0);
                        spotLight.transform.SetParent(trans_lights.transform);
                        spotLight.AddComponent<Light>();
                        Light reallight = spotLight.GetComponent<Light>();
                        reallight.type = LightType.Spot;
                        reallight.intensity = 1.3f;
                        reallight.shadows = LightShadows.Soft;
                        reallight.spotAngle = 85;
                        switch (EnumList._renderLightMode)
                        {
                            case EnumList.RenderLightMode.Day_4000K:
                                reallight.color = new Color(0.98f, 0.88f, 0.63f);
                                break;

                            case EnumList.RenderLightMode.Day_5500K:
                                reallight.color = new Color(0.98f, 0.96f, 0.9f);
                                break;

                            case EnumList.RenderLightMode.Day_6500K:
                                reallight.color = new Color(0.97f, 0.97f, 0.97f);
                                break;


                            case EnumList.RenderLightMode.Night_4000K:
                                reallight.color = new Color(0.98f, 0.97f, 0.95f);
                                break;

                            case EnumList.RenderLightMode.Night_6500K:
                                reallight.color = new Color(0.98f, 0.97f, 0.95f);
                                break;
                        }

                        SpotLights.Add(spotLight);
                        if (--numOfArea <= 0)
                        {

                            return;
                        }
                    }

                }

                i++;
            }
        }
    }



    /// <summary>
    /// Splits the edge into lightCount+1 equal parts and uses the inner division points. Each point
    /// is pushed by spotLightOffsetFactor along the edge direction turned 90° counter-clockwise, or
    /// the opposite way when that lands outside the polygon. Example: (0,0)–(6,0) with 2 lights and
    /// factor 0.5 gives (2,0.5) and (4,0.5) if those are inside.
    /// </summary>
    private List<Vector2> OffsetPoint(List<Vector2> polygon, Vector2 P1, Vector2 P2, int lightCount)
    {
        List<Vector2> OffetPoints = new List<Vector2>();
        Vector2 vec = P2 - P1;
        vec = Matrix4x4.Rotate(Quaternion.Euler(0, 0, 90)) * vec;
        vec.Normalize();
        Vector2[] offsetPoints = new Vector2[lightCount];

        for (int i = 0; i < lightCount; i++)
        {
            offsetPoints[i] = P1 + ((float)(i + 1) * (P2 - P1) / ((float)lightCount + 1));
            if (Polygon.Contains(polygon, offsetPoints[i] + spotLightOffsetFactor * vec))
            {
                OffetPoints.Add(offsetPoints[i] + spotLightOffsetFactor * vec);
            }
            else
            {
                OffetPoints.Add(offsetPoints[i] - spotLightOffsetFactor * vec);
            }
        }
        return OffetPoints;
    }

    /// <summary>
    /// Copies the room outline, closes it if its last point differs from the first, and offsets it
    /// by 0.3. It then extrudes a 0.3-thick slab with the wall material, lifts it just above wall
    /// height and puts it on the roof layer.
    /// </summary>
    private void CreateAuxiliaryObject()
    {
        List<Vector2> pointsTemp = new List<Vector2>(rooms[roomIndex].vectors);
        if (pointsTemp[0] != pointsTemp[pointsTemp.Count - 1])
        {
            pointsTemp.Add(pointsTemp[0]);
        }
        Vector2[] offsetPoly = Polygon.PolygonOffset(pointsTemp.ToArray(), 0.3f);
        

        solidroof = MeshGenerator.O_Extrude(offsetPoly, 0.3f, DHConfig.wallMat3D, "SolidRoof");
        solidroof.transform.Translate(0, DHConfig.wallHeight + 0.05f, 0);
        solidroof.layer = LyMgr.L_RoofLayer;
    }

    /// <summary>
    /// Removes the slab made by the last CreateAuxiliaryObject.
    /// </summary>
    private void DeCreateAuxiliaryObject()
    {
        Destroy(solidroof);
    }
}
