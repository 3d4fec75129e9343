using System.IO;

namespace BelleBex.Data.Racecast
{
    /// <summary>
    /// A record of the racecast feed. The framing and the layout are the feed's own:
    ///
    /// Framing (RacecastRecordAssembler): each record is sent as an int32 byte count followed by
    /// that many record bytes. Over a websocket the same framed bytes travel as binary frames.
    ///
    /// Record layout, all little-endian (int = int32, float = 32 bit, double = 64 bit):
    ///   byte type code, then the fields of that type:
    ///   1 race status:  double vitc (ms), int lap, int flag, int cautions, int lastFlagChangeLap,
    ///                   float skyDarkness, int car count, then per car in leaderboard order:
    ///                   int carID, int status, int tolType, double tol (ms behind the leader, or
    ///                   laps behind x 1000 when tolType is laps), int evt, double mph,
    ///                   int throttle, int brake, int rpm, int fuel, float lapFraction,
    ///                   float steerAngle (degrees, 64 is straight ahead)
    ///   2 car position: double vitc (ms), int car count, then per car: int carID, double x,
    ///                   double y, double z (up), double xRadians, double yRadians, double hRadians
    ///   3 car stats:    int car count, then per car: int carID, double topSpeed, double averageSpeed
    ///   4 lap info:     int car count, then per car: int carID, double lastLapTime (s)
    ///   5 cup info:     int car count, then per car: int carID, int points
    /// Any other type code is an unknown record.
    /// </summary>
    public abstract class RacecastRecord
    {
        public const byte RACE_STATUS = 1;
        public const byte CAR_POSITION = 2;
        public const byte CAR_STATS = 3;
        public const byte LAP_INFO = 4;
        public const byte CUP_INFO = 5;

        /// <summary>
        /// Reads one record; returns null for an unknown type code.
        /// </summary>
        public static RacecastRecord Deserialize(BinaryReader reader)
        {
            switch (reader.ReadByte())
            {
                case RACE_STATUS:
                    return new RaceStatusRacecastRecord(reader);
                case CAR_POSITION:
                    return new CarPositionRacecastRecord(reader);
                case CAR_STATS:
                    return new CarStatsRacecastRecord(reader);
                case LAP_INFO:
                    return new LapInfoRacecastRecord(reader);
                case CUP_INFO:
                    return new CupInfoRacecastRecord(reader);
                default:
                    return null;
            }
        }
    }
}
