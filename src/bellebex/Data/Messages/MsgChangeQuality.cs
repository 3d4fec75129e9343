using System;

namespace BelleBex.Data.Messages
{
    //Change Quality Message
    public struct MsgChangeQuality : IMessageBody
    {
        public readonly int Quality;

        public MsgChangeQuality(int quality)
        {
            Quality = quality;
        }

        //message is the binary message wholeDataObject index is the place to start reading.
        public static IMessageBody ParseMessage (MessageType type, byte[] message, int index)
        {
            int quality = BitConverter.ToInt32 (message, index);

            return new MsgChangeQuality(quality);
        }
    }
}
