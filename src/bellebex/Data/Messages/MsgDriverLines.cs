/*
 * Decodes a list of car IDs: a 32-bit count followed by that many 32-bit IDs.
 */
using System;

namespace BelleBex.Data.Messages
{
    public class MsgDriverLines : IMessageBody
    {
        public readonly int[] cars;

        public MsgDriverLines (int[] cars)
        {
            this.cars = cars;
        }

        public static IMessageBody ParseMessage (MessageType type, byte[] message, int index)
        {
            // The count is read as unsigned, so a negative value becomes huge and fails the check;
            // e.g. 12 bytes left allow at most 3 IDs.
            uint size = BitConverter.ToUInt32 (message, index);
            index += 4;
            if (size > (uint)(message.Length - index) / 4) {
                throw new ArgumentOutOfRangeException ("size", size, "Driver line count exceeds the message payload.");
            }
            int[] cars = new int[size];
            for (int i = 0; i < size; i++) {
                cars[i] = BitConverter.ToInt32 (message, index);
                index += 4;
            }
            return new MsgDriverLines (cars);
        }
    }
}
