// Stand-in for UnityEngine.UI.GridLayoutGroup: keeps its cell size (default 100 x 100 as in the engine).
namespace UnityEngine.UI
{
    public partial class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
    }
}
