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
        AppboyBinding.LoggedEvents.Clear();
        AnalyticsSdk.Calls.Clear();
    }

    public void Dispose()
    {
        EngineHost.ClearScene();
    }

    /// <summary>A button in the scene whose click runs the script's handler, as the scene wires it.</summary>
    private static T AddClickScript<T>(Func<T, Action> handler) where T : MonoBehaviour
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

    private static string LastEvent()
    {
        return AppboyBinding.LoggedEvents.Count > 0 ? AppboyBinding.LoggedEvents.Last().Name : null;
    }

    [Fact]
    public void ButtonScriptsLogTheirAppboyEventOnClick()
    {
        Click(AddClickScript<OnClickAppboyTrackAbout>(s => s.OnClick));
        Click(AddClickScript<OnClickAppboyTrackTrackTourShare>(s => s.OnClick));
        Click(AddClickScript<OnClickAppboyTrackSubscribe>(s => s.OnClickTrackSubscribeLiveRace));
        Click(AddClickScript<OnClickAppboyTrackTutorials>(s => s.OnClickTrackLeaderboard));

        Assert.Equal(new[] { "Entered About", "Shared Track Tour", "Entered Subscribe from Live Race", "Entered Leaderboard Tutorial" },
            AppboyBinding.LoggedEvents.Select(e => e.Name));
    }

    [Fact]
    public void TabScriptLogsOnlyWhenItsToggleIsOn()
    {
        Toggle tab = new GameObject("ScheduleTab").AddComponent<Toggle>();
        OnClickAppboyTrackSchedule script = AddClickScript<OnClickAppboyTrackSchedule>(s => s.OnClick);
        script.tabButton = tab;

        tab.isOn = false;
        Click(script);
        Assert.Empty(AppboyBinding.LoggedEvents);

        tab.isOn = true;
        Click(script);
        Assert.Equal("Entered Schedule", LastEvent());
    }

    [Fact]
    public void RaceModeLogsLiveRaceOnlyInTheRaceState()
    {
        OnClickAppboyTrackRaceMode script = AddClickScript<OnClickAppboyTrackRaceMode>(s => s.OnClick);
        using (LiveFeed feed = new LiveFeed())
        {
            feed.CreateRaceScene();
            Click(script);
            Assert.Equal("Entered Race Recap", LastEvent());

            feed.RunUntilRaceState();
            Click(script);
            Assert.Equal("Entered Live Race", LastEvent());
        }
    }

    [Fact]
    public void DriversShareCarriesTheCarNumberOfTheDriverShown()
    {
        LiveFeed.LoadSettings();
        GameObject panelObject = new GameObject("DriverPanel");
        panelObject.SetActive(false);
        IndividualDriverPanelInitializer_uGUI panel = panelObject.AddComponent<IndividualDriverPanelInitializer_uGUI>();
        panel.HeadShot = panelObject.AddComponent<RawImage>();
        panel.Car = new GameObject("Car").AddComponent<RawImage>();
        panel.NameLabel = new GameObject("Name").AddComponent<TextMeshProUGUI>();
        panel.CarNumberLabel = new GameObject("CarNumber").AddComponent<TextMeshProUGUI>();
        panel.TrackHeaderLabel = new GameObject("Header").AddComponent<TextMeshProUGUI>();
        panel.Attr1 = new GameObject("Attr1").AddComponent<TextMeshProUGUI>();
        panel.Val1 = new GameObject("Val1").AddComponent<TextMeshProUGUI>();
        panel.Attr2 = new GameObject("Attr2").AddComponent<TextMeshProUGUI>();
        panel.Val2 = new GameObject("Val2").AddComponent<TextMeshProUGUI>();
        panel.ShareButton = new GameObject("Share").AddComponent<OnPressShare>();
        panelObject.SetActive(true);
        OnClickAppboyTrackDriversShare script = AddClickScript<OnClickAppboyTrackDriversShare>(s => s.OnClick);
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
    public void ShareScriptsTrackTheirActionThroughOmniture()
    {
        Click(AddClickScript<OnClickTrackDriverShare>(s => s.OnClick));
        Click(AddClickScript<OnClickTrackShare>(s => s.OnClick));

        Assert.Equal(new[] { "action:Driver Share:eVar13=SV_FEATURED_DRIVERS,Prop13=SHARE_DRIVER", "action:Track Tour Share:eVar13=SV_TRACK_TOUR,Prop13=SHARE_TRACK" },
            AnalyticsSdk.Calls.Select(c => c.Kind + ":" + c.Name + ":" + c.Command));
    }

    [Fact]
    public void ScreenChangeIsTrackedOnlyWithATag()
    {
        OnClickTrackScreenChange script = AddClickScript<OnClickTrackScreenChange>(s => s.OnClick);
        Click(script);
        Assert.Empty(AnalyticsSdk.Calls);

        script.OmnitureTag = "SV_STANDINGS";
        Click(script);
        AnalyticsSdk.Call call = AnalyticsSdk.Calls.Single();
        Assert.Equal("state:SV_STANDINGS:eVar4=SV_STANDINGS", call.Kind + ":" + call.Name + ":" + call.Command);
    }

    [Fact]
    public void HomeBannerTracksTheTapThenTheSubscriptionEntry()
    {
        HomeBannerTracking.TrackHomeScreenSubscribe();

        Assert.Equal(new[] { "action:Home Page Subscribe Banner:eVar13=SV_HOME_SUBSCRIBE_BANNER,Prop13=SUBSCRIBE_BANNER_TAP",
                "state:SV_SUBSCRIBE:eVar4=SV_SUBSCRIBE,Prop10=HOMESCREEN" },
            AnalyticsSdk.Calls.Select(c => c.Kind + ":" + c.Name + ":" + c.Command));
    }
}
