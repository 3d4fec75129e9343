/*
 * Holds one snapshot of each car's position and orientation frame with its timestamp, and finds a
 * car's entry by ID through a byte-indexed reverse lookup. ParseMessage decodes the binary layout,
 * swapping the vertical and depth axes into Unity order. It then derives the right-side and
 * heading vectors from the track normal and a flat heading. AddSmoothedCars appends extra entries
 * and rebuilds the lookup, so they can be found by ID like the others.
 */
using System;
using System.Collections.Generic;
using BelleBex.Util;
using UnityEngine;

namespace BelleBex.Data.Messages
{
    public class MsgCarPosition : IMessageBody, ITimestamped
    {
        /// <summary>
        /// Marker values: a vitc of -1 makes a message invalid and a car ID of -1 makes a car
        /// invalid. GetCarPositionByID returns InvalidCarPosition for IDs with no entry.
        /// </summary>
        public static readonly MsgCarPosition InvalidMsgCarPosition = new MsgCarPosition(-1, 0, new CarPosition[0]);
        public static readonly CarPosition InvalidCarPosition = new CarPosition(-1, Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero);

        public readonly double vitc;
        public readonly bool isValid;
        /// <summary>
        /// _carCount starts as the count passed to the constructor, which both parsers set to the
        /// array length; AddSmoothedCars resets it to the new length.
        /// </summary>
        CarPosition[] _carPositions;
        int _carCount;

        /// <summary>
        /// Maps a car ID to an index into _carPositions stored as a byte, with INVALID_LOOKUP
        /// marking absent IDs.
        /// </summary>
        ReverseLookup<CarPosition> carPositionLookup;

        public MsgCarPosition (double vitc, int carCount, CarPosition[] carPositions)
        {
            // Only an exact vitc of -1 marks the message invalid.
            isValid = ! (-1 == vitc);
            this.vitc = vitc;
            _carCount = carCount;
            _carPositions = carPositions;
            carPositionLookup = new ReverseLookup<CarPosition>(carPositions);
            FixLookup();
        }

        public int carCount
        {
            get
            {
                return _carCount;
            }
        }

        public CarPosition[] carPositions
        {
            get
            {
                return _carPositions;
            }
        }

        public CarPosition GetCarPositionByID(int carID)
        {
            // The car ID indexes the lookup directly, and the stored byte is the array index.
            byte lookupResult = carPositionLookup.lookup[carID];
            return lookupResult == ReverseLookup<CarPosition>.INVALID_LOOKUP ?
                InvalidCarPosition : carPositions[lookupResult];
        }

        //This is for the chase cams
        public void AddSmoothedCars (IEnumerable<MsgCarPosition.CarPosition> smoothed)
        {
            // Smoothed cars go after the originals. Because FixLookup writes in array order, a
            // smoothed entry sharing an ID with an original becomes the one GetCarPositionByID
            // returns.
            List<CarPosition> updatedPositions = new List<CarPosition>(carPositions);
            updatedPositions.AddRange(smoothed);
            _carPositions = updatedPositions.ToArray();
            _carCount = carPositions.Length;
            carPositionLookup = new ReverseLookup<CarPosition>(_carPositions);
            FixLookup();
        }

        private void FixLookup()
        {
            // Writes each entry's index under its car ID; when IDs repeat, the later entry wins.
            for (int i = 0; i < carPositions.Length; ++i)
            {
                carPositionLookup.lookup[_carPositions[i].carID] = (byte)i;
            }
        }

        //message is the binary message wholeDataObject index is the place to start reading.
        public static IMessageBody ParseMessage (MessageType type, byte[] message, int index)
        {
            IMessageBody messageBody = null;
            try {
                double doubleTemp = 0.0;
                double vitc = BitConverter.ToDouble (message, index);
                index += 8;
                int carCount = BitConverter.ToInt32 (message, index);
                index += 4;
                // Each car record holds an int id followed by nine doubles.
                if (carCount < 0 || carCount > (message.Length - index) / (4 + 9 * 8)) {
                    throw new ArgumentOutOfRangeException ("carCount", carCount, "Car count exceeds the message payload.");
                }

                CarPosition[] carPositions = new CarPosition[carCount];
                for (int i = 0; i < carCount; ++i) {
                    int carIndex = BitConverter.ToInt32 (message, index);
                    index += 4;

                    //Position
                    Vector3 pos = new Vector3 ();
                    // Position and normal arrive as x, depth, height, so the second and third
                    // values are stored into z and y.
                    doubleTemp = BitConverter.ToDouble (message, index);
                    index += 8;
                    pos.x = (float)doubleTemp;

                    doubleTemp = BitConverter.ToDouble (message, index);
                    index += 8;
                    //Unity Switched Y and Z coords relative to the track editor.
                    pos.z = (float)doubleTemp;

                    doubleTemp = BitConverter.ToDouble (message, index);
                    index += 8;
                    pos.y = (float)doubleTemp;

                    // Norm
                    Vector3 norm = new Vector3 ();
                    // A NaN x is only logged along with the whole message; parsing continues and
                    // the car is kept.
                    if (float.IsNaN (pos.x)) {
                        Debug.Log ("NaN... message: " + message.Join (",") + "  i=" + index);
                    }
                    doubleTemp = BitConverter.ToDouble (message, index);
                    index += 8;
                    norm.x = (float)doubleTemp;

                    doubleTemp = BitConverter.ToDouble (message, index);
                    index += 8;
                    norm.z = (float)doubleTemp;

                    doubleTemp = BitConverter.ToDouble (message, index);
                    index += 8;
                    norm.y = (float)doubleTemp;

                    // Heading
                    Vector3 heading = new Vector3 ();
                    doubleTemp = BitConverter.ToDouble (message, index);
                    index += 8;
                    heading.x = (float)doubleTemp;

                    doubleTemp = BitConverter.ToDouble (message, index);
                    index += 8;
                    heading.z = (float)doubleTemp;

                    // The third heading value is skipped so the index stays aligned with the next
                    // record.
                    doubleTemp = BitConverter.ToDouble (message, index);
                    index += 8;
                    heading.y = 0.0f; // The heading is actually only passed as a 2d vector

                    // Restores unit length after flattening. Unity's Normalize yields zero for a
                    // near-zero vector, which then zeroes the derived vectors.
                    heading.Normalize();

                    Vector3 rightSide = Vector3.Cross (heading, norm);
                    rightSide.Normalize ();
                    rightSide *= -1; // Change orientation so that we get the right hand coordinate system

                    // Crossing rightSide with the normal gives a heading perpendicular to the
                    // normal, so the frame follows the track surface rather than the flat heading.
                    Vector3 nonOrthogonalHeading = Vector3.Cross (rightSide, norm);
                    nonOrthogonalHeading.Normalize ();

                    CarPosition thisCar = new CarPosition(carIndex, pos, norm, rightSide, nonOrthogonalHeading);
                    carPositions[i] = thisCar;

                }
                messageBody = new MsgCarPosition (vitc, carCount, carPositions);
            }
            catch (Exception e) {
                // Any failure, including the count check, is logged and gives a null result, which
                // MessageFactory.Parse queues as a null body.
                Log.Error(e.ToString());
                Log.Error(e.StackTrace);
            }
            return messageBody;
        }

        /// <summary>
        /// Builds a diagnostic line counting cars with ID -1 and cars whose x is NaN, and lists the
        /// NaN cars' IDs, e.g. "Total: 3, Invalid: 0, NaN: 1 -&gt; nans: 24".
        /// </summary>
        public string DataErrorSummary()
        {
            int totalInvalid = 0;
            int totalNaN = 0;
            List<int> blownupIDs = new List<int>();
            foreach (CarPosition car in carPositions)
            {
                if (!car.isValid)
                    ++totalInvalid;
                if(float.IsNaN(car.pos.x))
                {
                    ++totalNaN;
                    blownupIDs.Add(car.carID);
                }
            }
            return "Total: " + carPositions.Length + ", Invalid: " + totalInvalid + ", NaN: " + totalNaN + " -> nans: " + blownupIDs.Join(",");
        }

        /// <summary>
        /// Exposes vitc, in seconds, as the timestamp.
        /// </summary>
        public double Timestamp { get { return vitc; } }


        /// <summary>
        /// One car's frame: a position plus track normal, right-side and heading unit vectors.
        /// isValid is false only for car ID -1.
        /// </summary>
        public struct CarPosition
        {
            public readonly int    carID;
            public readonly Vector3 pos;        /* Car Position */
            public readonly Vector3 norm;       /* Track Normal */
            public readonly Vector3 rightSide;  /* Track Right Side */
            public readonly Vector3 heading;    /* Track Heading */
            public readonly bool isValid;

            public CarPosition(int carID, Vector3 pos, Vector3 norm, Vector3 rightSide, Vector3 heading)
            {
                isValid = !(-1 == carID);
                this.carID = carID;
                this.pos = pos;
                this.norm = norm;
                this.rightSide = rightSide;
                this.heading = heading;
            }
        }
    }
}
