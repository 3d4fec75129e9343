using UnityEngine;


/// <summary>
/// A simple script to track clicks on a generic button.
/// </summary>
public class OnClickAppboyTrackSubscribe : MonoBehaviour
{
	/// <summary>
	/// One method per entry point, so subscribe events show where the user started.
	/// </summary>
	public void OnClickTrackSubscribeHomepage()
	{
		AppboyTracking.Track(AppboyTracking.EVENT_ENTERED_SUBSCRIBE_HOMEPAGE);
	}

	public void OnClickTrackSubscribeLiveRace()
	{
		AppboyTracking.Track(AppboyTracking.EVENT_ENTERED_SUBSCRIBE_LIVERACE);
	}

	public void OnClickTrackSubscribeTimeTrial()
	{
		AppboyTracking.Track(AppboyTracking.EVENT_ENTERED_SUBSCRIBE_TIMETRIAL);
	}
}
