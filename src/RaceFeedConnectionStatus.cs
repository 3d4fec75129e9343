using System;

/// <summary>
/// The state of the race data feed connection, as DataManager reports it.
/// </summary>
public static class RaceFeedConnectionStatus
{
    public enum Status
    {
        DISCONNECTED,
        CONNECTING,
        CONNECTED
    }

    private static bool _intended;

    /// <summary>
    /// Raised with the old and the new status whenever Set changes the status.
    /// </summary>
    public static event Action<Status, Status> OnChange;

    public static Status Current { get; private set; } = Status.DISCONNECTED;

    public static string Message { get; private set; } = string.Empty;

    public static bool IsReceivingData
    {
        get { return Current == Status.CONNECTED; }
    }

    /// <summary>
    /// A connection has been asked for (any status was set) but no data is coming in.
    /// </summary>
    public static bool FeedIntendedButNotRunning
    {
        get { return _intended && Current != Status.CONNECTED; }
    }

    public static void Set(Status status, string message, float progress)
    {
        _intended = true;
        Status old = Current;
        Current = status;
        Message = message;

        if (old != status && OnChange != null)
        {
            OnChange(old, status);
        }
    }
}
