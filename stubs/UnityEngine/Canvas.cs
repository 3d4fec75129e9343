// Stand-in for the Unity engine's UnityEngine.Canvas, not the engine: its settings only (nothing is drawn).
namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public partial class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; } = RenderMode.ScreenSpaceOverlay;
        public int sortingOrder { get; set; }
    }
}
