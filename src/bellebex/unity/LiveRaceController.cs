using bellebex.raceview;

namespace bellebex.unity
{
    /// <summary>
    /// Tells whether the live race is on, in which case the race camera has the view.
    /// </summary>
    public class LiveRaceController : SceneSingleton<LiveRaceController>
    {
        public bool RaceIsStarted
        {
            get
            {
                RaceStateMachine stateMachine = RaceStateMachine.Instance;
                return stateMachine != null && stateMachine.State == RaceStateMachine.RaceState.RACE;
            }
        }
    }
}
