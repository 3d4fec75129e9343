/*
 * Reads a lap info record: a count, then that many Car entries, each an int id and a double lap
 * time, 12 bytes each, read in field order.
 */
using System.IO;

namespace BelleBex.Data.Racecast
{
    public class LapInfoRacecastRecord : RacecastRecord
    {
        public readonly Car[] cars;

        public LapInfoRacecastRecord(BinaryReader reader)
        {
            cars = new Car[reader.ReadInt32()];
            for (int i = 0; i < cars.Length; ++i)
            {
                cars[i] = new Car(reader);
            }
        }

        public class Car
        {
            public readonly int carID;
            public readonly double lastLapTime;

            public Car(BinaryReader reader)
            {
                carID = reader.ReadInt32();
                lastLapTime = reader.ReadDouble();
            }
        }
    }
}
