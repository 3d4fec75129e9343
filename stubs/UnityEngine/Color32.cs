// Stand-in for UnityEngine.Color32 (the engine's RGBA byte colour struct): only the members the program uses.
namespace UnityEngine
{
    public partial struct Color32
    {
        public byte r;
        public byte g;
        public byte b;
        public byte a;

        public override string ToString() => $"RGBA({r}, {g}, {b}, {a})";
    }
}
