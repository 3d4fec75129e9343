// Stand-in for the Unity engine's UnityEngine.Time, not the engine: the clock, advanced by EngineHost frames.
namespace UnityEngine
{
    public partial class Time
    {
        internal static double s_Time;
        internal static double s_UnscaledTime;
        static float s_DeltaTime;
        static int s_FrameCount;
        static float s_TimeScale = 1f;

        public static float time => (float)s_Time;
        public static float deltaTime => s_DeltaTime;
        public static float unscaledTime => (float)s_UnscaledTime;
        public static int frameCount => s_FrameCount;

        public static float timeScale
        {
            get => s_TimeScale;
            set => s_TimeScale = value < 0f ? 0f : value;
        }

        internal static void Advance(float delta)
        {
            s_FrameCount++;
            s_UnscaledTime += delta;
            // Unlike Unity, deltaTime is not capped by Time.maximumDeltaTime, so a long frame
            // counts in full.
            s_DeltaTime = delta * s_TimeScale;
            s_Time += s_DeltaTime;
        }

        internal static void Reset()
        {
            s_Time = s_UnscaledTime = 0;
            s_DeltaTime = 0f;
            s_FrameCount = 0;
            s_TimeScale = 1f;
        }
    }
}
