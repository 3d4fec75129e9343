using UnityEngine;


/// <summary>
/// A simple script to track clicks on a generic button.
/// </summary>
public class OnClickAppboyTrackFAQ : MonoBehaviour
{
	/// <summary>
	/// Logs the FAQ event on each click.
	/// </summary>
	public void OnClick()
	{
		AppboyTracking.Track(AppboyTracking.EVENT_NAVIGATED_FAQ);
	}
}
