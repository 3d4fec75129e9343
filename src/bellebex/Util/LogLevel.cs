/*
 * Numbers log levels from Trace at 0 up to Error at 4, in rising order.
 */
namespace BelleBex.Util
{
    public enum LogLevel
    {
        Trace = 0,
        Debug = 1,
        Info = 2,
        Warning = 3,
        Error = 4,
    }

}
