/*
 * Reads a race status record from a BinaryReader: race-wide values, a count, then that many Car
 * entries, each followed by its nested Telemetry, which the Car constructor reads. Flag and status
 * stay raw ints. The fields come in the same sequence MsgRaceStatus parses, with BinaryReader
 * reading little-endian. A record that ends early makes BinaryReader throw, and nothing here
 * catches it.
 */
using System.Collections.Generic;
using System.IO;

namespace BelleBex.Data.Racecast
{
    public class RaceStatusRacecastRecord : RacecastRecord
    {
        public readonly double vitc;
        public readonly int lap;
        public readonly int flag;
        public readonly int cautions;
        public readonly int lastFlagChangeLap;
        public readonly float skyDarkness;
        public readonly List<Car> leaderboard;

        public RaceStatusRacecastRecord(BinaryReader reader)
        {
            vitc = reader.ReadDouble();
            lap = reader.ReadInt32();
            flag = reader.ReadInt32();
            cautions = reader.ReadInt32();
            lastFlagChangeLap = reader.ReadInt32();
            skyDarkness = reader.ReadSingle();

            // The header before the count is 28 bytes. The list is sized from the count, which
            // throws if negative.
            int count = reader.ReadInt32();
            leaderboard = new List<Car>(count);
            for (int i = 0; i < count; ++i)
            {
                // Leaderboard position is the list index, as read; no rank field is stored.
                leaderboard.Add(new Car(reader));
            }
        }

        public class Car
        {
            public readonly int carID;
            public readonly int status;
            public readonly int tolType;
            public readonly double tol;
            public readonly int evt;
            public readonly Telemetry telemetry;

            public Car(BinaryReader reader)
            {
                carID = reader.ReadInt32();
                status = reader.ReadInt32();
                tolType = reader.ReadInt32();
                tol = reader.ReadDouble();
                evt = reader.ReadInt32();
                // Each Car is 24 bytes plus 32 of Telemetry, so 56 bytes per car.
                telemetry = new Telemetry(reader);
            }
        }

        public class Telemetry
        {
            public readonly double mph;
            public readonly int throttle;
            public readonly int brake;
            public readonly int rpm;
            public readonly int fuel;
            public readonly float lapFraction;
            public readonly float steerAngle;

            public Telemetry(BinaryReader reader)
            {
                mph = reader.ReadDouble();
                throttle = reader.ReadInt32();
                brake = reader.ReadInt32();
                rpm = reader.ReadInt32();
                fuel = reader.ReadInt32();
                lapFraction = reader.ReadSingle();
                steerAngle = reader.ReadSingle();
            }
        }
    }
}
