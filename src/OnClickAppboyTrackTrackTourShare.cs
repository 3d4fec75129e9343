using UnityEngine;


/// <summary>
/// A simple script to track clicks on a generic button.
/// </summary>
public class OnClickAppboyTrackTrackTourShare : MonoBehaviour
{
	public void OnClick()
	{
		// Logs the track tour share event on each click.
		AppboyTracking.Track(AppboyTracking.EVENT_SHARED_TRACKTOUR);
	}
}
