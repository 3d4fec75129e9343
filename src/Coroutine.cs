using System.Collections;
using UnityEngine;

/// <summary>
/// Wraps a routine started with MonoBehaviorExt.StartCoroutine&lt;T&gt;; coroutine is the engine's
/// handle of the running wrapper.
/// </summary>
public class Coroutine<T>
{
    public Coroutine coroutine { get; set; }

    public IEnumerator InternalRoutine(IEnumerator coroutine)
    {
        while (coroutine.MoveNext())
        {
            yield return coroutine.Current;
        }
    }
}
