// Stand-in for UnityEngine.UI.Button: a click is `onClick.Invoke()` (nothing taps the screen here).
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public partial class Button : Selectable
    {
        [Serializable]
        public partial class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }
}
