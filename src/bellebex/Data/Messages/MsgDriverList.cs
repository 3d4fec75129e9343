/*
 * Decodes the driver roster from a zero-terminated UTF-8 string in which drivers are separated by
 * "@@" and their fields by "@". Each Driver's cup rank is its position in that string, counting
 * from 1.
 */
using System;

namespace BelleBex.Data.Messages
{
    public struct MsgDriverList : IMessageBody
    {
        public readonly Driver[] drivers;

        public MsgDriverList(Driver[] drivers)
        {
            this.drivers = drivers;
        }

        public static IMessageBody ParseMessage(MessageType type, byte[] message, int index)
        {
            // A zero byte must follow the text; without one, IndexOf returns -1 and GetString
            // throws.
            int end = Array.IndexOf(message, (byte)0, index);
            string text = System.Text.Encoding.UTF8.GetString(message, index, end - index);

            // Example: "7@F1@L1@D1@S1@@12@F2@L2@D2@S2" yields car 7 ranked 1 and car 12 ranked 2.
            // Empty entries from repeated separators are dropped.
            string[] driverDefs = text.Split(new string[] { "@@" }, StringSplitOptions.RemoveEmptyEntries);
            Driver[] drivers = new Driver[driverDefs.Length];
            string[] driverArgs = new string[] { "@" };
            
            int cupRank = 0;
            foreach (string driverDef in driverDefs)
            {
                // Each entry needs at least five fields with a numeric first one, or int.Parse or
                // the indexing throws. Points, start position and make keep their defaults.
                string[] driverProps = driverDef.Split(driverArgs, StringSplitOptions.None);
                drivers[cupRank] = new Driver(int.Parse(driverProps[0]), cupRank + 1, driverProps[1], driverProps[2], driverProps[3], driverProps[4]);
                ++cupRank;
            }

            return new MsgDriverList(drivers);
        }

        public class Driver
        {
            public readonly int carID;
            public readonly string carNum;
            public readonly int cupRank;
            public readonly string firstName;
            public readonly string lastName;
            public readonly string displayName;
            public readonly string scheme;
            public readonly int points;
            public readonly int startPos;
            public readonly string make;

            public Driver(int carID, int cupRank, string firstName, string lastName, string displayName, string scheme, int points = 0, int startPos = 0, string make = "")
            {
                this.carID = carID;
                // carNum is derived from the ID rather than read from the message.
                this.carNum = Simulation.CarBits.Car.IDToString(carID);
                this.cupRank = cupRank;
                this.firstName = firstName;
                this.lastName = lastName;
                this.displayName = displayName;
                this.scheme = scheme;
                this.points = points;
                this.startPos = startPos;
                this.make = make;
            }
            
            /// <summary>
            /// Designates this driver eligible to be a chase member
            /// </summary>
            public bool chase
            {
                // Starts false, and setChase can only turn it on; nothing here turns it off.
                get;
                private set;  // write, but only within the class
            }

            /// <summary>
            /// Sets chase bool to true, indicating this driver is eligible to be a chase member
            /// </summary>
            public void setChase()
            {                
                chase = true;
            }
        }
    }    
}
