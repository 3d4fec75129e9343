using UnityEngine;


/// <summary>
/// A simple script to track clicks on a generic button.
/// </summary>
public class OnClickAppboyTrackEveryplay : MonoBehaviour
{
	/// <summary>
	/// Each method logs its own Everyplay event, so wire each button to its matching method.
	/// </summary>
	public void OnClickEveryplayLiveRace()
	{
		AppboyTracking.Track(AppboyTracking.EVENT_EVERYPLAY_LIVERACE);
	}

	public void OnClickEveryplayTimeTrialPause()
	{
		AppboyTracking.Track(AppboyTracking.EVENT_EVERYPLAY_TIMETRIAL_PAUSE);
	}

	public void OnClickEveryplayTimeTrialRecap()
	{
		AppboyTracking.Track(AppboyTracking.EVENT_EVERYPLAY_TIMETRIAL_RECAP);
	}
}
