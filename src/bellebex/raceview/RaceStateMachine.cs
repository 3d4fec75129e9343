using UnityEngine;

using BelleBex.Data.Messages;
using bellebex.app;
using bellebex.unity;

namespace bellebex.raceview
{
    /// <summary>
    /// Follows the live race each frame: RACE while the race connection's race is live and its
    /// latest race status has no checkered flag, NONE otherwise (no connection, no status yet, the
    /// race finished or was ended).
    /// </summary>
    public class RaceStateMachine : SceneSingleton<RaceStateMachine>
    {
        public enum RaceState { NONE, RACE }

        public delegate void StateChangedHandler(RaceState old_state, RaceState new_state);
        public event StateChangedHandler StateChanged;

        private RaceState _state = RaceState.NONE;

        public RaceState State { get { return _state; } }

        private void Update()
        {
            var connection = AppServices.Instance != null ? AppServices.Instance.Get<RaceDataConnectionState>(false) : null;
            var race = connection != null ? connection.race : null;
            var status = race != null && race.IsLive ? race.NonInterpolatedRaceStatus : null;
            var state = (status != null && status.flag != MsgRaceStatus.Flag.CHECKERED) ? RaceState.RACE : RaceState.NONE;
            if (state != _state)
            {
                var old_state = _state;
                _state = state;
                if (StateChanged != null)
                {
                    StateChanged(old_state, state);
                }
            }
        }
    }
}
