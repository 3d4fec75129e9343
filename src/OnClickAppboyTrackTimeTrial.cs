using UnityEngine;


/// <summary>
/// A simple script to track clicks on a generic button.
/// </summary>
public class OnClickAppboyTrackTimeTrial : MonoBehaviour
{
	public void OnClick()
	{
		// Logs the time trial event on each click.
		AppboyTracking.Track(AppboyTracking.EVENT_ENTERED_TIMETRIAL);
	}
}
