/*
 * Drives a camera PopupSelector_uGUI from the widget's race, feed and subscription status.
 * ManualStart caches the panel's buttons and calls Init. UpdateWidgetState then selects a camera
 * button and sets every cached button's interactable state.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using BelleBex.NGui;
using BelleBex.Config;
using bellebex.unity;


public class CameraPanelInitializer_uGUI : RVWidget
{

    public PopupSelector_uGUI cameraPanelUI;

    /// <summary>
    /// Filled only by ManualStart, so ManualStart must run before UpdateWidgetState loops over it.
    /// </summary>
    private Button[] cameraPanelUIButtons;

    public string[] cameraButtonNames { get; set; }
    public string[] fixedCameraButtonNames { get; set; }
    public string lockedCameraName { get; set; }
    public string openCameraName { get; set; }
  
    public void ManualStart()
    {
        cameraPanelUIButtons = cameraPanelUI.GetComponentsInChildren<Button>(true);
        
        Init();
     }

    void Update()
    {        
        UpdateStatus();
    }
  

    public string getRandomButtonName(string[] cameraNames)   {
        // The int overload of Range excludes its upper bound, so three names yield index 0, 1 or
        // 2; the array must not be empty.
        int randomCameraNumber = UnityEngine.Random.Range(0, cameraNames.Length); 
        return cameraNames[randomCameraNumber];
    }


    protected override void OnRaceReady()
    {
    }

    protected override void UpdateWidgetState()
    {
 
        // With race and feed available, subscription or remaining demo picks the open camera, and
        // otherwise the locked one.
        if (isRaceEnabled(WidgetRaceStatus) && WidgetFeedStatus == FSStatus.AVAILABLE)
        {
           if (isSubscribedOrDemoRemaining(WidgetSubStatus))
            {
                cameraPanelUI.SelectButton(openCameraName, true, true, true, false);
            }


           else if (!isSubscribedOrDemoRemaining(WidgetSubStatus))
           {
                var buttonName = lockedCameraName;
                cameraPanelUI.SelectButton(buttonName, true, true, true, false);
           
           }
           
        }

        else if (!isRaceEnabled(WidgetRaceStatus) || WidgetFeedStatus != (FSStatus.AVAILABLE))
        {
            // Any other race or feed state picks one of the fixed cameras at random on each call.
            var buttonName = getRandomButtonName(fixedCameraButtonNames);
            cameraPanelUI.SelectButton(buttonName, true, true, true, false);

        }


        foreach (var cameraPanelUIButton in cameraPanelUIButtons)
        {
            // Buttons are enabled or disabled after the selection, whichever camera branch ran.
            cameraPanelUIButton.interactable = isSubRaceFreeOther(WidgetRaceStatus, WidgetSubStatus);
        }
    }
}
