/*
 * Read-only view of race state that callers query per car: position, status, stats and lap info,
 * plus rank lookups in both directions. It also exposes the driver table and a settable selected
 * driver, with an event for selection changes. A second event signals a new non-interpolated race
 * status.
 */
using System;
using System.Collections.Generic;

using BelleBex.Data.Messages;
using BelleBex.Data.Racecast;

namespace BelleBex.Simulation
{
    public interface IRaceData
    {
        double Vitc { get; }

        int GetCarIDByRank(int oneBasedRank);
        int GetRankForCarId(int carId);
        MsgCarPosition.CarPosition GetCarPosition(int carID);
        MsgRaceStatus.CarStatus GetCarRaceStatus(int carID);
        CarStatsRacecastRecord.Car GetCarStats(int carID);
        LapInfoRacecastRecord.Car GetCarLapInfo(int carID);

        MsgRaceStatus NonInterpolatedRaceStatus { get; }
        event Action<MsgRaceStatus> OnUpdatedNonInterpolatedRaceStatus;

        CupInfoRacecastRecord GetCupInfo();

        Dictionary<int, MsgDriverList.Driver> Drivers { get; }        
        event Action<int> SelectedDriverChanged;
        int SelectedDriverID { get; set; }
        
        int NumLaps { get; }
        bool IsLive { get; }
        float BufferMS { get; }
        string FeedAddress { get; }
    }

}
