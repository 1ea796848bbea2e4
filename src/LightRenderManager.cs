/*
 * Lazily created single instance that switches scene lighting between a tagged directional light
 * and a render solution. Reload disables the directional light and hands the room and targets to
 * the solution; Clear tears the solution down and re-enables the light.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Render;

/// <summary>
/// 光源管理类，光源处理器
/// </summary>
public class LightRenderManager
{
    private static LightRenderManager m_intance;
    private RenderSolution rhandler;
    private Light DefualtLight;
    public static LightRenderManager Intance
    {
        get
        {
            if (m_intance == null)
            {
                m_intance = new LightRenderManager();
            }
            return m_intance;
        }
    }

    /// <summary>
    /// 重载光源 渲染
    /// </summary>
    /// <param name="LightRoot">灯组根</param>
    /// <param name="room">房间</param>
    /// <param name="lightTargets">被光源照明的对象</param>
    public void Reload(Transform LightRoot, Polygon room, List<GameObject> lightTargets)
    {
        if (DefualtLight == null)
        {
            // Needs an object tagged LightDirectional; it is looked up once and cached.
            DefualtLight = GameObject.FindWithTag("LightDirectional").gameObject.GetComponent<Light>();
        }
        DefualtLight.enabled = false;
        if (rhandler == null)
        {
            // The StandarRenderSolution is created on first use and reused on later reloads.
            rhandler = new StandarRenderSolution();
        }
        rhandler.Illumination(LightRoot, room, lightTargets);
    }

    public void Clear()
    {
        if (rhandler != null)
        {
            rhandler.Clear();
        }
        if (DefualtLight != null)
        {
            DefualtLight.enabled = true;
        }
    }
}
