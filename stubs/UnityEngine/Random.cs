// Stand-in for the Unity engine's UnityEngine.Random, not the engine: random numbers from System.Random.
namespace UnityEngine
{
    public sealed partial class Random
    {
        static readonly System.Random s_Random = new System.Random();

        // min inclusive, max exclusive; min when max <= min.
        public static int Range(int minInclusive, int maxExclusive) =>
            maxExclusive <= minInclusive ? minInclusive : s_Random.Next(minInclusive, maxExclusive);

        // Both ends inclusive.
        public static float Range(float minInclusive, float maxInclusive) =>
            minInclusive + (maxInclusive - minInclusive) * (float)(s_Random.Next(0, (1 << 24) + 1) / (double)(1 << 24));
    }
}
