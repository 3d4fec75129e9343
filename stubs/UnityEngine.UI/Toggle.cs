// Stand-in for UnityEngine.UI.Toggle: setting isOn raises onValueChanged only when the value changes.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public partial class Toggle : Selectable
    {
        [Serializable]
        public partial class ToggleEvent : UnityEvent<bool>
        {
        }

        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

        private bool _isOn;

        public bool isOn
        {
            get { return _isOn; }
            set
            {
                if (_isOn == value) return;
                _isOn = value;
                onValueChanged.Invoke(value);
            }
        }

        /// <summary>
        /// This stub only stores the value, while Unity also updates the toggle group and the
        /// checkmark graphic.
        /// </summary>
        public void SetIsOnWithoutNotify(bool value) { _isOn = value; }
    }
}
