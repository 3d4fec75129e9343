namespace BelleBex.Data.Messages
{
    /// <summary>
    /// Marks the body types a Message carries.
    /// </summary>
    public interface IMessageBody
    {
    }
}
