using System;

namespace BelleBex.Data.Messages
{
    //Viewport Dimensions Message
    public struct MsgViewportDims : IMessageBody
    {
        public readonly int Width;
        public readonly int Height;

        public MsgViewportDims(int width, int height)
        {
            Width = width;
            Height = height;
        }

        //message is the binary message wholeDataObject index is the place to start reading.
        public static IMessageBody ParseMessage (MessageType type, byte[] message, int index)
        {
            int width = BitConverter.ToInt32 (message, index);
            index += 4;
            int height = BitConverter.ToInt32 (message, index);
            index += 4;

            return new MsgViewportDims(width, height);
        }
    }
}
