// Stand-in for the Unity engine's UnityEngine.MonoBehaviour, not the engine: base of the scripts. Their messages
// (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy, OnApplicationFocus) are found by reflection
// (EngineLoop); this class holds the coroutines and the Invoke timers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public partial class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool m_Awoken;
        [NonSerialized] internal bool m_Live;      // OnEnable sent and OnDisable not yet
        [NonSerialized] internal bool m_Started;
        [NonSerialized] internal bool m_Dying;
        [NonSerialized] internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();
        [NonSerialized] internal readonly List<InvokeTimer> m_Invokes = new List<InvokeTimer>();

        internal sealed class InvokeTimer
        {
            public string methodName;
            public double dueTime;
            public float repeatRate;    // < 0: once
        }

        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo method = EngineLoop.FindMethod(GetType(), methodName, value == null ? 0 : 1)
                ?? EngineLoop.FindMethod(GetType(), methodName, value == null ? 1 : 0);
            if (method == null || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType))
            {
                Debug.LogError($"Coroutine '{methodName}' couldn't be started!", this);
                return null;
            }
            object[] args = method.GetParameters().Length == 1 ? new[] { value } : null;
            return StartCoroutine((IEnumerator)method.Invoke(this, args));
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (m_GameObject == null || !m_GameObject.IsLive)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{name}' is inactive!", this);
                return null;
            }
            var coroutine = new Coroutine(this, routine);
            m_Coroutines.Add(coroutine);
            EngineLoop.s_Coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.m_Owner == this) routine.Stop();
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in m_Coroutines.ToArray()) c.Stop();
        }

        public void Invoke(string methodName, float time) => AddInvoke(methodName, time, -1f);

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            if (repeatRate <= 0.00001f) throw new UnityException("Invoke repeat rate has to be larger than 0.00001F");
            AddInvoke(methodName, time, repeatRate);
        }

        void AddInvoke(string methodName, float time, float repeatRate)
        {
            m_Invokes.Add(new InvokeTimer { methodName = methodName, dueTime = Time.s_Time + Math.Max(0f, time), repeatRate = repeatRate });
        }

        public void CancelInvoke() => m_Invokes.Clear();

        public void CancelInvoke(string methodName) => m_Invokes.RemoveAll(i => i.methodName == methodName);
    }
}
