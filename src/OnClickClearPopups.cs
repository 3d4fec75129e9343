/*
 * Destroys every active object tagged popup when clicked; if none are found, nothing happens.
 */
using UnityEngine;

public class OnClickClearPopups : MonoBehaviour
{
    const string POPUP_TAG = "popup";

	public void OnClick()
    {
		var tagged = GameObject.FindGameObjectsWithTag(POPUP_TAG);
		foreach(var delete in tagged)
        {
            Destroy(delete);
        }
	}
}
