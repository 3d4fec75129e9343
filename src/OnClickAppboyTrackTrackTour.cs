using UnityEngine;


/// <summary>
/// A simple script to track clicks on a generic button.
/// </summary>
public class OnClickAppboyTrackTrackTour : MonoBehaviour
{
	public void OnClick()
	{
		// Logs the track tour event on each click.
		AppboyTracking.Track(AppboyTracking.EVENT_ENTERED_TRACKTOUR);
	}
}
