using BelleBex.Config;
using UnityEngine;
using bellebex.app;
using bellebex.unity;


public class AppboyTrackAudioListener : MonoBehaviour
{
    /// <summary>
    /// For track audio, we need to know the currently selected channel name, which is the  
    /// appboy tracking string.  We can get that from the "voluntary" tap to a button to enableSelection.
    /// </summary>
    public PopupSelector_uGUI popupSelector;

    void Start()
    {
        popupSelector.OnSelectionAttempted += handleSelectionAttempted;
    }

    void handleSelectionAttempted(string buttonName, bool voluntary)
    {
        // Only taps made by the user are tracked. Selections made by code are skipped so they do
        // not count as user choices.
        if (voluntary)
        {
            // now get the channel name of the button so we can track
            AudioManagerService audioMgr = AppServices.Instance.Get<AudioManagerService>(true);
            AudioManagerService.ChannelInfo info = audioMgr.getChannelInfoFromButton(buttonName);
            AppboyTracking.Track(info.appboyTrackingChannel.value);
        }
    }

    /// <summary>
    /// Unsubscribing here stops the selector from calling back into this destroyed component.
    /// </summary>
    void OnDestroy() {
        popupSelector.OnSelectionAttempted -= handleSelectionAttempted;
    }
}
