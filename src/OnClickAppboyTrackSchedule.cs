using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// A simple script to track clicks on a generic button.
/// </summary>
public class OnClickAppboyTrackSchedule : MonoBehaviour
{
    public Toggle tabButton;

	public void OnClick()
	{
		// Only fires when the tab becomes selected, not when it is deselected.
		if (tabButton.isOn)
		{
			AppboyTracking.Track(AppboyTracking.EVENT_ENTERED_SCHEDULE);
		}
	}
}
