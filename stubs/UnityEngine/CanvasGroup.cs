// Stand-in for the Unity engine's UnityEngine.CanvasGroup, not the engine: the group's alpha (nothing is drawn).
namespace UnityEngine
{
    public partial class CanvasGroup : Behaviour
    {
        float m_Alpha = 1f;

        public float alpha
        {
            get => m_Alpha;
            set => m_Alpha = value < 0f ? 0f : value > 1f ? 1f : value;
        }
    }
}
