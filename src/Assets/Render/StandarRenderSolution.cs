/*
 * Sets up the standard lighting for a room. OnInit creates the root transform, adds a downward
 * directional fill light, and places either the room's fixture spots or a center point light that
 * skips the roof layer. It then switches the scene's ambient lighting to three-color mode.
 * AddSpotLight, called separately, builds downward spots along MainRoom's edges, limited by both
 * room area and per-edge length capacity; OffsetPoint spaces the points on each edge and pushes
 * them inside the polygon. Placed lights hang under m_SelfLightRoot and go into m_PointLights or
 * m_SpotLights, tinted from EnumList._renderLightMode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets.Render
{
    /// <summary>
    /// 聚光灯，标准渲染
    /// </summary>
    public class StandarRenderSolution : RenderSolution
    {
        /// <summary>
        /// 点光源生成一盏tube的灯源强度.
        /// </summary>
        public float spotLightFactor;

        /// <summary>
        /// 点光源在房间内部内缩的缩进距离，近似于墙的大小
        /// </summary>
        public float spotLightOffsetFactor;

        /// <summary>
        /// Private list that Realse empties; clearing drops references only and destroys no Light.
        /// </summary>
        List<Light> WindowScatteringLight = new List<Light>();

        public StandarRenderSolution()
            : base()
        {
        }

        /// <summary>
        /// Gives AddSpotLight and OffsetPoint their tuning values; both read zero until this runs.
        /// </summary>
        public override void PreInit()
        {
            // Room area per spot in AddSpotLight: a 20-unit room gives 20 / 3 = 6.67, truncated to
            // 6.
            this.spotLightFactor = 3f;
            // Distance each edge point is moved along the edge normal in OffsetPoint, so spots sit
            // 0.3 units off the wall line.
            this.spotLightOffsetFactor = 0.3f;
        }

        public override void OnInit()
        {
            // Created before any light so every SetParent below attaches to it; this root carries
            // the same name as the LRenderSolution root.
            m_SelfLightRoot = new GameObject("LRenderSolution").transform;
            AddDefualtLightSet();
            DrLightSet();
            AddWindowSimulateLight();
            AddPointLight();
            // Runs last and changes global RenderSettings, so it affects the whole scene, not only
            // this root.
            AmbientLightSet();
        }

        /// <summary>
        /// Only empties the list; Light objects it referred to are not destroyed here.
        /// </summary>
        protected override void Realse()
        {
            WindowScatteringLight.Clear();
        }

        private void AmbientLightSet()
        {
            // 创建场景物体默认只有Ambient Sky Mode模式，添加混合光源，分别设置地面光 天光和环境光颜色
            RenderSettings.ambientMode = UnityEngine.Rendering.AmbientMode.Trilight;
            RenderSettings.ambientGroundColor = Color.white;
            // In Trilight mode, surfaces facing up take the sky color, sideways ones the equator
            // color and downward ones the ground color, so a 0.7 gray sky lights upward faces less
            // than the white sides and ground.
            RenderSettings.ambientSkyColor = new Color (0.7f, 0.7f, 0.7f);
            RenderSettings.ambientEquatorColor = Color.white;
        }

        /// <summary>
        /// 增加默认光源
        /// </summary>
        private void AddDefualtLightSet()
        {
            // Only the direction of a directional light matters; Euler(90,0,0) aims it straight
            // down for even top-down fill at 0.6. It is not added to m_PointLights or
            // m_SpotLights.
            GameObject defualtL = new GameObject("DefualtLight");
            Light lightDr = defualtL.AddComponent<Light>();
            lightDr.intensity = 0.6f;
            lightDr.transform.rotation = Quaternion.Euler(90, 0, 0);
            // Relies on m_SelfLightRoot already being set by OnInit; otherwise the light would not
            // sit under this root.
            lightDr.transform.SetParent(m_SelfLightRoot);
            lightDr.type = LightType.Directional;
        }

        /// <summary>
        /// No body; adds no lights.
        /// </summary>
        private void AddWindowSimulateLight()
        {
        }

        /// <summary>
        /// No body; adds no lights.
        /// </summary>
        private void DrLightSet()
        {
        }

        public void AddPointLight()
        {
            // Model fixture positions take priority; the center light is built only when the list
            // is null or empty.
            if (m_LightFixedObjList != null && m_LightFixedObjList.Count > 0)
            {
                //模型解析的灯具位置数据点位
                for (int i = 0; i < m_LightFixedObjList.Count; i++)
                {
                    // 1-based names in list order.
                    GameObject goPointLight = new GameObject("pointLight" + (i + 1));
                    m_PointLights.Add(goPointLight);
                    goPointLight.transform.position = m_LightFixedObjList[i].transform.position;
                    // Self-space Translate, but rotation is still identity, so this is 0.2
                    // straight down in world Y. After the rotation below, the same call would move
                    // along world -Z.
                    goPointLight.transform.Translate(0, -0.2f, 0);
                    // Aims the spot's forward axis from +Z to -Y, straight down. With no parent
                    // yet, local rotation equals world rotation.
                    goPointLight.transform.localRotation = Quaternion.Euler(90, 0, 0);
                    // SetParent keeps world placement by default.
                    goPointLight.transform.SetParent(m_SelfLightRoot);
                    Light lightPoint = goPointLight.AddComponent<Light>();
                    lightPoint.type = LightType.Spot;
                    // Fixture spots use a very wide 170-degree cone.
                    lightPoint.spotAngle = 170;
                    lightPoint.intensity = 1f;
                    lightPoint.shadows = LightShadows.Soft;

                    // A render mode with no case keeps the new Light's starting color; both Night
                    // modes share one tint.
                    switch (EnumList._renderLightMode)
                    {
                        case EnumList.RenderLightMode.Day_4000K:
                            lightPoint.color = new Color(0.98f, 0.88f, 0.63f);
                            break;
                        case EnumList.RenderLightMode.Day_5500K:
                            lightPoint.color = new Color(0.98f, 0.96f, 0.9f);
                            break;
                        case EnumList.RenderLightMode.Day_6500K:
                            lightPoint.color = new Color(0.97f, 0.97f, 0.97f);
                            break;
                        case EnumList.RenderLightMode.Night_4000K:
                            lightPoint.color = new Color(0.98f, 0.97f, 0.95f);
                            break;
                        case EnumList.RenderLightMode.Night_6500K:
                            lightPoint.color = new Color(0.98f, 0.97f, 0.95f);
                            break;
                    }
                }
            }
            else
            {
                //房间几何中心，放置主光源
                if (Polygon.Contains(MainRoom.vectors, MainRoom.PolygonCenter))
                {
                    // Left as the default Point type, unlike the fixture spots.
                    GameObject goPointLight = new GameObject("PointLight");

                    // Floor-plan y maps to world Z; the height is m_LightHigh.
                    goPointLight.transform.position = new Vector3(MainRoom.PolygonCenter.x, m_LightHigh, MainRoom.PolygonCenter.y);
                    goPointLight.transform.SetParent(m_SelfLightRoot);
                    goPointLight.AddComponent<Light>();
                    Light lightPoint = goPointLight.GetComponent<Light>();
                    // Below, the Jiaju_roof layer's bit is cleared from the culling mask, so this
                    // light skips objects on that layer and still lights every other layer.
                    lightPoint.intensity = 1.6f;
                    lightPoint.shadows = LightShadows.Soft;

                    //解决习惯中，室内点光源会照射天花板的问题.
                    lightPoint.cullingMask &= ~(1 << LayerMask.NameToLayer("Jiaju_roof"));
                    switch (EnumList._renderLightMode)
                    {
                        case EnumList.RenderLightMode.Day_4000K:
                            lightPoint.color = new Color(0.98f, 0.88f, 0.63f);
                            break;
                        case EnumList.RenderLightMode.Day_5500K:
                            lightPoint.color = new Color(0.98f, 0.96f, 0.9f);
                            break;
                        case EnumList.RenderLightMode.Day_6500K:
                            lightPoint.color = new Color(0.97f, 0.97f, 0.97f);
                            break;
                        case EnumList.RenderLightMode.Night_4000K:
                            lightPoint.color = new Color(0.98f, 0.97f, 0.95f);
                            break;
                        case EnumList.RenderLightMode.Night_6500K:
                            lightPoint.color = new Color(0.98f, 0.97f, 0.95f);
                            break;
                    }

                    // Recorded only when the center test passed.
                    m_PointLights.Add(goPointLight);
                }
                else
                {
                    // A center outside a non-convex outline means no main light, only a log line.
                    CommonUtils.SetLog("room center不在房间内部，未创建主光源");
                }
            }
        }

        /// <summary>
        /// 添加聚光灯集合
        /// </summary>
        /// <param name="numArea">聚光灯面积的出来的值</param>
        /// <param name="actualNum">最终生成的值</param>
        public void AddSpotLight(out int numArea, out int actualNum)
        {
            // Math.Abs removes the sign of PolygonArea's result.
            float areaTemp = Math.Abs(MainRoom.PolygonArea());
            // Truncating cast: rooms under 3 units of area ask for 0 lights.
            int count = (int)(areaTemp / spotLightFactor);
            numArea = count;

            // Capacities are stored on these edge objects and read back by the placement loops.
            List<Polygon.PolygonEdge> edgeList = MainRoom.Edges;
            int len = edgeList.Count;
            for (int i = 0; i < len; i++)
            {
                // Bands: over 16 gives 6, over 12 gives 5, over 9 gives 4, over 6 gives 3, over 3
                // gives 2, and anything else gives 1. A 7-unit edge gets 3. The over-19 band also
                // gives 6.
                if (edgeList[i].Length > 19)
                {
                    edgeList[i].NumOfLightCanAdd = 6;
                    continue;
                }
                if (edgeList[i].Length > 16)
                {
                    edgeList[i].NumOfLightCanAdd = 6;
                    continue;
                }
                if (edgeList[i].Length > 12)
                {
                    edgeList[i].NumOfLightCanAdd = 5;
                    continue;
                }
                if (edgeList[i].Length > 9f)
                {
                    edgeList[i].NumOfLightCanAdd = 4;
                    continue;
                }
                if (edgeList[i].Length > 6f)
                {
                    edgeList[i].NumOfLightCanAdd = 3;
                    continue;
                }
                if (edgeList[i].Length > 3f)
                {
                    edgeList[i].NumOfLightCanAdd = 2;
                    continue;
                }
                edgeList[i].NumOfLightCanAdd = 1;
            }
            // Never below the edge count, since each edge contributes at least 1.
            int NumLighrCanAdd = 0;
            foreach (Polygon.PolygonEdge pe in edgeList)
            {
                NumLighrCanAdd += pe.NumOfLightCanAdd;
            }
            // Reported result only; area count 6 against capacity 9 gives 6.
            int actualCount = Mathf.Min(count, NumLighrCanAdd);
            actualNum = actualCount;
            CommonUtils.SetLog("根据面积应该创建： " + count + "盏灯光。根据边应该创建： " + NumLighrCanAdd + "盏灯光。最终创建： " + actualCount + "盏灯光。");
            // At least as many requested as available: every slot on every edge is filled, exactly
            // NumLighrCanAdd lights.
            if (count >= NumLighrCanAdd)
            {
                for (int i = 0; i < len; i++)
                {
                    Vector3 pos = new Vector3();
                    List<Vector2> lightPos = OffsetPoint(MainRoom.vectors, edgeList[i].P1, edgeList[i].P2, edgeList[i].NumOfLightCanAdd);
                    int lightPosCount = lightPos.Count;
                    for (int j = 0; j < lightPosCount; j++)
                    {
                        pos.x = lightPos[j].x;
                        pos.y = m_LightHigh;
                        pos.z = lightPos[j].y;

                        // Named by edge index, so lights on one edge share a name.
                        GameObject spotLight = new GameObject("spotLight" + i);
                        spotLight.transform.position = pos;
                        spotLight.transform.rotation = Quaternion.Euler(90, 0, 0);
                        spotLight.transform.SetParent(m_SelfLightRoot);
                        spotLight.AddComponent<Light>();

                        Light light = spotLight.GetComponent<Light>();
                        light.type = LightType.Spot;
                        light.intensity = 1.3f;
                        light.shadows = LightShadows.Soft;
                        // 85-degree cone and 1.3 intensity, tighter and brighter than the fixture
                        // spots.
                        light.spotAngle = 85;

                        switch (EnumList._renderLightMode)
                        {
                            case EnumList.RenderLightMode.Day_4000K:
                                light.color = new Color(0.98f, 0.88f, 0.63f);
                                break;
                            case EnumList.RenderLightMode.Day_5500K:
                                light.color = new Color(0.98f, 0.96f, 0.9f);
                                break;
                            case EnumList.RenderLightMode.Day_6500K:
                                light.color = new Color(0.97f, 0.97f, 0.97f);
                                break;
                            case EnumList.RenderLightMode.Night_4000K:
                                light.color = new Color(0.98f, 0.97f, 0.95f);
                                break;
                            case EnumList.RenderLightMode.Night_6500K:
                                light.color = new Color(0.98f, 0.97f, 0.95f);
                                break;
                        }
                        m_SpotLights.Add(spotLight);
                    }
                }
            }
            else
            {
                Vector3 pos = new Vector3();
                // Needed because the loop below has no condition; with count 0 it would place one
                // light, take count to -1, and only then return.
                if (count <= 0)
                {
                    return;
                }
                // The only exit is the return below. Count is smaller than the total slots, so it
                // reaches zero before j exceeds the largest capacity of 6.
                for (int j = 0; ; j++)
                {
                    for (int i = 0; i < edgeList.Count; i++)
                    {
                        // Exactly NumOfLightCanAdd points come back, so an edge drops out once j
                        // reaches its capacity. For capacities 2, 2, 1 and count 4, pass 0 places
                        // three lights and pass 1 places the fourth.
                        List<Vector2> lightPos = OffsetPoint(MainRoom.vectors, edgeList[i].P1, edgeList[i].P2, edgeList[i].NumOfLightCanAdd);
                        int lightPosCount = lightPos.Count;
                        if (lightPosCount > j)
                        {
                            pos.x = lightPos[j].x;
                            pos.y = m_LightHigh;
                            pos.z = lightPos[j].y;

                            GameObject spotLight = new GameObject("spotLight" + i);
                            spotLight.transform.position = pos;
                            spotLight.transform.rotation = Quaternion.Euler(90, 0, 0);
                            spotLight.transform.SetParent(m_SelfLightRoot);
                            spotLight.AddComponent<Light>();

                            Light light = spotLight.GetComponent<Light>();
                            light.type = LightType.Spot;
                            light.intensity = 1.3f;
                            light.shadows = LightShadows.Soft;
                            light.spotAngle = 85;

                            switch (EnumList._renderLightMode)
                            {
                                case EnumList.RenderLightMode.Day_4000K:
                                    light.color = new Color(0.98f, 0.88f, 0.63f);
                                    break;
                                case EnumList.RenderLightMode.Day_5500K:
                                    light.color = new Color(0.98f, 0.96f, 0.9f);
                                    break;
                                case EnumList.RenderLightMode.Day_6500K:
                                    light.color = new Color(0.97f, 0.97f, 0.97f);
                                    break;
                                case EnumList.RenderLightMode.Night_4000K:
                                    light.color = new Color(0.98f, 0.97f, 0.95f);
                                    break;
                                case EnumList.RenderLightMode.Night_6500K:
                                    light.color = new Color(0.98f, 0.97f, 0.95f);
                                    break;
                            }

                            m_SpotLights.Add(spotLight);
                            count--;
                            if (count <= 0)
                            {
                                // Exits both loops once the area-based count is met.
                                return;
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Splits P1–P2 into lightCount+1 equal parts and returns the lightCount inner points, each
        /// pushed spotLightOffsetFactor along the unit normal to the side that tests inside
        /// polygon.
        /// </summary>
        private List<Vector2> OffsetPoint(List<Vector2> polygon, Vector2 P1, Vector2 P2, int lightCount)
        {
            List<Vector2> listV2 = new List<Vector2>();
            Vector2 df = P2 - P1;
            // A 90-degree Z rotation maps (x, y) to (-y, x), a normal to the edge; w = 0 from the
            // Vector4 cast keeps it a direction.
            df = (Vector2)((Matrix4x4.Rotate(Quaternion.Euler(0, 0, 90))) * (Vector4)df);
            // A zero-length edge normalizes to zero, collapsing all its points onto P1.
            df.Normalize();
            Vector2[] yzs = new Vector2[lightCount];
            for (int i = 0; i < lightCount; i++)
            {
                // Example: 3 lights on (0,0)–(8,0) sit at x = 2, 4, 6; with normal (0,1) and
                // offset 0.3, the first candidate is (2, 0.3).
                yzs[i] = P1 + ((i + 1) * (P2 - P1) / (lightCount + 1));
                // Only this side is tested; if it lies outside, the opposite side is taken
                // unchecked.
                if (Polygon.Contains(polygon, yzs[i] + spotLightOffsetFactor * df))
                {
                    listV2.Add(yzs[i] + spotLightOffsetFactor * df);
                }
                else
                {
                    listV2.Add(yzs[i] - spotLightOffsetFactor * df);
                }
            }
            return listV2;
        }
    }
}
