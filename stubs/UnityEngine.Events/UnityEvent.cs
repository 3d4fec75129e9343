// Stand-in for UnityEngine.Events.UnityEvent (the engine's persistent/runtime event with no argument):
// runtime listeners only, called in the order they were added.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public partial class UnityEvent
    {
        private readonly List<UnityAction> _calls = new List<UnityAction>();

        public void AddListener(UnityAction call) { _calls.Add(call); }

        public void Invoke()
        {
            // a copy, so a listener may add or remove listeners while the event runs
            foreach (var call in _calls.ToArray()) call();
        }
    }
}
