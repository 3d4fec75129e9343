/*
 * Routes home-screen buttons to panels, tabs or scenes. Each panel route instantiates a prefab,
 * may select a tab, and pushes the result to NavigationController. A feature that is disabled in
 * RVConfig shows an alert instead, and the alert's button closes the active popup. PanelInstance
 * is the state shared across routes. Unity's null check treats a destroyed panel as null, so the
 * guarded routes work again once the opened panel is destroyed.
 */
using System;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using bellebex.app;
using bellebex.ui;
using bellebex.unity;
using BelleBex.Config;
using BelleBex.Util;

public class HomeButtonController : MonoBehaviour {
    public GameObject FlyoverPrefab;
    public GameObject PostRacePrefab;
    public GameObject DriversPrefab;
    public GameObject ChasehubPrefab;
    public GameObject SchedulePrefab;

    /// <summary>
    /// Only one panel is opened at a time through this controller; most routes do nothing while
    /// PanelInstance is set.
    /// </summary>
    private GameObject PanelInstance;

    /// <summary>
    /// Applies the current subscription state once, then subscribes so later changes also reach
    /// SubCheck.
    /// </summary>
    void Start() {
        SubCheck(Bling.Instance.HasSubscription);
        Bling.Instance.SubscriptionStatusChanged += SubCheck;
    }

    /// <summary>
    /// Unsubscribes so the singleton stops calling back into this component after it is destroyed.
    /// </summary>
    private void OnDestroy() {    
        Bling.Instance.SubscriptionStatusChanged -= SubCheck;
    }

    private void SubCheck(bool isSubscribed) {
       
    }

    /// <summary>
    /// Goes through navigateToPanel, so the flyover opens only when no panel is already held.
    /// </summary>
    public void navigateToFlyover() {
        if (RVConfig.Instance.FlyoverEnabled) {
            navigateToPanel(FlyoverPrefab);
        } else {
            CreateAlertPopup(RVConfig.Instance.GetSettingString("strings.disabledFlyoverAlert"),
                delegate ()
                {
                    ModalDialogueController.Instance.CloseActivePopup();
                });
        }
    }

    public void navigateToPostRace() {
        if (RVConfig.Instance.RaceRecapEnabled) {
            // Unlike the other routes, the post-race route does not check PanelInstance and
            // replaces any existing reference.
            PanelInstance = Instantiate(PostRacePrefab, Vector3.zero, Quaternion.identity) as GameObject;
            // The post-race panel always opens on its first tab.
            navigateToTab(0, PanelInstance);
        } else {
            CreateAlertPopup(RVConfig.Instance.GetSettingString("strings.disabledRaceRecapAlert"),
                delegate ()
                {
                    ModalDialogueController.Instance.CloseActivePopup();
                });
        }
    }


    public void navigateToDrivers() { 
        if (PanelInstance == null) {
            PanelInstance = Instantiate(DriversPrefab, Vector3.zero, Quaternion.identity) as GameObject;
            // Chase tabs need both chase mode and non-empty standings; the drivers panel then
            // opens on tab 2 instead of 1.
            bool isChase = RVConfig.Instance.raceIsChaseMode && !string.IsNullOrEmpty(RVConfig.Instance.ChaseStandings);
            // The drivers and schedule prefabs must carry a ChaseTabsEnabler, or this throws.
            PanelInstance.GetComponent<ChaseTabsEnabler>().SetChase(isChase);
            navigateToTab(isChase ? 2 : 1, PanelInstance);
        }
    }

    public void navigateToSchedule()
    {
        if (PanelInstance == null)
        {
            PanelInstance = Instantiate(SchedulePrefab, Vector3.zero, Quaternion.identity) as GameObject;
            // Uses the same chase rule as the drivers route. The schedule still opens on tab 0 in
            // both cases, and the flag only changes which tabs are enabled.
            bool isChase = RVConfig.Instance.raceIsChaseMode && !string.IsNullOrEmpty(RVConfig.Instance.ChaseStandings);
            PanelInstance.GetComponent<ChaseTabsEnabler>().SetChase(isChase);
            navigateToTab(0, PanelInstance);
        }
    }

    public void navigateToChase() { 
        navigateToPanel(ChasehubPrefab);
    }

    /// <summary>
    /// Selects a tab by switching its toggle on before the push. For example, index 2 on a panel
    /// with two tab buttons fails the length check, so no toggle changes.
    /// </summary>
    private void navigateToTab(int index, GameObject panel) {
        TabsController_uGUI tabsController = panel.GetComponentInChildren<TabsController_uGUI>();
        // Out-of-range or missing tabs are skipped, and the panel is still pushed on its default
        // tab.
        if (tabsController != null && index < tabsController.TabButtons.Length && tabsController.TabButtons[index] != null) {
            tabsController.TabButtons[index].toggle.isOn = true;
        }
        
        NavigationController.Instance.Push(panel);
    }

    /// <summary>
    /// Used both by the flyover and chase routes and, being public, directly by buttons with any
    /// prefab.
    /// </summary>
    public void navigateToPanel(GameObject panelPrefab){
        if (PanelInstance == null) {
            PanelInstance = Instantiate(panelPrefab, Vector3.zero, Quaternion.identity) as GameObject;
            NavigationController.Instance.Push(PanelInstance);
        }
        
    }

    /// <summary>
    /// Switches scenes instead of pushing a panel, so PanelInstance is neither checked nor set
    /// here.
    /// </summary>
    public void goToTimeTrials(){
        if(RVConfig.Instance.TimeTrialEnabled)
        {
            AppSceneModules.Instance.ChangeToScene<TimeTrialSceneModule>(false);
        }
        else
        {
            CreateAlertPopup(RVConfig.Instance.GetSettingString("strings.disabledTimeTrialsAlert"),
                delegate ()
                {
                    ModalDialogueController.Instance.CloseActivePopup();
                });
        }
    }

    /// <summary>
    /// Passes this controller's GameObject along with the message and the button callback.
    /// </summary>
    private void CreateAlertPopup(string message, Action button_action) {
        PopupUtil.CreatePopup(gameObject, message, button_action);
    }

    public void EnterSubscribeFlow() {
        // Records the home-screen entry point before the subscribe flow starts.
        Tracking.Instance.InitializeSubscriptionFlow(Tracking.SubscriptionFlowEntryPoints.HOMESCREEN.value);
        Util.enterSubscribeFlow();
    }
}
