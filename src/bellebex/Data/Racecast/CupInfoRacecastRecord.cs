/*
 * Reads a cup info record, a count followed by that many 8-byte Car entries of id and points, and
 * answers lookups by car id over the array.
 */
using System.IO;

namespace BelleBex.Data.Racecast
{
    public class CupInfoRacecastRecord : RacecastRecord
    {
        public readonly Car[] cars;

        public CupInfoRacecastRecord(BinaryReader reader)
        {
            // A count of 0 gives an empty array, so every lookup returns null.
            cars = new Car[reader.ReadInt32()];
            for (int i = 0; i < cars.Length; ++i)
            {
                cars[i] = new Car(reader);
            }
        }

        /// <summary>
        /// Null when the car is not in the cup standings.
        /// </summary>
        public Car GetCarByID(int carID)
        {
            // Linear scan in read order; with duplicate ids the first entry wins.
            foreach (Car car in cars)
            {
                if (car.carID == carID)
                {
                    return car;
                }
            }
            return null;
        }

        public class Car
        {
            public readonly int carID;
            public readonly int points;

            public Car(BinaryReader reader)
            {
                carID = reader.ReadInt32();
                points = reader.ReadInt32();
            }
        }
    }
}
