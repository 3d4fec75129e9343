using UnityEngine;
using BelleBex.Util;
using bellebex.ui;
using bellebex.unity;

/// <summary>
/// Shows app alerts (e.g. the feed connection alert) in the scene's modal popup; without one
/// the alert is only logged.
/// </summary>
public class AlertPopupController
{
    public static void ShowAlert(string message)
    {
        Debug.LogWarning("Alert: " + message);
        if (SceneSingleton<ModalDialogueController>.Instance != null)
        {
            PopupUtil.CreatePopup(null, message, null);
        }
    }
}
