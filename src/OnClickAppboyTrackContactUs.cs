using UnityEngine;


/// <summary>
/// A simple script to track clicks on a generic button.
/// </summary>
public class OnClickAppboyTrackContactUs : MonoBehaviour
{
	public void OnClick()
	{
		// Logs the contact-us event on each click.
		AppboyTracking.Track(AppboyTracking.EVENT_NAVIGATED_CONTACTUS);
	}
}
