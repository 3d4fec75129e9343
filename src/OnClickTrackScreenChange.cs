/*
 * Reports a screen change named by OmnitureTag on click; a null or empty tag reports nothing.
 */
using UnityEngine;

public class OnClickTrackScreenChange : MonoBehaviour {
	public string OmnitureTag;

    public void OnClick()
    {
		if (!string.IsNullOrEmpty (OmnitureTag)) {
			Tracking.Instance.ScreenChange (new Tracking.Screen (OmnitureTag)); 
		}
    }
}
