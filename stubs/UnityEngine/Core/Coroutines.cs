// Stand-in for Unity's coroutine machinery and yield instructions (Coroutine, WaitForSeconds, AsyncOperation...).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => !m_Predicate();
    }
    /// <summary>
    /// No constructor takes the predicate, so m_Predicate stays null and keepWaiting throws;
    /// Unity's WaitWhile is built with a predicate.
    /// </summary>
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public override bool keepWaiting => m_Predicate();
    }
    /// <summary>
    /// Only the parameterless form exists, so the wait length goes through waitTime; Unity also has
    /// a constructor taking the seconds.
    /// </summary>
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float m_Until = -1;
        public float waitTime { get; set; }
        public override bool keepWaiting
        {
            get
            {
                if (m_Until < 0) m_Until = Time.realtimeSinceStartup + waitTime;
                if (Time.realtimeSinceStartup < m_Until) return true;
                m_Until = -1;
                return false;
            }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool m_IsDone;
        /// <summary>
        /// No public completed event feeds this field, so it stays null and finishing only sets
        /// isDone; Unity lets callers subscribe to completed.
        /// </summary>
        Action<AsyncOperation> m_Completed;
        public virtual bool isDone => m_IsDone;
        /// <summary>Marks the operation finished and raises <see cref="completed"/> (subclasses call it when they finish).</summary>
        protected internal void InvokeCompletionEvent()
        {
            m_IsDone = true;
            var c = m_Completed;
            m_Completed = null;
            c?.Invoke(this);
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal const int Next = 0, Seconds = 1, EndOfFrame = 2, Fixed = 3, Until = 4;
        internal static readonly List<Coroutine> s_All = new List<Coroutine>();
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal string m_Method;
        internal bool m_Done;
        readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        int m_Kind, m_ReadyFrame;
        float m_Until;
        object m_Wait;

        Coroutine() { }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string method)
        {
            var c = new Coroutine { m_Owner = owner, m_Routine = routine, m_Method = method };
            c.m_Stack.Push(routine);
            s_All.Add(c);
            c.Step();
            return c;
        }

        // Runs the routine up to its next yield and records what it waits for.
        void Step()
        {
            while (!m_Done)
            {
                var top = m_Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); m_Done = true; return; }
                if (!more)
                {
                    m_Stack.Pop();
                    if (m_Stack.Count == 0) m_Done = true;
                    continue;
                }
                object y = top.Current;
                m_ReadyFrame = Time.frameCount + 1;
                m_Wait = null;
                switch (y)
                {
                    case WaitForSeconds w: m_Kind = Seconds; m_Until = Time.time + w.m_Seconds; return;
                    case WaitForEndOfFrame _:
                        m_Kind = EndOfFrame;
                        if (EngineHost.s_Phase > 0 && EngineHost.s_Phase < EngineHost.PhaseEnd) m_ReadyFrame = Time.frameCount;
                        return;
                    case WaitForFixedUpdate _: m_Kind = Fixed; return;
                    case Coroutine co: if (co.m_Done) continue; m_Kind = Until; m_Wait = co; return;
                    case AsyncOperation op: m_Kind = Until; m_Wait = op; return;
                    case CustomYieldInstruction cy: if (!cy.keepWaiting) continue; m_Kind = Until; m_Wait = cy; return;
                    case IEnumerator e: m_Stack.Push(e); continue;
                    default: m_Kind = Next; return;
                }
            }
        }

        bool Ready(int phase)
        {
            if (Time.frameCount < m_ReadyFrame) return false;
            switch (m_Kind)
            {
                case EndOfFrame: return phase == EngineHost.PhaseEnd;
                case Fixed: return phase == EngineHost.PhaseFixed;
                case Seconds: return phase == EngineHost.PhaseMain && Time.time >= m_Until;
                case Until:
                    if (phase != EngineHost.PhaseMain) return false;
                    switch (m_Wait)
                    {
                        case Coroutine co: return co.m_Done;
                        case AsyncOperation op: return op.isDone;
                        case CustomYieldInstruction cy: return !cy.keepWaiting;
                    }
                    return true;
                default: return phase == EngineHost.PhaseMain;
            }
        }

        // Resumes every coroutine whose wait is over in this phase of the frame.
        internal static void RunPhase(int phase)
        {
            foreach (var c in s_All.ToArray())
            {
                if (c.m_Done) continue;
                if (Object.IsNull(c.m_Owner) || c.m_Owner.m_GameObject == null || !c.m_Owner.m_GameObject.m_ActiveInHierarchy) { c.m_Done = true; continue; }
                bool ready;
                try { ready = c.Ready(phase); }
                catch (Exception e) { Debug.LogException(e); c.m_Done = true; continue; }
                if (ready) c.Step();
            }
            s_All.RemoveAll(c => c.m_Done);
        }
    }
}
