/*
 * Pairs a message's body with the type code that says which kind of message it is.
 */
namespace BelleBex.Data.Messages
{
    public interface IMessage
    {
        IMessageBody Body { get; }
        MessageType Type { get; }
    }
}
