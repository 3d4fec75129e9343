using UnityEngine;


/// <summary>
/// A simple script to track clicks on a generic button.
/// </summary>
public class OnClickAppboyTrackRaceRecap : MonoBehaviour
{
	public void OnClick()
	{
		// Logs the race recap event on each click.
		AppboyTracking.Track(AppboyTracking.EVENT_ENTERED_RACERECAP);
	}
}
