// Stand-in for the Unity engine's UnityEngine.Screen, not the engine: a fixed-size screen (1920x1080 unless set).
namespace UnityEngine
{
    public partial class Screen
    {
        static int s_Width = 1920;
        static int s_Height = 1080;

        public static int width => s_Width;

        public static int height => s_Height;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            s_Width = width;
            s_Height = height;
        }

        internal static void Reset() => SetResolution(1920, 1080, true);
    }
}
