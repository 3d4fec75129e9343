// Stand-in for the Unity engine's player loop and scene, not the engine: the registry of objects and scripts, the
// script messages sent by reflection, the frame (Start, Update, Invoke timers, coroutines, LateUpdate, then the
// queued Destroy calls) and destruction. EngineHost is its public face for the host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class EngineLoop
    {
        internal static readonly List<GameObject> s_GameObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_Scripts = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<(Object obj, double due)> s_PendingDestroy = new List<(Object, double)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static int s_Suspend;     // > 0 while Instantiate builds a clone: no messages yet
        static bool s_InFrame;

        internal static void Register(GameObject go) => s_GameObjects.Add(go);

        internal static void Register(MonoBehaviour script) => s_Scripts.Add(script);

        internal static IEnumerable<GameObject> SceneGameObjects()
        {
            foreach (GameObject go in s_GameObjects.ToArray())
                if (go.InScene) yield return go;
        }

        internal static List<Object> FindSceneObjects(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject go in SceneGameObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (Component c in go.m_Components)
                    if (c.IsAlive && type.IsInstanceOfType(c)) found.Add(c);
            }
            return found;
        }

        // --- script messages

        // The most derived method of that name and parameter count, whatever its access.
        internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
        {
            var key = (type, name, parameterCount);
            if (s_Methods.TryGetValue(key, out MethodInfo cached)) return cached;
            MethodInfo found = null;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (m.Name == name && m.GetParameters().Length == parameterCount && !m.IsGenericMethodDefinition) { found = m; break; }
            s_Methods[key] = found;
            return found;
        }

        internal static bool Send(MonoBehaviour script, string message, params object[] args)
        {
            MethodInfo method = FindMethod(script.GetType(), message, args.Length);
            if (method == null) return false;
            try
            {
                object result = method.Invoke(script, args.Length == 0 ? null : args);
                if (message == "Start" && result is IEnumerator routine) script.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e, script);
            }
            return true;
        }

        // Brings a script's state in line with its object: Awake when first active, OnEnable/OnDisable on changes.
        internal static void Refresh(MonoBehaviour script)
        {
            if (s_Suspend > 0 || script.m_Destroyed || script.m_GameObject == null) return;
            GameObject go = script.m_GameObject;
            bool goLive = go.IsLive && !script.m_Dying;
            if (goLive && !script.m_Awoken)
            {
                script.m_Awoken = true;
                Send(script, "Awake");
                goLive = go.IsLive && !script.m_Dying && !script.m_Destroyed;
            }
            bool shouldLive = goLive && script.enabled;
            if (shouldLive && !script.m_Live)
            {
                script.m_Live = true;
                Send(script, "OnEnable");
            }
            else if (!shouldLive && script.m_Live)
            {
                script.m_Live = false;
                Send(script, "OnDisable");
            }
            if (!goLive) script.StopAllCoroutines();
        }

        internal static void RefreshSubtree(GameObject go)
        {
            if (s_Suspend > 0 || go == null) return;
            foreach (Component c in go.m_Components.ToArray())
                if (c is MonoBehaviour script) Refresh(script);
            foreach (Transform child in go.m_Transform.m_Children.ToArray()) RefreshSubtree(child.m_GameObject);
        }

        // --- the frame

        internal static void RunFrame(float deltaTime)
        {
            if (s_InFrame) throw new InvalidOperationException("EngineHost.RunFrame called from inside a frame");
            s_InFrame = true;
            try
            {
                Time.Advance(deltaTime);
                Input.BeginFrame();
                MonoBehaviour[] scripts = s_Scripts.ToArray();
                foreach (MonoBehaviour s in scripts)
                    if (s.m_Live && !s.m_Started)
                    {
                        s.m_Started = true;
                        Send(s, "Start");
                    }
                foreach (MonoBehaviour s in scripts)
                    if (s.m_Live && s.m_Started) Send(s, "Update");
                RunInvokes();
                foreach (Coroutine c in s_Coroutines.ToArray())
                {
                    if (c.m_Done) continue;
                    if (c.m_Owner.m_Destroyed || !c.m_Owner.m_GameObject.IsLive) c.Stop();
                    else if (c.IsDue()) c.Step();
                }
                foreach (MonoBehaviour s in scripts)
                    if (s.m_Live && s.m_Started) Send(s, "LateUpdate");
                ProcessDestroys();
            }
            finally
            {
                Input.EndFrame();
                s_InFrame = false;
            }
        }

        // Invoke timers run while the script's object is active in the scene.
        static void RunInvokes()
        {
            foreach (MonoBehaviour s in s_Scripts.ToArray())
            {
                if (s.m_Invokes.Count == 0 || s.m_Destroyed || !s.m_GameObject.IsLive) continue;
                foreach (MonoBehaviour.InvokeTimer timer in s.m_Invokes.ToArray())
                {
                    while (s.m_Invokes.Contains(timer) && timer.dueTime <= Time.s_Time + 1e-5)
                    {
                        if (timer.repeatRate < 0) s.m_Invokes.Remove(timer);
                        else timer.dueTime += timer.repeatRate;
                        if (!Send(s, timer.methodName))
                            Debug.LogError($"Trying to Invoke method: {s.GetType().Name}.{timer.methodName} couldn't be called.", s);
                        if (s.m_Destroyed) return;
                    }
                }
            }
        }

        // --- destruction

        internal static void QueueDestroy(Object obj, float t) => s_PendingDestroy.Add((obj, Time.s_Time + Math.Max(0f, t)));

        static void ProcessDestroys()
        {
            for (int round = 0; round < 100; round++)
            {
                var due = s_PendingDestroy.FindAll(p => p.due <= Time.s_Time + 1e-5);
                if (due.Count == 0) return;
                s_PendingDestroy.RemoveAll(p => p.due <= Time.s_Time + 1e-5);
                foreach (var p in due) DestroyNow(p.obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.m_Destroyed) return;
            switch (obj)
            {
                case GameObject go:
                    SetDying(go);
                    RefreshSubtree(go);
                    SendOnDestroy(go);
                    go.m_Transform.m_Parent?.m_Children.Remove(go.m_Transform);
                    go.m_Transform.m_Parent = null;
                    Finish(go);
                    break;
                case Transform t:
                    Debug.LogError("Can't destroy Transform component of " + t.name, t);
                    break;
                case MonoBehaviour script:
                    script.m_Dying = true;
                    Refresh(script);
                    if (script.m_Awoken) Send(script, "OnDestroy");
                    script.m_GameObject?.m_Components.Remove(script);
                    Finish(script);
                    break;
                case Component c:
                    c.m_GameObject?.m_Components.Remove(c);
                    c.m_Destroyed = true;
                    break;
                default:
                    obj.m_Destroyed = true;
                    break;
            }
        }

        static void SetDying(GameObject go)
        {
            go.m_Dying = true;
            foreach (Transform child in go.m_Transform.m_Children) SetDying(child.m_GameObject);
        }

        static void SendOnDestroy(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
                if (c is MonoBehaviour script && script.m_Awoken && !script.m_Destroyed) Send(script, "OnDestroy");
            foreach (Transform child in go.m_Transform.m_Children.ToArray()) SendOnDestroy(child.m_GameObject);
        }

        static void Finish(GameObject go)
        {
            foreach (Transform child in go.m_Transform.m_Children.ToArray()) Finish(child.m_GameObject);
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is MonoBehaviour script) Finish(script);
                else c.m_Destroyed = true;
            }
            go.m_Destroyed = true;
            s_GameObjects.Remove(go);
        }

        static void Finish(MonoBehaviour script)
        {
            script.StopAllCoroutines();
            script.CancelInvoke();
            script.m_Live = false;
            script.m_Destroyed = true;
            s_Scripts.Remove(script);
        }

        // --- host

        internal static void SetFocus(bool focused)
        {
            foreach (MonoBehaviour s in s_Scripts.ToArray())
                if (s.m_Live) Send(s, "OnApplicationFocus", focused);
        }

        internal static void Clear()
        {
            for (int round = 0; round < 10 && s_GameObjects.Count > 0; round++)
                foreach (GameObject go in s_GameObjects.ToArray())
                    if (go.m_Transform.m_Parent == null) DestroyNow(go);
            s_GameObjects.Clear();
            s_Scripts.Clear();
            s_Coroutines.Clear();
            s_PendingDestroy.Clear();
            Time.Reset();
            Input.Reset();
            QualitySettings.Reset();
        }
    }
}
