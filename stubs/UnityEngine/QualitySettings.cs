// Stand-in for the Unity engine's UnityEngine.QualitySettings, not the engine: the six classic quality levels.
namespace UnityEngine
{
    public partial class QualitySettings
    {
        const int DefaultLevel = 3;
        static readonly string[] s_Names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
        static int s_Level = DefaultLevel;

        public static string[] names => (string[])s_Names.Clone();

        public static int GetQualityLevel() => s_Level;

        /// <summary>
        /// Ignores applyExpensiveChanges, which in Unity decides whether costly changes like
        /// anti-aliasing apply at once.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            if (index < 0) index = 0;
            if (index >= s_Names.Length) index = s_Names.Length - 1;
            s_Level = index;
        }

        public static void IncreaseLevel(bool applyExpensiveChanges) => SetQualityLevel(s_Level + 1, applyExpensiveChanges);

        public static void DecreaseLevel(bool applyExpensiveChanges) => SetQualityLevel(s_Level - 1, applyExpensiveChanges);

        internal static void Reset() => s_Level = DefaultLevel;
    }
}
