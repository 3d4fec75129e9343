/// <summary>
/// Event type that marks the end of a track flyover and carries no data.
/// </summary>
public class TrackFlyoverEndedEvent : GameEvent
{	
}
