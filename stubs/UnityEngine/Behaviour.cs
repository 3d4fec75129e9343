// Stand-in for the Unity engine's UnityEngine.Behaviour, not the engine: a component that can be enabled and disabled
// (scripts get OnEnable/OnDisable when this changes).
namespace UnityEngine
{
    public partial class Behaviour : Component
    {
        bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (this is MonoBehaviour script) EngineLoop.Refresh(script);
            }
        }

        public bool isActiveAndEnabled =>
            this is MonoBehaviour script ? script.m_Live : m_Enabled && m_GameObject != null && m_GameObject.IsLive;
    }
}
