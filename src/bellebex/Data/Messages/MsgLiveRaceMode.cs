/*
 * Decodes an app mode as one 32-bit integer cast to LiveRaceMode; the cast does not check that the
 * value is defined.
 */
using System;

namespace BelleBex.Data.Messages
{
    public class MsgLiveRaceMode : IMessageBody
    {
        public readonly LiveRaceMode mode;

        public MsgLiveRaceMode (LiveRaceMode mode)
        {
            this.mode = mode;
        }

        public static IMessageBody ParseMessage (MessageType type, byte[] message, int index)
        {
            int value = BitConverter.ToInt32 (message, index);
            index += 4;
            LiveRaceMode mode = (LiveRaceMode)value;
            return new MsgLiveRaceMode (mode);
        }
    }
}
