/*
 * Base for lighting set-ups. Illumination clears previous state, stores the light root, room and
 * targets, then runs PreInit, OnInit and AfterInit in that order; subclasses override the first
 * two and Realse.
 */
using System.Collections.Generic;
using UnityEngine;

public class RenderSolution
{
    protected List<GameObject> m_SpotLights = new List<GameObject>();
    protected List<GameObject> m_PointLights = new List<GameObject>();
    protected List<WindowForRenderInfo> m_WindowInfos = new List<WindowForRenderInfo>();
    //光源集合
    protected Transform m_LightRoot;
    protected Transform m_SelfLightRoot;
    protected Polygon MainRoom;
    protected Light m_OutLight;
    protected List<GameObject> m_LightFixedObjList;
    protected float m_LightHigh;
    public RenderSolution()
    {
    }

    public virtual void Illumination(Transform LightRoot,Polygon room, List<GameObject> lightTargets)
    {
        Clear();
        m_LightRoot = LightRoot;
        MainRoom = room;
        m_LightFixedObjList = lightTargets;
        // Places lights 0.05 above the configured wall height.
        m_LightHigh = DHConfig.wallHeight + 0.05f;
        PreInit();
        OnInit();
        AfterInit();
    }

    /// <summary>
    ///   之前的工作
    /// </summary>
    public virtual void PreInit()
    {
    }

    public virtual void OnInit()
    {
    }

    private void AfterInit()
    {
        // A destroyed Unity object compares equal to null, so after Clear a fresh root is created
        // here.
        if(m_SelfLightRoot == null)
        {
            m_SelfLightRoot = new GameObject("baseSolution").transform;
        }
        m_SelfLightRoot.SetParent(m_LightRoot);
    }

    public virtual void InitFinished()
    {
    }

    public void Clear()
    {
        if(m_SelfLightRoot != null)
        {
            // Destroys the solution's root at once with all its children, then empties the lists
            // and runs the Realse hook last.
            GameObject.DestroyImmediate(m_SelfLightRoot.gameObject);
        }
        m_SpotLights.Clear();
        m_PointLights.Clear();
        m_WindowInfos.Clear();
        m_LightFixedObjList = null;
        MainRoom = null;
        m_LightRoot = null;
        Realse();
    }

    protected virtual void Realse()
    {

    }
}
