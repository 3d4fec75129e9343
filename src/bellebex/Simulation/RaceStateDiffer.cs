/*
 * Detects changes in race state between updates. Each Check method compares an incoming value with
 * the last one it stored, stores the new value and returns true only when it differs. The Flag,
 * Leader and Lap properties expose the last stored values.
 */
using System.Collections.Generic;
using BelleBex.Data.Messages;

namespace BelleBex.Simulation
{
    internal sealed class RaceStateDiffer
    {
        private double _lastUpdateVitc;
        private readonly Dictionary<int, MsgRaceStatus.CarStatus.STATE> _lastCarStatus
            = new Dictionary<int, MsgRaceStatus.CarStatus.STATE>();
        private MsgRaceStatus.Flag _lastFlag = MsgRaceStatus.Flag.UNDEFINED;
        /// <summary>
        /// Leader and lap start at -1, so the first check reports a change unless the value is also
        /// -1.
        /// </summary>
        private int _lastLeader = -1;
        private int _lastLap = -1;

        public RaceStateDiffer(double vitc = 0)
        {
            _lastUpdateVitc = vitc;
        }

        /// <summary>
        /// Resets only the time code and per-car states; the flag, leader and lap keep their last
        /// values.
        /// </summary>
        public void Clear()
        {
            _lastUpdateVitc = 0;
            _lastCarStatus.Clear();
        }

        public bool CheckNewVitc(double vitc)
        {
            // Uses exact double comparison, so any different value, even an earlier one, counts as
            // new.
            if (vitc != _lastUpdateVitc)
            {
                _lastUpdateVitc = vitc;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Each car is tracked separately by its ID.
        /// </summary>
        public bool CheckNewCarStatus(int carID, MsgRaceStatus.CarStatus.STATE status)
        {
            MsgRaceStatus.CarStatus.STATE last = MsgRaceStatus.CarStatus.STATE.UNKNOWN;
            _lastCarStatus.TryGetValue(carID, out last);
            if (last != status)
            {
                _lastCarStatus[carID] = status;
                return true;
            }
            return false;
        }

        public bool CheckNewFlag(MsgRaceStatus raceStatus)
        {
            if (_lastFlag != raceStatus.flag)
            {
                _lastFlag = raceStatus.flag;
                return true;
            }
            return false;
        }

        public MsgRaceStatus.Flag Flag
        {
            get { return _lastFlag; }
        }

        public bool CheckNewLeader(IRaceData race)
        {
            // The leader is the car ranked 1 in the race data.
            int leader = race.GetCarIDByRank(1);
            if (_lastLeader != leader)
            {
                _lastLeader = leader;
                return true;
            }
            return false;
        }

        public int Leader
        {
            get { return _lastLeader; }
        }

        public bool CheckNewLap(MsgRaceStatus raceStatus)
        {
            if (raceStatus.lap != _lastLap)
            {
                _lastLap = raceStatus.lap;
                return true;
            }
            return false;
        }

        public int Lap
        {
            get { return _lastLap; }
        }
    }
}
