// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour (component lookup, enabled state, coroutines).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;
        public Component() { m_GameObject = GameObject.s_NewOwner; }

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject?.m_Transform;
        public string tag { get => m_GameObject.tag; set => m_GameObject.tag = value; }
        internal override string GetName() => m_GameObject != null ? m_GameObject.m_Name : m_Name;
        internal override void SetName(string value) { if (m_GameObject != null) m_GameObject.name = value; else m_Name = value; }
        public bool CompareTag(string tag) => m_GameObject.CompareTag(tag);

        /// <summary>Called once the component sits on its GameObject (engine parts register themselves here).</summary>
        internal virtual void OnAttach() { }
        /// <summary>Called when the component is destroyed.</summary>
        internal virtual void OnDetach() { }

        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => m_GameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;
        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (this is MonoBehaviour mb && m_GameObject != null && m_GameObject.m_ActiveInHierarchy && !m_GameObject.IsAsset)
                {
                    if (value) EngineHost.Activate(mb); else EngineHost.Deactivate(mb, false);
                }
            }
        }
        public bool isActiveAndEnabled => m_Enabled && m_GameObject != null && m_GameObject.m_ActiveInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_LcAwoken, m_LcStarted, m_LcLive;

        public Coroutine StartCoroutine(IEnumerator routine) => StartCoroutine(routine, null);
        Coroutine StartCoroutine(IEnumerator routine, string method)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (m_GameObject == null || !m_GameObject.m_ActiveInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutine.Start(this, routine, method);
        }
        public void StopCoroutine(IEnumerator routine) { foreach (var c in Coroutine.s_All) if (c.m_Owner == (object)this && c.m_Routine == routine) c.m_Done = true; }
        public void StopCoroutine(Coroutine routine) { if (routine != null && routine.m_Owner == (object)this) routine.m_Done = true; }
        public void StopAllCoroutines() { foreach (var c in Coroutine.s_All) if (c.m_Owner == (object)this) c.m_Done = true; }

        public static void print(object message) => Debug.Log(message);
    }
}
