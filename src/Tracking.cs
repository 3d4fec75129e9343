/*
 * Analytics calls go through one instance, made on first use. Callers pass the value strings of
 * the nested constant classes to TrackAction, wrap a tag in Screen for ScreenChange, or pass an
 * entry point to InitializeSubscriptionFlow. Every nested class except Screen has a private
 * constructor, so only its listed instances exist; Screen's constructor is public and takes any
 * tag. TrackAction joins two pairs into one context string, while the other two calls send a state
 * whose name is repeated in eVar4.
 */
using UnityEngine;

/// <summary>
/// Analytics tracking. Actions, screens and the subscription flow entry are handed to OmnitureIOs with
/// their Prop/eVar pairs in its CSV format: an action carries its context in eVar13 and its value in
/// Prop13, a screen its tag in eVar4 (the subscription flow adds its entry point in Prop10).
/// </summary>
public class Tracking
{
    /// <summary>
    /// This name is sent both as the state and as the eVar4 value of the subscription flow.
    /// </summary>
    private const string SUBSCRIPTION_FLOW_SCREEN = "SV_SUBSCRIBE";

    private static Tracking _instance;

    public static Tracking Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new Tracking();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Members here and in ContextDataVariables carry the same names. For example, DRIVER_SHARE is
    /// "Driver Share" here and "SV_FEATURED_DRIVERS" there.
    /// </summary>
    public sealed class TrackingActions
    {
        public readonly string value;

        private TrackingActions(string value)
        {
            this.value = value;
        }

        public static readonly TrackingActions DRIVER_SHARE = new TrackingActions("Driver Share");
        public static readonly TrackingActions TRACK_TOUR_SHARE = new TrackingActions("Track Tour Share");
        public static readonly TrackingActions HOME_PAGE_SUBSCRIBE_BANNER = new TrackingActions("Home Page Subscribe Banner");
        public static readonly TrackingActions HOME_PAGE_TIME_TRIAL_CTA = new TrackingActions("Home Page Time Trial CTA");
    }

    public sealed class ContextDataVariables
    {
        public readonly string value;

        private ContextDataVariables(string value)
        {
            this.value = value;
        }

        public static readonly ContextDataVariables DRIVER_SHARE = new ContextDataVariables("SV_FEATURED_DRIVERS");
        public static readonly ContextDataVariables TRACK_TOUR_SHARE = new ContextDataVariables("SV_TRACK_TOUR");
        public static readonly ContextDataVariables HOME_PAGE_SUBSCRIBE_BANNER = new ContextDataVariables("SV_HOME_SUBSCRIBE_BANNER");
        public static readonly ContextDataVariables HOME_PAGE_TIME_TRIAL_CTA = new ContextDataVariables("SV_HOME_TIME_TRIAL_CTA");
    }

    public sealed class ButtonClick
    {
        public readonly string value;

        private ButtonClick(string value)
        {
            this.value = value;
        }

        public static readonly ButtonClick HOME_PAGE_SUBSCRIBE_BANNER = new ButtonClick("SUBSCRIBE_BANNER_TAP");
        public static readonly ButtonClick HOME_PAGE_TIME_TRIAL_CTA = new ButtonClick("TIME_TRIAL_CTA_TAP");
    }

    public sealed class Share
    {
        public readonly string value;

        private Share(string value)
        {
            this.value = value;
        }

        public static readonly Share DRIVER = new Share("SHARE_DRIVER");
        public static readonly Share TRACK = new Share("SHARE_TRACK");
    }

    public sealed class SubscriptionFlowEntryPoints
    {
        public readonly string value;

        private SubscriptionFlowEntryPoints(string value)
        {
            this.value = value;
        }

        public static readonly SubscriptionFlowEntryPoints HOMESCREEN = new SubscriptionFlowEntryPoints("HOMESCREEN");
    }

    /// <summary> A screen, named by the analytics tag set on the component that shows it. </summary>
    public sealed class Screen
    {
        public readonly string value;

        /// <summary>
        /// Unlike the other nested classes, a Screen can be made for any tag.
        /// </summary>
        public Screen(string tag)
        {
            value = tag;
        }
    }

    public void TrackAction(string action, string contextData, string value)
    {
        // Values are joined as given. For example, TrackAction("Driver Share",
        // "SV_FEATURED_DRIVERS", "SHARE_DRIVER") sends
        // "eVar13=SV_FEATURED_DRIVERS,Prop13=SHARE_DRIVER".
        OmnitureIOs.TrackAction(action, "eVar13=" + contextData + ",Prop13=" + value);
    }

    public void ScreenChange(Screen screen)
    {
        // A screen tagged "X" is sent as state "X" with "eVar4=X".
        OmnitureIOs.TrackState(screen.value, "eVar4=" + screen.value);
    }

    public void InitializeSubscriptionFlow(string entryPoint)
    {
        // With entry point HOMESCREEN this sends state SV_SUBSCRIBE with
        // "eVar4=SV_SUBSCRIBE,Prop10=HOMESCREEN".
        OmnitureIOs.TrackState(SUBSCRIPTION_FLOW_SCREEN, "eVar4=" + SUBSCRIPTION_FLOW_SCREEN + ",Prop10=" + entryPoint);
    }
}
