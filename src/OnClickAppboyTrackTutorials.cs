/*
 * Each public method records one fixed tutorial-topic event through AppboyTracking.Track, with no
 * conditions and no state, so any method can be bound directly as a click handler.
 */
using UnityEngine;


/// <summary>
/// A simple script to track clicks on a generic button.
/// </summary>
public class OnClickAppboyTrackTutorials : MonoBehaviour
{
	/// <summary>
	/// Each call tracks again, so repeated clicks record repeated events.
	/// </summary>
	public void OnClickTrackCameraControls()
	{
		AppboyTracking.Track(AppboyTracking.EVENT_ENTERED_TUTORIALS_CAMERACONTROLS);
	}

	public void OnClickTrackDriverSelect()
	{
		AppboyTracking.Track(AppboyTracking.EVENT_ENTERED_TUTORIALS_DRIVERSELECT);
	}

    public void OnClickTrackSlideoutPanels()
    {
        AppboyTracking.Track(AppboyTracking.EVENT_ENTERED_TUTORIALS_SLIDEOUTPANELS);
    }

    public void OnClickTrackCamerasAudio()
    {
        AppboyTracking.Track(AppboyTracking.EVENT_ENTERED_TUTORIALS_CAMERASAUDIO);
    }

    public void OnClickTrackLeaderboard()
    {
        AppboyTracking.Track(AppboyTracking.EVENT_ENTERED_TUTORIALS_LEADERBOARD);
    }

    public void OnClickTrackEveryplay()
    {
        AppboyTracking.Track(AppboyTracking.EVENT_ENTERED_TUTORIALS_EVERYPLAY);
    }
}
