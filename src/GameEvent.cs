/// <summary>
/// Base of the app's game events (e.g. the track flyover started and ended).
/// </summary>
public class GameEvent
{
}
