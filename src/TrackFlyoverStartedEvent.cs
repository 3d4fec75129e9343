/// <summary>
/// Event type that marks the start of a track flyover and carries no data.
/// </summary>
public class TrackFlyoverStartedEvent : GameEvent
{
}
