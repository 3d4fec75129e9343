using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// A simple script to track clicks on a generic button.
/// </summary>
public class OnClickAppboyTrackDriversShare : MonoBehaviour
{
    public OnPressShare share;

	public void OnClick()
	{
	    // The event carries the shared car number as its "CarNumber" property.
	    string eventName = AppboyTracking.EVENT_SHARED_FEATUREDDRIVERS;
        var dict = new Dictionary<string, object>();
        dict.Add("CarNumber", share.CarNumber);
	    AppboyTracking.Track(eventName, dict);
	}
}
