/*
 * Marks records that carry a timestamp, stored as a double.
 */
namespace BelleBex.Data
{
    public interface ITimestamped
    {
        double Timestamp { get; } 
    }
}
