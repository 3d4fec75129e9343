// Stand-in for UnityEngine.EventSystems.EventTrigger (a component whose entries call their callbacks when the
// UI event of their type reaches the object; EngineHost.Pointer delivers such events here).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public partial class EventTrigger : MonoBehaviour
    {
        [Serializable]
        public partial class TriggerEvent : UnityEvent<BaseEventData>
        {
        }

        [Serializable]
        public partial class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        private List<Entry> _triggers = new List<Entry>();

        public List<Entry> triggers
        {
            get { return _triggers; }
            set { _triggers = value; }
        }

        // Calls the callback of every entry of the given type, as the event system does.
        internal void Execute(EventTriggerType id, BaseEventData eventData)
        {
            foreach (var entry in _triggers.ToArray())
            {
                if (entry.eventID == id && entry.callback != null) entry.callback.Invoke(eventData);
            }
        }
    }
}
