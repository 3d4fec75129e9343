public class TrackFlyoverEndedEvent : GameEvent
{	
}
