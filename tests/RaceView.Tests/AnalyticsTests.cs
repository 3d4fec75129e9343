/*
 * Checks that the app's tracking scripts send the expected analytics. Button scripts are wired to
 * a real Button click, and the test reads back the Appboy event names and the native analytics
 * calls that each click or static call records. The constructor clears the scene, loads the
 * settings and empties both recorders, so each test asserts only on what it caused itself.
 */
using System;
using System.Linq;
using Appboy;
using NativeAnalytics;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AnalyticsTests : IDisposable
{
    public AnalyticsTests()
    {
        EngineHost.ClearScene();
        LiveFeed.LoadSettings();
        AppboyBinding.LoggedEvents.Clear();
        AnalyticsSdk.Calls.Clear();
    }

    public void Dispose()
    {
        EngineHost.ClearScene();
    }

    /// <summary>The script on a button whose click runs the handler, as the scene wires it.</summary>
    private static T Clickable<T>(Func<T, Action> handler) where T : MonoBehaviour
    {
        GameObject go = new GameObject(typeof(T).Name);
        T script = go.AddComponent<T>();
        // The lambda calls handler(script) at click time, so the method group is bound to this
        // script instance; Click then drives it through onClick as a user tap would.
        go.AddComponent<Button>().onClick.AddListener(() => handler(script)());
        return script;
    }

    private static void Click(MonoBehaviour script)
    {
        script.GetComponent<Button>().onClick.Invoke();
    }

    private static string[] Events()
    {
        return AppboyBinding.LoggedEvents.Select(e => e.Name).ToArray();
    }

    private static string[] Calls()
    {
        // Each call is flattened to Kind:Name:Command, e.g. a state call for SV_STANDINGS becomes
        // "state:SV_STANDINGS:eVar4=SV_STANDINGS".
        return AnalyticsSdk.Calls.Select(c => c.Kind + ":" + c.Name + ":" + c.Command).ToArray();
    }

    [Fact]
    public void ButtonScriptsLogTheirAppboyEventOnClick()
    {
        Click(Clickable<OnClickAppboyTrackAbout>(s => s.OnClick));
        Click(Clickable<OnClickAppboyTrackSubscribe>(s => s.OnClickTrackSubscribeLiveRace));

        Assert.Equal(new[] { "Entered About", "Entered Subscribe from Live Race" }, Events());
    }

    [Fact]
    public void TabScriptLogsOnlyWhenItsToggleIsOn()
    {
        OnClickAppboyTrackSchedule script = Clickable<OnClickAppboyTrackSchedule>(s => s.OnClick);
        script.tabButton = new GameObject("Tab").AddComponent<Toggle>();
        // The first click, with the toggle off, must log nothing; only the click after isOn
        // becomes true adds "Entered Schedule".
        script.tabButton.isOn = false;
        Click(script);
        script.tabButton.isOn = true;
        Click(script);

        Assert.Equal(new[] { "Entered Schedule" }, Events());
    }

    [Fact]
    public void RaceModeLogsLiveRaceOnlyInTheRaceState()
    {
        OnClickAppboyTrackRaceMode script = Clickable<OnClickAppboyTrackRaceMode>(s => s.OnClick);
        using (LiveFeed feed = new LiveFeed())
        {
            feed.CreateRaceScene();
            // Clicked before the feed reaches the race state, the script logs the recap event;
            // after RunUntilRaceState the same click logs the live race one.
            Click(script);
            feed.RunUntilRaceState();
            Click(script);
        }
        Assert.Equal(new[] { "Entered Race Recap", "Entered Live Race" }, Events());
    }

    [Fact]
    public void CameraKeysMapToTheirEventsAndUnknownKeysToNull()
    {
        Assert.Equal("Selected Turn 2 Camera", AppboyTracking.LiveCameraAngles.getAngleFromKey("STANDS").value);
        // The key lookup is case-sensitive: lowercase "stands" finds no angle and yields null.
        Assert.Null(AppboyTracking.LiveCameraAngles.getAngleFromKey("stands"));
    }

    [Fact]
    public void TrackingReachesTheNativeAnalyticsAsPropEVarPairs()
    {
        Click(Clickable<OnClickTrackDriverShare>(s => s.OnClick));
        Click(Clickable<OnClickTrackShare>(s => s.OnClick));
        OnClickTrackScreenChange screen = Clickable<OnClickTrackScreenChange>(s => s.OnClick);
        Click(screen); // no tag: nothing tracked
        screen.OmnitureTag = "SV_STANDINGS";
        Click(screen);
        // A static call with no button adds two entries, the banner action and then the subscribe
        // state, in that order.
        HomeBannerTracking.TrackHomeScreenSubscribe();

        Assert.Equal(new[] {
            "action:Driver Share:eVar13=SV_FEATURED_DRIVERS,Prop13=SHARE_DRIVER",
            "action:Track Tour Share:eVar13=SV_TRACK_TOUR,Prop13=SHARE_TRACK",
            "state:SV_STANDINGS:eVar4=SV_STANDINGS",
            "action:Home Page Subscribe Banner:eVar13=SV_HOME_SUBSCRIBE_BANNER,Prop13=SUBSCRIBE_BANNER_TAP",
            "state:SV_SUBSCRIBE:eVar4=SV_SUBSCRIBE,Prop10=HOMESCREEN" }, Calls());
    }
}
