// Stand-in for iTween (the third-party tweening package): only the calls the program makes.
// ValueTo adds an iTween component to the target; the engine stand-in's frames run its Update, which moves the value
// from "from" to "to" over "time" seconds (linearly), calls the "onupdate" method by name with the value on
// "onupdatetarget" (default: the target) each frame, and at the end calls "oncomplete" with "oncompleteparams" on
// "oncompletetarget" (default: the target), then removes itself. Methods are found on the target's scripts whatever
// their access, as the engine's SendMessage does. Paths: PointOnPath/PutOnPath follow a Catmull-Rom curve through
// the points (even share of the fraction per segment); DrawPath is an editor gizmo and draws nothing here.
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;

public partial class iTween : MonoBehaviour
{
    private float from;
    private float to;
    private float time;
    private float elapsed;
    private bool stopped;
    private string onUpdate;
    private GameObject onUpdateTarget;
    private string onComplete;
    private GameObject onCompleteTarget;
    private object onCompleteParams;
    private bool hasCompleteParams;

    public static void ValueTo(GameObject target, Hashtable args)
    {
        var tween = target.AddComponent<iTween>();
        tween.from = Convert.ToSingle(args["from"]);
        tween.to = Convert.ToSingle(args["to"]);
        tween.time = args.Contains("time") ? Convert.ToSingle(args["time"]) : 1f;
        tween.onUpdate = args["onupdate"] as string;
        tween.onUpdateTarget = args["onupdatetarget"] as GameObject ?? target;
        tween.onComplete = args["oncomplete"] as string;
        tween.onCompleteTarget = args["oncompletetarget"] as GameObject ?? target;
        tween.hasCompleteParams = args.Contains("oncompleteparams");
        tween.onCompleteParams = args["oncompleteparams"];
    }

    public static void Stop(GameObject target)
    {
        foreach (var tween in target.GetComponents<iTween>())
        {
            tween.stopped = true;
            Destroy(tween);
        }
    }

    void Update()
    {
        if (stopped) return;
        elapsed += Time.deltaTime;
        float percentage = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
        float value = from + (to - from) * percentage;
        if (onUpdate != null) Send(onUpdateTarget, onUpdate, value, true);
        if (percentage < 1f) return;
        stopped = true;
        if (onComplete != null) Send(onCompleteTarget, onComplete, onCompleteParams, hasCompleteParams);
        Destroy(this);
    }

    // Calls the named method on every script of the object: with the argument, or without one where it takes none.
    private static void Send(GameObject target, string method, object arg, bool hasArg)
    {
        if (target == null) return;
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        foreach (var script in target.GetComponents<MonoBehaviour>())
        {
            for (var type = script.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
            {
                var m = Array.Find(type.GetMethods(flags | BindingFlags.DeclaredOnly), mi => mi.Name == method && Fits(mi, arg, hasArg));
                if (m == null) continue;
                var ps = m.GetParameters();
                m.Invoke(script, ps.Length == 0 ? null : new[] { ps[0].ParameterType == typeof(float) ? Convert.ToSingle(arg) : arg });
                break;
            }
        }
    }

    private static bool Fits(MethodInfo m, object arg, bool hasArg)
    {
        var ps = m.GetParameters();
        if (ps.Length == 0) return true;
        if (ps.Length != 1 || !hasArg) return false;
        return arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg);
    }

    public static Vector3 PointOnPath(Vector3[] path, float percent)
    {
        if (path.Length == 1) return path[0];
        int sections = path.Length - 1;
        float t = Mathf.Clamp01(percent) * sections;
        int i = Math.Min((int)t, sections - 1);
        float u = t - i;
        // neighbours, with the ends extended straight out
        Vector3 p0 = i > 0 ? path[i - 1] : path[0] * 2f - path[1];
        Vector3 p1 = path[i];
        Vector3 p2 = path[i + 1];
        Vector3 p3 = i + 2 < path.Length ? path[i + 2] : path[i + 1] * 2f - path[i];
        return 0.5f * ((-p0 + 3f * p1 - 3f * p2 + p3) * (u * u * u)
                     + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (u * u)
                     + (-p0 + p2) * u
                     + 2f * p1);
    }

    public static void PutOnPath(GameObject target, Vector3[] path, float percent)
    {
        target.transform.position = PointOnPath(path, percent);
    }

    public static void DrawPath(Vector3[] path, Color color)
    {
    }
}
