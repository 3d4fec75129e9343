// Stand-in for the Unity engine's UnityEngine.Coroutine, not the engine: a running IEnumerator owned by a script,
// resumed by EngineLoop each frame after Update (yield null: next frame; WaitForSeconds: when the time is up;
// another Coroutine or IEnumerator: when that one has finished).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed partial class Coroutine : YieldInstruction
    {
        [NonSerialized] internal readonly MonoBehaviour m_Owner;
        [NonSerialized] internal readonly IEnumerator m_Routine;
        [NonSerialized] internal bool m_Done;
        [NonSerialized] double m_ResumeAt = -1;
        [NonSerialized] int m_ResumeFrame;
        [NonSerialized] Coroutine m_WaitingFor;
        [NonSerialized] List<Coroutine> m_Waiters;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Routine = routine;
        }

        // Due in this frame's coroutine pass.
        internal bool IsDue()
        {
            if (m_Done || m_WaitingFor != null || Time.frameCount < m_ResumeFrame) return false;
            return m_ResumeAt < 0 || Time.s_Time + 1e-5 >= m_ResumeAt;
        }

        // Runs the routine up to its next yield.
        internal void Step()
        {
            if (m_Done) return;
            m_WaitingFor = null;
            m_ResumeAt = -1;
            object current;
            try
            {
                if (!m_Routine.MoveNext())
                {
                    Finish();
                    return;
                }
                current = m_Routine.Current;
            }
            catch (Exception e)
            {
                Debug.LogException(e, m_Owner);
                Finish();
                return;
            }
            if (m_Done) return;     // stopped from inside
            m_ResumeFrame = Time.frameCount + 1;
            switch (current)
            {
                case WaitForSeconds wait:
                    m_ResumeAt = Time.s_Time + wait.m_Seconds;
                    break;
                case Coroutine other:
                    WaitFor(other);
                    break;
                case IEnumerator nested:
                    WaitFor(m_Owner.StartCoroutine(nested));
                    break;
            }
        }

        void WaitFor(Coroutine other)
        {
            if (other == null || other.m_Done) return;
            m_WaitingFor = other;
            (other.m_Waiters ??= new List<Coroutine>()).Add(this);
        }

        void Finish()
        {
            Stop();
            if (m_Waiters == null) return;
            foreach (Coroutine waiter in m_Waiters)
                if (waiter.m_WaitingFor == this) waiter.Step();
        }

        internal void Stop()
        {
            if (m_Done) return;
            m_Done = true;
            m_Owner.m_Coroutines.Remove(this);
            EngineLoop.s_Coroutines.Remove(this);
        }
    }
}
