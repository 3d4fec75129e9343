/*
 * Decodes a car's pit-stop timing from ten consecutive native-order 32-bit integers (40 bytes): a
 * car ID, seven timing values, a tire value and a flags value. PitInfo divides the seven timing
 * values by ten and keeps tires and flags as sent.
 */
using System;

namespace BelleBex.Data.Messages
{
    public struct MsgExtendedPit : IMessageBody
    {
        public readonly int carID;
        public readonly PitInfo pitInfo;
        
        public MsgExtendedPit(int carID, PitInfo pitInfo)
        {
            this.carID = carID;
            this.pitInfo = pitInfo;
        }

        public static IMessageBody ParseMessage (MessageType type, byte[] message, int index)
        {
            // The car ID stays on the message, not in PitInfo.
            int carID = BitConverter.ToInt32(message, index);
            index += 4;
            int toStop = BitConverter.ToInt32(message, index);
            index += 4;
            int toLeftJackUp = BitConverter.ToInt32(message, index);
            index += 4;
            int toLeftJackDn = BitConverter.ToInt32(message, index);
            index += 4;
            int toRightJackUp = BitConverter.ToInt32(message, index);
            index += 4;
            int toRightJackDn = BitConverter.ToInt32(message, index);
            index += 4;
            int toRestart = BitConverter.ToInt32(message, index);
            index += 4;
            int toExit = BitConverter.ToInt32(message, index);
            index += 4;
            int tires = BitConverter.ToInt32(message, index);
            index += 4;
            int flags = BitConverter.ToInt32(message, index);
            index += 4;
            // Argument order must match PitInfo's constructor, which takes the values in read
            // order.
            PitInfo pitInfo = new PitInfo(toStop, toLeftJackUp, toLeftJackDn, toRightJackUp, toRightJackDn, toRestart, toExit, tires, flags);
            return new MsgExtendedPit(carID, pitInfo);
        }
        
    }
    
    public class PitInfo
    {
        public readonly float toStop;
        public readonly float toLeftJackUp;
        public readonly float toLeftJackDn;
        public readonly float toRightJackUp;
        public readonly float toRightJackDn;
        public readonly float toRestart;
        public readonly float toExit;
        public readonly int tires;
        public readonly int flags;

        /// <summary>
        /// Example: a raw toStop of 125 becomes 12.5. Dividing by 10.0f makes the result a float,
        /// so odd values keep their fraction instead of being truncated.
        /// </summary>
        public PitInfo(int toStop, int toLeftJackUp, int toLeftJackDn, int toRightJackUp, int toRightJackDn, int toRestart, int toExit, int tires, int flags)
        {
            this.toStop = toStop / 10.0f;
            this.toLeftJackUp = toLeftJackUp / 10.0f;
            this.toLeftJackDn = toLeftJackDn / 10.0f;
            this.toRightJackUp = toRightJackUp / 10.0f;
            this.toRightJackDn = toRightJackDn / 10.0f;
            this.toRestart = toRestart / 10.0f;
            this.toExit = toExit / 10.0f;
            this.tires = tires;
            this.flags = flags;
        }
    }
}
