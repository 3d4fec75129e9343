/*
 * Reports a track-tour share action through the shared Tracking instance when clicked.
 */
using UnityEngine;

public class OnClickTrackShare : MonoBehaviour
{
    public void OnClick()
    {
		Tracking.Instance.TrackAction(Tracking.TrackingActions.TRACK_TOUR_SHARE.value, Tracking.ContextDataVariables.TRACK_TOUR_SHARE.value, Tracking.Share.TRACK.value); 
    }
}
