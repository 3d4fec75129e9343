// Stand-in for the engine's event system input (EngineHost is the host's part of the engine stand-in; the program
// never calls it): drives a pointer drag and pointer events at a GameObject, as a finger on the screen would.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        /// <summary>
        /// A drag on <paramref name="target"/>: OnBeginDrag in one frame, then <paramref name="moves"/> OnDrag calls, each in
        /// its own frame and moving the pointer by <paramref name="delta"/>, then OnEndDrag in the next frame, carrying the
        /// last move's delta (the finger lifts while still moving). Each event is sent after that frame's scripts ran, with
        /// that frame's Time values, to the active and enabled drag handlers on the target.
        /// </summary>
        public static void Drag(GameObject target, Vector2 delta, int moves, float deltaTime = 1f / 60)
        {
            var data = new PointerEventData();
            RunFrame(deltaTime);
            foreach (var h in Handlers<IBeginDragHandler>(target)) h.OnBeginDrag(data);
            for (int i = 0; i < moves; i++)
            {
                RunFrame(deltaTime);
                data.delta = delta;
                foreach (var h in Handlers<IDragHandler>(target)) h.OnDrag(data);
            }
            RunFrame(deltaTime);
            foreach (var h in Handlers<IEndDragHandler>(target)) h.OnEndDrag(data);
        }

        /// <summary>Sends one pointer event of the given type to the EventTrigger entries on <paramref name="target"/>, now.</summary>
        public static void Pointer(GameObject target, EventTriggerType type)
        {
            var data = new PointerEventData();
            foreach (var trigger in Handlers<EventTrigger>(target)) trigger.Execute(type, data);
        }

        private static List<T> Handlers<T>(GameObject target) where T : class
        {
            var found = new List<T>();
            foreach (var c in target.GetComponents<Component>())
            {
                if (c is Behaviour b && !b.isActiveAndEnabled) continue;
                if (c is T t) found.Add(t);
            }
            return found;
        }
    }
}
