namespace BelleBex.NGui
{
    /// <summary> Whether the race feed is delivering data. </summary>
    public enum FSStatus
    {
        AVAILABLE,
        UNAVAILABLE
    }
}
