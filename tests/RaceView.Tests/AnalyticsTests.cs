using System;
using System.Linq;
using Appboy;
using bellebex.simulation;
using NativeAnalytics;
using TMPro;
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
            Click(script);
            feed.RunUntilRaceState();
            Click(script);
        }
        Assert.Equal(new[] { "Entered Race Recap", "Entered Live Race" }, Events());
    }

    private static T Add<T>(string name) where T : Component
    {
        return new GameObject(name).AddComponent<T>();
    }

    [Fact]
    public void DriversShareCarriesTheCarNumberOfTheDriverShown()
    {
        GameObject go = new GameObject("DriverPanel");
        go.SetActive(false); // its fields are set before it wakes, as the scene sets them
        IndividualDriverPanelInitializer_uGUI panel = go.AddComponent<IndividualDriverPanelInitializer_uGUI>();
        panel.HeadShot = Add<RawImage>("Headshot");
        panel.Car = Add<RawImage>("Car");
        panel.NameLabel = panel.CarNumberLabel = panel.TrackHeaderLabel = Add<TextMeshProUGUI>("Labels");
        panel.Attr1 = panel.Val1 = panel.Attr2 = panel.Val2 = Add<TextMeshProUGUI>("Stats");
        panel.ShareButton = Add<OnPressShare>("Share");
        go.SetActive(true);
        OnClickAppboyTrackDriversShare script = Clickable<OnClickAppboyTrackDriversShare>(s => s.OnClick);
        script.share = panel.ShareButton;

        panel.Initialize(new FeaturedDriverSeasonData { CarNum = "24", Name = "Grace Hill" });
        Click(script);

        AppboyBinding.CustomEvent logged = AppboyBinding.LoggedEvents.Single();
        Assert.Equal("Shared Featured Drivers", logged.Name);
        Assert.Equal("24", logged.Properties["CarNumber"]);
    }

    [Fact]
    public void CameraKeysMapToTheirEventsAndUnknownKeysToNull()
    {
        Assert.Equal("Selected Turn 2 Camera", AppboyTracking.LiveCameraAngles.getAngleFromKey("STANDS").value);
        Assert.Equal("Selected Auto Camera", AppboyTracking.LiveCameraAngles.getAngleFromKey("DIRECTOR").value);
        Assert.Null(AppboyTracking.LiveCameraAngles.getAngleFromKey("stands"));
    }

    [Fact]
    public void TrackingReachesTheNativeAnalyticsAsPropEVarPairs()
    {
        Click(Clickable<OnClickTrackDriverShare>(s => s.OnClick));
        Click(Clickable<OnClickTrackShare>(s => s.OnClick));
        OnClickTrackScreenChange screen = Clickable<OnClickTrackScreenChange>(s => s.OnClick);
        screen.OmnitureTag = "SV_STANDINGS";
        Click(screen);
        HomeBannerTracking.TrackHomeScreenSubscribe();

        Assert.Equal(new[] {
            "action:Driver Share:eVar13=SV_FEATURED_DRIVERS,Prop13=SHARE_DRIVER",
            "action:Track Tour Share:eVar13=SV_TRACK_TOUR,Prop13=SHARE_TRACK",
            "state:SV_STANDINGS:eVar4=SV_STANDINGS",
            "action:Home Page Subscribe Banner:eVar13=SV_HOME_SUBSCRIBE_BANNER,Prop13=SUBSCRIBE_BANNER_TAP",
            "state:SV_SUBSCRIBE:eVar4=SV_SUBSCRIBE,Prop10=HOMESCREEN" }, Calls());
    }

    [Fact]
    public void ScreenChangeWithoutATagTracksNothing()
    {
        Click(Clickable<OnClickTrackScreenChange>(s => s.OnClick));
        Assert.Empty(AnalyticsSdk.Calls);
    }
}
