public class TrackFlyoverStartedEvent : GameEvent
{
}
