// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour (coroutines, Invoke, messages).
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
        public Component GetComponent(Type type) => m_GameObject.GetComponent(type);
        public Component GetComponent(string type) => m_GameObject.GetComponent(type);
        public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();
        public void GetComponents<T>(List<T> results) => m_GameObject.GetComponents(results);
        public Component[] GetComponents(Type type) => m_GameObject.GetComponents(type);
        public T GetComponentInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentInChildren<T>(includeInactive);
        public Component GetComponentInChildren(Type t, bool includeInactive = false) => m_GameObject.GetComponentInChildren(t, includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) => m_GameObject.GetComponentsInChildren(includeInactive, results);
        public void GetComponentsInChildren<T>(List<T> results) => m_GameObject.GetComponentsInChildren(results);
        public Component[] GetComponentsInChildren(Type t, bool includeInactive = false) => m_GameObject.GetComponentsInChildren(t, includeInactive);
        public T GetComponentInParent<T>() => m_GameObject.GetComponentInParent<T>();
        public Component GetComponentInParent(Type t) => m_GameObject.GetComponentInParent(t);
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => m_GameObject.GetComponentsInParent<T>(includeInactive);
        public Component[] GetComponentsInParent(Type t, bool includeInactive = false) => m_GameObject.GetComponentsInParent(t, includeInactive);

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => m_GameObject.SendMessage(methodName, value, options);
        public void SendMessage(string methodName, SendMessageOptions options) => m_GameObject.SendMessage(methodName, options);
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => m_GameObject.BroadcastMessage(methodName, parameter, options);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => m_GameObject.BroadcastMessage(methodName, options);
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
        public bool useGUILayout { get; set; } = true;

        public Coroutine StartCoroutine(IEnumerator routine) => StartCoroutine(routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = EngineHost.FindMessage(GetType(), methodName, value != null);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            return StartCoroutine((IEnumerator)m.Invoke(this, value != null ? new[] { value } : null), methodName);
        }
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
        public void StopCoroutine(string methodName) { foreach (var c in Coroutine.s_All) if (c.m_Owner == (object)this && c.m_Method == methodName) c.m_Done = true; }
        public void StopAllCoroutines() { foreach (var c in Coroutine.s_All) if (c.m_Owner == (object)this) c.m_Done = true; }

        public void Invoke(string methodName, float time) => EngineHost.s_Invokes.Add(new EngineHost.InvokeEntry { owner = this, method = methodName, time = Time.time + time, rate = -1 });
        public void InvokeRepeating(string methodName, float time, float repeatRate) => EngineHost.s_Invokes.Add(new EngineHost.InvokeEntry { owner = this, method = methodName, time = Time.time + time, rate = repeatRate });
        public void CancelInvoke() { foreach (var e in EngineHost.s_Invokes) if (e.owner == (object)this) e.dead = true; }
        public void CancelInvoke(string methodName) { foreach (var e in EngineHost.s_Invokes) if (e.owner == (object)this && e.method == methodName) e.dead = true; }
        public bool IsInvoking() => EngineHost.s_Invokes.Exists(e => !e.dead && e.owner == (object)this);
        public bool IsInvoking(string methodName) => EngineHost.s_Invokes.Exists(e => !e.dead && e.owner == (object)this && e.method == methodName);

        public static void print(object message) => Debug.Log(message);
    }
}
