/*
 * Reads one car position record from a BinaryReader placed just after its type code: a timestamp,
 * a car count, then that many Car entries, each read field by field in declaration order. The
 * reader is left at the end of the record.
 */
using System.IO;

namespace BelleBex.Data.Racecast
{
    public class CarPositionRacecastRecord : RacecastRecord
    {
        public readonly double vitc;
        public readonly Car[] cars;

        public CarPositionRacecastRecord(BinaryReader reader)
        {
            vitc = reader.ReadDouble();
            // Each Car takes 52 bytes: one int and six doubles.
            cars = new Car[reader.ReadInt32()];
            for (int i = 0; i < cars.Length; ++i)
            {
                cars[i] = new Car(reader);
            }
        }

        public class Car
        {
            public readonly int carID;
            public readonly double x;
            public readonly double y;
            public readonly double z;
            public readonly double xRadians;
            public readonly double yRadians;
            public readonly double hRadians;

            public Car(BinaryReader reader)
            {
                carID = reader.ReadInt32();
                x = reader.ReadDouble();
                y = reader.ReadDouble();
                z = reader.ReadDouble();
                xRadians = reader.ReadDouble();
                yRadians = reader.ReadDouble();
                hRadians = reader.ReadDouble();
            }
        }
    }
}
