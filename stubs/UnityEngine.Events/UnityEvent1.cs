// Stand-in for UnityEngine.Events.UnityEvent<T0> (the engine's event with one argument, meant to be
// subclassed): runtime listeners only, called in the order they were added.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public partial class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> _calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { _calls.Add(call); }

        public void Invoke(T0 arg0)
        {
            foreach (var call in _calls.ToArray()) call(arg0);
        }
    }
}
