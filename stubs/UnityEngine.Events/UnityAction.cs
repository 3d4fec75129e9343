// Stand-in for UnityEngine.Events.UnityAction / UnityAction<T0> (the engine's event callback delegates).
namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
}
