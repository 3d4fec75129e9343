using System;
using System.Collections.Generic;

using BelleBex.Data;
using BelleBex.Data.Messages;
using BelleBex.Data.Racecast;
using BelleBex.Simulation.CarBits;

namespace BelleBex.Simulation
{
    /// <summary>
    /// The live race model: listens to a DataStream, keeps the drivers, the race statuses, the car
    /// positions and the latest racecast records, and plays the race back BufferMS behind the feed
    /// so car statuses can be interpolated between the two buffered statuses around Vitc.
    /// Update must be called once per frame.
    /// </summary>
    public class Race : IRaceData
    {
        private const float BUFFER_MS = 2000f;

        private readonly DataStream _stream;
        private readonly string _feedAddress;

        private readonly TimeKeeper _timeKeeper = new TimeKeeper();
        private MessageBuffer<MsgRaceStatus> _raceStatuses = new MessageBuffer<MsgRaceStatus>();
        private MessageBuffer<MsgCarPosition> _carPositions = new MessageBuffer<MsgCarPosition>();

        private readonly Dictionary<int, MsgDriverList.Driver> _drivers = new Dictionary<int, MsgDriverList.Driver>();
        private readonly Dictionary<int, CarStatsRacecastRecord.Car> _carStats = new Dictionary<int, CarStatsRacecastRecord.Car>();
        private readonly Dictionary<int, LapInfoRacecastRecord.Car> _lapInfo = new Dictionary<int, LapInfoRacecastRecord.Car>();
        private CupInfoRacecastRecord _cupInfo;

        private MsgRaceStatus _lastRaceStatus;
        private int _selectedDriverID = -1;
        private bool _ended;

        public event Action<MsgRaceStatus> OnUpdatedNonInterpolatedRaceStatus = s => { };
        public event Action<int> SelectedDriverChanged = id => { };

        public Race(DataStream stream, string feedAddress)
        {
            _stream = stream;
            _feedAddress = feedAddress;

            _stream.DriverList += OnDriverList;
            _stream.RaceStatus += OnRaceStatus;
            _stream.CarPosition += OnCarPosition;
            _stream.Racecast += OnRacecast;
        }

        public void Shutdown()
        {
            _stream.DriverList -= OnDriverList;
            _stream.RaceStatus -= OnRaceStatus;
            _stream.CarPosition -= OnCarPosition;
            _stream.Racecast -= OnRacecast;
        }

        /// <summary>
        /// Advances the playback time and drops the buffered messages it has passed.
        /// </summary>
        public void Update()
        {
            _timeKeeper.Update();
            _raceStatuses.SyncTo(Vitc);
            _carPositions.SyncTo(Vitc);
        }

        public double Vitc { get { return _timeKeeper.Vitc; } }

        public int NumLaps { get { return _lastRaceStatus != null ? _lastRaceStatus.lap : 0; } }

        public bool IsLive { get { return !_ended; } }

        public float BufferMS { get { return BUFFER_MS; } }

        public string FeedAddress { get { return _feedAddress; } }

        public MsgRaceStatus NonInterpolatedRaceStatus { get { return _lastRaceStatus; } }

        public Dictionary<int, MsgDriverList.Driver> Drivers { get { return _drivers; } }

        public int SelectedDriverID
        {
            get { return _selectedDriverID; }
            set
            {
                if (_selectedDriverID != value)
                {
                    _selectedDriverID = value;
                    SelectedDriverChanged(value);
                }
            }
        }

        /// <summary>
        /// Ranks come from the latest race status; -1 when no car holds the rank.
        /// </summary>
        public int GetCarIDByRank(int oneBasedRank)
        {
            if (_lastRaceStatus != null && _lastRaceStatus.carData != null)
            {
                foreach (var car in _lastRaceStatus.carData)
                {
                    if (car.rank == oneBasedRank)
                    {
                        return car.carID;
                    }
                }
            }
            return -1;
        }

        public int GetRankForCarId(int carId)
        {
            if (_lastRaceStatus == null)
            {
                return -1;
            }
            var car = _lastRaceStatus.GetCarStatusByID(carId);
            return car.isValid ? car.rank : -1;
        }

        /// <summary>
        /// The car's status at Vitc, blended between the buffered statuses around it; invalid
        /// while the buffer does not span Vitc.
        /// </summary>
        public MsgRaceStatus.CarStatus GetCarRaceStatus(int carID)
        {
            return InterpolatorRaceStatus.GetCarStatus(_raceStatuses, Vitc, carID);
        }

        /// <summary>
        /// The car's position at Vitc, its location blended between the buffered positions around
        /// it; invalid while the buffer does not span Vitc.
        /// </summary>
        public MsgCarPosition.CarPosition GetCarPosition(int carID)
        {
            if (!_carPositions.HasTime(Vitc))
            {
                return MsgCarPosition.InvalidCarPosition;
            }
            var first = _carPositions.Pre.GetCarPositionByID(carID);
            var second = _carPositions.Post.GetCarPositionByID(carID);
            if (!first.isValid || !second.isValid)
            {
                return MsgCarPosition.InvalidCarPosition;
            }
            double gap = _carPositions.Post.Timestamp - _carPositions.Pre.Timestamp;
            float ratio = gap > 0 ? (float)((Vitc - _carPositions.Pre.Timestamp) / gap) : 0f;
            return new MsgCarPosition.CarPosition(carID, first.pos + (second.pos - first.pos) * ratio, first.norm, first.rightSide, first.heading);
        }

        public CarStatsRacecastRecord.Car GetCarStats(int carID)
        {
            CarStatsRacecastRecord.Car car;
            return _carStats.TryGetValue(carID, out car) ? car : null;
        }

        public LapInfoRacecastRecord.Car GetCarLapInfo(int carID)
        {
            LapInfoRacecastRecord.Car car;
            return _lapInfo.TryGetValue(carID, out car) ? car : null;
        }

        public CupInfoRacecastRecord GetCupInfo()
        {
            return _cupInfo;
        }

        /// <summary>
        /// Matches the CarIDToDriver delegate; null for a car not in the driver list.
        /// </summary>
        public MsgDriverList.Driver CarIDToDriver(int carID)
        {
            MsgDriverList.Driver driver;
            return _drivers.TryGetValue(carID, out driver) ? driver : null;
        }

        public void ForceEndRace()
        {
            _ended = true;
            _timeKeeper.MarkEndOfEvent();
        }

        private void OnDriverList(MsgDriverList list)
        {
            _drivers.Clear();
            foreach (var driver in list.drivers)
            {
                _drivers[driver.carID] = driver;
            }
        }

        private void OnRaceStatus(MsgRaceStatus status)
        {
            // A status older than the newest buffered one means the feed started over.
            if (status.Timestamp < _raceStatuses.NewestTime)
            {
                _raceStatuses = new MessageBuffer<MsgRaceStatus>();
                _carPositions = new MessageBuffer<MsgCarPosition>();
                _timeKeeper.Reset();
            }
            _raceStatuses.Add(status);
            _lastRaceStatus = status;

            // Playback starts BufferMS behind the first status and is set back to BufferMS behind
            // the newest whenever it runs ahead of it or more than two buffers behind it.
            double buffer = BUFFER_MS / 1000.0;
            if (_raceStatuses.Count == 1 || Vitc > status.Timestamp || Vitc < status.Timestamp - 2 * buffer)
            {
                _timeKeeper.Play(status.Timestamp - buffer);
            }
            OnUpdatedNonInterpolatedRaceStatus(status);
        }

        private void OnCarPosition(MsgCarPosition position)
        {
            if (position.Timestamp < _carPositions.NewestTime)
            {
                _carPositions = new MessageBuffer<MsgCarPosition>();
            }
            _carPositions.Add(position);
        }

        private void OnRacecast(MsgRacecast racecast)
        {
            var stats = racecast.rec as CarStatsRacecastRecord;
            if (stats != null)
            {
                foreach (var car in stats.cars)
                {
                    _carStats[car.carID] = car;
                }
            }
            var lapInfo = racecast.rec as LapInfoRacecastRecord;
            if (lapInfo != null)
            {
                foreach (var car in lapInfo.cars)
                {
                    _lapInfo[car.carID] = car;
                }
            }
            var cupInfo = racecast.rec as CupInfoRacecastRecord;
            if (cupInfo != null)
            {
                _cupInfo = cupInfo;
            }
        }
    }
}
