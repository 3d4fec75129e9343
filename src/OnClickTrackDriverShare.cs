/*
 * Reports a driver-share tracking action through the shared Tracking instance when clicked.
 */
using UnityEngine;

public class OnClickTrackDriverShare : MonoBehaviour {

	public void OnClick ()
	{
		Tracking.Instance.TrackAction (Tracking.TrackingActions.DRIVER_SHARE.value, Tracking.ContextDataVariables.DRIVER_SHARE.value, Tracking.Share.DRIVER.value); 
	}
}
