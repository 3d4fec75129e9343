/*
 * Turns one binary race status payload into an immutable snapshot: race-wide values plus one
 * CarStatus per car, ranked by its order in the payload. ParseMessage reads the fields in sequence
 * with BitConverter, moving index forward by each field's size, and hands them to the constructor;
 * a failure anywhere is logged and yields null. GetCarStatusByID searches the snapshot and returns
 * the InvalidCarStatus sentinel instead of null, since CarStatus is a struct. Timestamp exposes
 * vitc as the ITimestamped time.
 */
using System;
using BelleBex.Util;

namespace BelleBex.Data.Messages
{
    public class MsgRaceStatus : IMessageBody, ITimestamped
    {
        /// <summary>
        /// Car id -1 makes isValid false, so callers test isValid on a lookup result to tell that a
        /// car is missing.
        /// </summary>
        public static readonly CarStatus InvalidCarStatus = new CarStatus(-1, 0, CarStatus.STATE.UNKNOWN, CarStatus.TOL_TIME, 0, 0, 0, 0, 0, 0, 0, 0, 0);

        public readonly double vitc;
        public readonly int lap;
        public readonly Flag flag;
        public readonly int numberCautions;
        public readonly int lastFlagChangeLap;
        public readonly int numberOfCars;
        public readonly float sunsetValue;
        public readonly double clock;
        CarStatus[] _carData;

        public MsgRaceStatus(double vitc, int currentLapNumber, Flag flagState, int cautionCount, int cautionStartLap, int carCount, float backgroundLighting, double backgroundDataAge, CarStatus[] carStatus)
        {
            this.vitc = vitc;
            lap = currentLapNumber;
            flag = flagState;
            numberCautions = cautionCount;
            lastFlagChangeLap = cautionStartLap;
            numberOfCars = carCount;
            sunsetValue = backgroundLighting;
            // ParseMessage passes NaN here, so parsed statuses carry no clock value.
            clock = backgroundDataAge;
            // Interpolated statuses carry no cars.
            _carData = carStatus ?? new CarStatus[0];
        }

        public CarStatus[] carData
        {
            get
            {
                return _carData;
            }
        }

        /// <summary>
        /// Linear scan in rank order; with duplicate ids the first, best-ranked entry wins, and no
        /// match or an empty list gives InvalidCarStatus.
        /// </summary>
        public CarStatus GetCarStatusByID(int carID)
        {
            foreach (CarStatus car in _carData)
            {
                if (car.carID == carID)
                {
                    return car;
                }
            }
            return InvalidCarStatus;
        }

        public double Timestamp { get { return vitc; } }

        //message is the binary message wholeDataObject index is the place to start reading.
        //Payload: double vitc (s), int lap, int flag, int cautions, int lastFlagChangeLap,
        //float sunsetValue, int carCount, then per car: int carID, int status, int tolType,
        //double tol (s, or laps), int evt, double speed, int throttle, int brake, int rpm,
        //int fuel, float lapFraction, float steerAngle. Rank is the order of the cars.
        public static IMessageBody ParseMessage (MessageType type, byte[] message, int index)
        {
            // Stays null when any read fails, for example when the array ends before the last
            // field: BitConverter throws, the catch logs, and the caller receives null.
            IMessageBody messageBody = null;
            try {
                // BitConverter reads in the machine's byte order. The header takes 32 bytes: one
                // double and six 4-byte values.
                double vitc = BitConverter.ToDouble (message, index);
                index += 8;
                int lap = BitConverter.ToInt32 (message, index);
                index += 4;
                int flag = BitConverter.ToInt32 (message, index);
                index += 4;
                int cautions = BitConverter.ToInt32 (message, index);
                index += 4;
                int lastFlagChangeLap = BitConverter.ToInt32 (message, index);
                index += 4;
                float sunsetValue = BitConverter.ToSingle (message, index);
                index += 4;
                // carCount comes after sunsetValue here, though the constructor takes it before
                // the lighting value. A negative count makes the array allocation throw, which
                // ends as null.
                int carCount = BitConverter.ToInt32 (message, index);
                index += 4;

                CarStatus[] cars = new CarStatus[carCount];
                // Each car takes 56 bytes, so three cars need 32 + 3 × 56 = 200 bytes from index
                // onward.
                for (int i = 0; i < carCount; ++i) {
                    int carID = BitConverter.ToInt32 (message, index);
                    index += 4;
                    int status = BitConverter.ToInt32 (message, index);
                    index += 4;
                    int tolType = BitConverter.ToInt32 (message, index);
                    index += 4;
                    double tol = BitConverter.ToDouble (message, index);
                    index += 8;
                    int evt = BitConverter.ToInt32 (message, index);
                    index += 4;
                    double speed = BitConverter.ToDouble (message, index);
                    index += 8;
                    int throttle = BitConverter.ToInt32 (message, index);
                    index += 4;
                    int brake = BitConverter.ToInt32 (message, index);
                    index += 4;
                    int rpm = BitConverter.ToInt32 (message, index);
                    index += 4;
                    int fuel = BitConverter.ToInt32 (message, index);
                    index += 4;
                    float lapFraction = BitConverter.ToSingle (message, index);
                    index += 4;
                    float steerAngle = BitConverter.ToSingle (message, index);
                    index += 4;

                    // Rank is the 1-based loop position, so the first car read gets rank 1. The
                    // status int is cast without a check, so an unlisted value passes through as
                    // its number.
                    cars[i] = new CarStatus(carID, i + 1, (CarStatus.STATE)status, tolType, tol, evt, speed, throttle, brake, rpm, fuel, lapFraction, steerAngle);
                }
                // numberOfCars equals cars.Length here, since the array was sized from the same
                // count.
                messageBody = new MsgRaceStatus (vitc, lap, (Flag)flag, cautions, lastFlagChangeLap, carCount, sunsetValue, double.NaN, cars);
            }
            catch (Exception e) {
                Log.Error(e.ToString());
                Log.Error(e.StackTrace);
            }
            return messageBody;
        }

        /// <summary>
        /// ParseMessage casts the raw int to this enum, so a value not listed here is kept as its
        /// number.
        /// </summary>
        public enum Flag
        {
            UNDEFINED = 0,
            GREEN = 1,
            YELLOW = 2,
            WHITE = 4,
            CHECKERED = 5
        }

        public struct CarStatus
        {
            public const int MIN_FUEL = 0;
            public const int MAX_FUEL = 100;

            // tolType: tol is a time behind the leader (s), or a number of laps behind.
            public const int TOL_TIME = 0;
            public const int TOL_LAPS = 1;

            public enum STATE
            {
                UNKNOWN = 0,
                RUNNING = 1,
                PIT = 2
            }

            public readonly int carID;
            public readonly int rank;
            public readonly STATE status;
            public readonly int tolType;
            public readonly double tol;
            public readonly int evt;
            public readonly double speed;
            public readonly int throttle;
            public readonly int brake;
            public readonly int rpm;
            public readonly int fuel;
            public readonly float lapfraction;
            public readonly float steerAngle;
            public readonly bool isValid;

            /// <summary>
            /// isValid is derived, not passed in: only car number -1 makes it false, as in
            /// InvalidCarStatus.
            /// </summary>
            public CarStatus(int carNumber, int position, STATE carStatus, int timeType, double timeToEvent, int evt, double speedMph, int acceleratorPosition, int brakePosition, int rpm, int fuelLevel, float circleDistance, float steeringAngle)
            {
                isValid = !(-1 == carNumber);
                carID = carNumber;
                rank = position;
                status = carStatus;
                tolType = timeType;
                tol = timeToEvent;
                this.evt = evt;
                speed = speedMph;
                throttle = acceleratorPosition;
                brake = brakePosition;
                this.rpm = rpm;
                fuel = fuelLevel;
                lapfraction = circleDistance;
                steerAngle = steeringAngle;
            }

            /// <summary>
            /// Laps behind the leader; 0 on the lead lap.
            /// </summary>
            public int LapsOffLeader
            {
                // Math.Round rounds halves to even, so a tol of 2.4 gives 2, 2.6 gives 3 and 2.5
                // gives 2. With TOL_TIME the result is 0 whatever tol holds.
                get { return tolType == TOL_LAPS ? (int)Math.Round(tol) : 0; }
            }
        }
    }
}
