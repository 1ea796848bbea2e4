// Stand-in for Unity's UnityEngine.Events: UnityAction delegates and UnityEvent with run-time listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        // Run-time listeners only (an inspector-wired call lives in the absent scenes and prefabs).
        [NonSerialized] private List<Delegate> m_Calls;

        protected void AddCall(Delegate call) { if (call != null) (m_Calls ??= new List<Delegate>()).Add(call); }
        protected void RemoveCall(Delegate call) { m_Calls?.RemoveAll(c => c.Equals(call)); }
        public void RemoveAllListeners() { m_Calls?.Clear(); }
        // Listeners run in the order added, over a copy so a listener may add or remove listeners.
        protected Delegate[] Calls() { return m_Calls == null ? Array.Empty<Delegate>() : m_Calls.ToArray(); }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call); }
        public void RemoveListener(UnityAction call) { RemoveCall(call); }
        public void Invoke() { foreach (UnityAction c in Calls()) c(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> c in Calls()) c(arg0); }
    }
}
