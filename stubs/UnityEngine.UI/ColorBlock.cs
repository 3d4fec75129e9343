// Stand-in for UnityEngine.UI.ColorBlock (the tint colours of a Selectable's states), with the engine's defaults.
namespace UnityEngine.UI
{
    public partial struct ColorBlock
    {
        public Color normalColor { get; set; }
        public Color disabledColor { get; set; }

        public static ColorBlock defaultColorBlock => new ColorBlock
        {
            normalColor = new Color(1f, 1f, 1f, 1f),
            disabledColor = new Color(0.78431374f, 0.78431374f, 0.78431374f, 0.5f)
        };
    }
}
