using UnityEngine;


/// <summary>
/// A simple script to track clicks on a generic button.
/// </summary>
public class OnClickAppboyTrackLeaderboardCustomization : MonoBehaviour
{
	public void OnClick()
	{
		// Logs the leaderboard-customization event on each click.
		AppboyTracking.Track(AppboyTracking.EVENT_CUSTOMIZED_LEADERBOARD);
	}
}
