/*
 * Signals a switch to foreground or background rendering. The message reads no payload; its type
 * comes from which message type was received.
 */
namespace BelleBex.Data.Messages
{
    public struct MsgForeBackGround : IMessageBody
    {
        public enum SSType {FOREGROUND, BACKGROUND};
        SSType _type;
        public MsgForeBackGround (SSType type)
        {
            _type = type;
        }

        /// <summary>
        /// The struct is copied by value, so setting Type on a copy leaves the original unchanged.
        /// </summary>
        public SSType Type
        {
            get {
                return _type;
            }
            set {
                _type = value;
            }
        }

        //message is the binary message wholeDataObject index is the place to start reading.
        public static IMessageBody ParseMessage (MessageType messageType, byte[] message, int index)
        {
            SSType type = SSType.FOREGROUND;
            if (messageType == MessageType.RENDER_BACKGROUND) {
                type = SSType.BACKGROUND;
            }
            return new MsgForeBackGround (type);
        }
    }
}
