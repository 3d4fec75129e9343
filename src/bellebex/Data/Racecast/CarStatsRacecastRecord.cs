/*
 * Reads a car stats record from a BinaryReader: a count, then that many Car entries, each an int
 * id and two doubles, 20 bytes each, read in field order.
 */
using System.IO;

namespace BelleBex.Data.Racecast
{
    public class CarStatsRacecastRecord : RacecastRecord
    {
        public readonly Car[] cars;

        public CarStatsRacecastRecord(BinaryReader reader)
        {
            // A negative count makes the array allocation throw.
            cars = new Car[reader.ReadInt32()];
            for (int i = 0; i < cars.Length; ++i)
            {
                cars[i] = new Car(reader);
            }
        }

        public class Car
        {
            public readonly int carID;
            public readonly double topSpeed;
            public readonly double averageSpeed;

            public Car(BinaryReader reader)
            {
                carID = reader.ReadInt32();
                topSpeed = reader.ReadDouble();
                averageSpeed = reader.ReadDouble();
            }
        }
    }
}
