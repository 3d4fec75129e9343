using UnityEngine;


/// <summary>
/// A simple script to track clicks on a generic button.
/// </summary>
public class OnClickAppboyTrackAbout : MonoBehaviour
{
	public void OnClick()
	{
		// Logs the about-screen event on each click.
		AppboyTracking.Track(AppboyTracking.EVENT_ENTERED_ABOUT);
	}
}
