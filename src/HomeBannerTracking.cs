/*
 * Static helpers that record home-screen banner clicks by passing matching action, context and
 * button-click values to the tracking service; the subscribe banner also starts a subscription
 * flow marked as entered from the home screen.
 */
using UnityEngine;
public class HomeBannerTracking
{

	public static void TrackHomeScreenSubscribe()
    {
        Tracking.Instance.TrackAction(
            Tracking.TrackingActions.HOME_PAGE_SUBSCRIBE_BANNER.value,
            Tracking.ContextDataVariables.HOME_PAGE_SUBSCRIBE_BANNER.value,
            Tracking.ButtonClick.HOME_PAGE_SUBSCRIBE_BANNER.value);
        Tracking.Instance.InitializeSubscriptionFlow(Tracking.SubscriptionFlowEntryPoints.HOMESCREEN.value);
    }
    public static void TrackTimeTrialCTA()
    {
        Tracking.Instance.TrackAction(Tracking.TrackingActions.HOME_PAGE_TIME_TRIAL_CTA.value, Tracking.ContextDataVariables.HOME_PAGE_TIME_TRIAL_CTA.value, Tracking.ButtonClick.HOME_PAGE_TIME_TRIAL_CTA.value);
    }

}
