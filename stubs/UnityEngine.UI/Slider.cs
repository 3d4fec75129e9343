// Stand-in for UnityEngine.UI.Slider: value clamped to minValue..maxValue, onValueChanged raised on a change.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public partial class Slider : Selectable
    {
        [Serializable]
        public partial class SliderEvent : UnityEvent<float>
        {
        }

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        /// <summary>
        /// Changing either limit here leaves value as it is, even outside the new range, unlike
        /// Unity, which re-clamps value when a limit changes.
        /// </summary>
        public float minValue { get; set; } = 0f;
        public float maxValue { get; set; } = 1f;

        private float _value;

        public float value
        {
            get { return _value; }
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (_value == v) return;
                _value = v;
                onValueChanged.Invoke(v);
            }
        }
    }
}
