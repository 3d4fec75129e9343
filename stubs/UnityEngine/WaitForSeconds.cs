// Stand-in for the Unity engine's UnityEngine.WaitForSeconds, not the engine: a coroutine yielding it resumes
// at the first frame at least `seconds` of scaled time later.
namespace UnityEngine
{
    public sealed partial class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
}
