using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Appboy;
using BelleBex.Config;
using BelleBex.Util;
using bellebex.app;
using bellebex.raceview;
using bellebex.ui;
using bellebex.unity;
using NativeAudio;
using RacecastFeed;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The RacecastFeed stand-in on a free port, with the shipped settings pointed at it.</summary>
internal sealed class LiveFeed : IDisposable
{
    private static readonly string ShippedDir = Application.streamingAssetsPath;
    /// <summary>
    /// A folder per instance, so parallel or repeated feeds do not share a settings file.
    /// </summary>
    private readonly string _dir = Path.Combine(Path.GetTempPath(), "rv-panels-" + Guid.NewGuid().ToString("N"));
    private readonly RacecastFeedServer _server;
    private bool _running = true;
    public int Port => _server.Port;

    public LiveFeed(RaceScript script = null, double speed = 1)
    {
        // Port 0 leaves the choice of a free port to the server, read back through Port.
        _server = new RacecastFeedServer(0, script ?? RaceScript.Load(Path.Combine(AppContext.BaseDirectory, "race.txt")), speed);
        _server.Start();
        Directory.CreateDirectory(_dir);
        string settings = File.ReadAllText(Path.Combine(ShippedDir, RVConfig.SETTINGS_FILE));
        File.WriteAllText(Path.Combine(_dir, RVConfig.SETTINGS_FILE), Regex.Replace(settings, @"127\.0\.0\.1:\d+/racecast", "127.0.0.1:" + _server.Port + "/racecast"));
        // Later settings writes by the tests land in this copy.
        Application.streamingAssetsPath = _dir;
        LoadSettings();
    }

    public static void LoadSettings()
    {
        // The loader is an enumerator and is drained here, synchronously, without a coroutine
        // runner.
        IEnumerator load = RVConfig.Instance.Load(null, null);
        while (load.MoveNext()) { }
    }

    public AppServices CreateRaceScene()
    {
        AppServices services = new GameObject("AppServices").AddComponent<AppServices>();
        new GameObject("RaceStateMachine").AddComponent<RaceStateMachine>();
        services.Get<RaceDataConnectionState>(true);
        return services;
    }

    /// <summary>Runs frames at the pace of the clock until done (15 s at most).</summary>
    public static void RunUntil(Func<bool> done, Action everyFrame = null)
    {
        DateTime start = DateTime.UtcNow, last = start;
        while (!done())
        {
            // Checking inside the loop fails the test after 15 s rather than hanging it.
            Assert.True((DateTime.UtcNow - start).TotalSeconds < 15, "timed out");
            Thread.Sleep(10);
            everyFrame?.Invoke();
            // Each frame gets the real elapsed time, so in-game timers follow the wall clock, the
            // feed server's pace included.
            EngineHost.RunFrame((float)(DateTime.UtcNow - last).TotalSeconds);
            last = DateTime.UtcNow;
        }
    }

    public void RunUntilRaceState()
    {
        RunUntil(() => RaceStateMachine.Instance.State == RaceStateMachine.RaceState.RACE && RaceFeedConnectionStatus.IsReceivingData);
    }

    public void Stop()
    {
        // The flag keeps a second Stop from reaching the server.
        if (_running) _server.Stop();
        _running = false;
    }

    public void Start()
    {
        _server.Start();
        _running = true;
    }

    /// <summary>
    /// The scene is cleared first so no component still uses the feed. The shipped path is restored
    /// before the reload, or the reload would read the deleted copy.
    /// </summary>
    public void Dispose()
    {
        EngineHost.ClearScene();
        Stop();
        Application.streamingAssetsPath = ShippedDir;
        LoadSettings();
        Directory.Delete(_dir, true);
    }
}

public class PanelsTests : IDisposable
{
    private const string RADIO = RVConfig.AUDIOBUTTON_RADIO, OFFICIALS = RVConfig.AUDIOBUTTON_OFFICIALS, DRIVER = RVConfig.AUDIOBUTTON_DRIVER, MUTE = RVConfig.AUDIOBUTTON_MUTE;
    private static readonly string[] FixedCameras = { "STANDS", "START_FINISH", "BACKSTRETCH" };

    public PanelsTests()
    {
        EngineHost.ClearScene();
        LiveFeed.LoadSettings();
        // Subscription, demo time, logged events and connection status are shared statics, so
        // every test starts from the same values.
        Bling.Instance.SetSubscribedForTest(false);
        Bling.Instance.SetDemoTimeForTest(0);
        AppboyBinding.LoggedEvents.Clear();
        RaceFeedConnectionStatus.Set(RaceFeedConnectionStatus.Status.DISCONNECTED, string.Empty, 0f);
    }

    public void Dispose()
    {
        EngineHost.ClearScene();
        Bling.Instance.SetSubscribedForTest(false);
        Bling.Instance.SetDemoTimeForTest(0);
    }

    private static PopupSelector_uGUI CreateSelector(string name, params string[] buttonNames)
    {
        GameObject panel = new GameObject(name);
        foreach (string buttonName in buttonNames)
        {
            new GameObject(buttonName, typeof(Button)).transform.SetParent(panel.transform);
        }
        return panel.AddComponent<PopupSelector_uGUI>();
    }

    private static void Tap(PopupSelector_uGUI selector, string buttonName)
    {
        selector.GetComponentsInChildren<Button>(true).First(b => b.name == buttonName).onClick.Invoke();
        EngineHost.RunFrame();
    }

    [Fact]
    public void AudioChannelsSelectShowTheOverlayAndLogVoluntaryTaps()
    {
        int exceptions = 0;
        // Exceptions thrown in handlers are counted from the log, since the test would not see
        // them otherwise.
        Application.LogCallback count = (text, stack, type) => exceptions += type == LogType.Exception ? 1 : 0;
        Application.logMessageReceived += count;
        using (LiveFeed feed = new LiveFeed())
        {
            AppServices services = feed.CreateRaceScene();
            PopupSelector_uGUI selector = CreateSelector("AudioPanel", RADIO, OFFICIALS, DRIVER, MUTE);
            AudioUGUIPanelInitializer_ps panel = selector.gameObject.AddComponent<AudioUGUIPanelInitializer_ps>();
            // The overlay starts hidden, so each later check shows what the last step turned it on
            // or off.
            GameObject overlay = panel.loadingOverlay = new GameObject("LoadingOverlay");
            overlay.SetActive(false);
            selector.gameObject.AddComponent<AppboyTrackAudioListener>().popupSelector = selector;
            AudioManagerService audio = services.Get<AudioManagerService>(false);
            EngineHost.RunFrame();

            // An unknown button name is refused.
            Assert.False(selector.SelectButton("Unknown", true, true, true, false));
            Tap(selector, DRIVER); // unpaid: refused
            Assert.Null(selector.currentSelection);
            Tap(selector, MUTE);
            Assert.Equal(MUTE, audio.getButtonNameFromCurrentMode());
            Assert.False(overlay.activeSelf);

            Bling.Instance.SetSubscribedForTest(true);
            Tap(selector, DRIVER);
            Assert.True(overlay.activeSelf);
            Assert.Null(RtmpPlayer.CurrentUrl); // no driver selected: nothing to stream
            // The start signal hides the overlay.
            RtmpPlayer.SignalStarted();
            Assert.False(overlay.activeSelf);
            // Picking a driver while on driver audio restarts the stream for that car and shows
            // the overlay again.
            services.Get<RaceDataConnectionState>(false).race.SelectedDriverID = 24;
            Assert.True(overlay.activeSelf);
            Assert.Equal("rtmp://127.0.0.1:1935/live/driver24", RtmpPlayer.CurrentUrl);
            // A failed stream also hides the overlay.
            RtmpPlayer.SignalFailed("CONNECT", "refused");
            Assert.False(overlay.activeSelf);

            Tap(selector, RADIO);
            Assert.True(overlay.activeSelf);
            // Radio gives no start signal here, so the overlay hides only after timeoutAmount.
            EngineHost.RunFor(panel.timeoutAmount + 0.5f);
            Assert.False(overlay.activeSelf);

            audio.SelectChannelFromButton(OFFICIALS); // made elsewhere: selected, but no user choice
            EngineHost.RunFrame();
            Assert.Equal(OFFICIALS, selector.currentSelection.name);
        }
        // Detached only after the feed is disposed, so exceptions during teardown are counted too.
        Application.logMessageReceived -= count;
        // Only taps the user chose are logged: the refused driver tap and the officials channel
        // set in code are absent.
        Assert.Equal(new[] { "Selected Mute Audio", "Selected Drivers Audio", "Selected Radio Audio" }, AppboyBinding.LoggedEvents.Select(e => e.Name));
        Assert.Equal(0, exceptions);
    }

    [Fact]
    public void PaidChannelsNeedSubscriptionOrDemoTime()
    {
        AppServices services = new GameObject("AppServices").AddComponent<AppServices>();
        AudioSelect select = new GameObject("AudioSelect", typeof(PanelSelector)).AddComponent<AudioSelect>();
        select.panelSelector = select.GetComponent<PanelSelector>();
        select.audioPanel = new GameObject("AudioPopup");

        // Unpaid, the driver choice does not open the audio popup.
        select.SelectDriver();
        Assert.False(select.audioPanel.activeSelf);
        Util.enterSubscribeFlow(); // the store answers unpaid
        select.SelectOfficials();
        Assert.Null(select.panelSelector.currentlySelectedAudioButton);
        select.SelectRadio();
        Assert.Equal(RADIO, select.panelSelector.currentlySelectedAudioButton);
        // Demo time alone permits a paid channel without a subscription.
        Bling.Instance.SetDemoTimeForTest(60);
        select.SelectDriver();
        Assert.Equal(DRIVER, services.Get<AudioManagerService>(false).getButtonNameFromCurrentMode());
        Assert.False(select.GetComponent<AudioInitializer_Common>().SelectionPermittedCheck("Unknown"));
    }

    private static BannerCarouselManager CreateCarousel(out RectTransform content)
    {
        GridLayoutGroup strip = new GameObject("Strip", typeof(RectTransform)).AddComponent<GridLayoutGroup>();
        // The cell width sets each step of the rotation: one panel on moves the content by -300,
        // two by -600.
        strip.cellSize = new Vector2(300f, 100f);
        content = strip.GetComponent<RectTransform>();
        GameObject go = new GameObject("Carousel");
        // The object is inactive so Awake sees contentLayout already set.
        go.SetActive(false);
        BannerCarouselManager carousel = go.AddComponent<BannerCarouselManager>();
        carousel.contentLayout = strip;
        go.SetActive(true);
        return carousel;
    }

    private static BannerAdInfo AddAd(BannerCarouselManager carousel, BannerCarouselItem.RequirementCondition subscription)
    {
        BannerAdInfo ad = new GameObject("Ad", typeof(RectTransform)).AddComponent<BannerAdInfo>();
        // The first child is the content that the subscription requirement turns on and off.
        new GameObject("Content").transform.SetParent(ad.transform);
        ad.subscriptionRequirement = subscription;
        carousel.addBannerItem(ad);
        return ad;
    }

    [Fact]
    public void BannerCarouselShowsPanelsByRaceFeedAndSubscription()
    {
        using (LiveFeed feed = new LiveFeed())
        {
            feed.CreateRaceScene();
            RectTransform content;
            BannerCarouselManager carousel = CreateCarousel(out content);
            BannerAdInfo ad = AddAd(carousel, BannerCarouselItem.RequirementCondition.RequiredFalse);

            // Before the race, the time-trial panel shows at the first position.
            LiveFeed.RunUntil(() => carousel.CurrentItem is TimeTrialStatsController);
            Assert.Equal(0f, content.anchoredPosition3D.x);
            feed.RunUntilRaceState();
            LiveFeed.RunUntil(() => carousel.CurrentItem is LeaderStatsBehaviour);
            Assert.Equal(-300f, content.anchoredPosition3D.x);
            EngineHost.RunFor(RVConfig.Instance.BannerAdDelay);
            Assert.Same(ad, carousel.CurrentItem);
            Assert.Equal(-600f, content.anchoredPosition3D.x);

            // The ad requires no subscription, so subscribing disables it and the rotation goes
            // back to the leader panel.
            Bling.Instance.SetSubscribedForTest(true);
            EngineHost.RunFrame();
            Assert.False(ad.enabled);
            Assert.IsType<LeaderStatsBehaviour>(carousel.CurrentItem);

            // The race connection shut down: the feed is not live and no panel is left to show,
            // so the rotation must not hang.
            UnityEngine.Object.Destroy(AppServices.Instance.Get<RaceDataConnectionState>(false));
            EngineHost.RunFrame();
            Assert.Equal(RaceFeedConnectionStatus.Status.DISCONNECTED, RaceFeedConnectionStatus.Current);
            LiveFeed.RunUntil(() => !carousel.CurrentItem.enabled);
            // Running a further full delay with nothing left to show must not hang or throw.
            EngineHost.RunFor(RVConfig.Instance.BannerAdDelay);
        }
    }

    [Fact]
    public void CarouselOpenedAgainRotatesLiveConfiguredPanels()
    {
        using (new LiveFeed())
        {
            // Two banner ads from settings, which a carousel builds on its own.
            File.WriteAllText(Path.Combine(Application.streamingAssetsPath, RVConfig.SETTINGS_FILE), "{ \"bannerAds\": [ { \"name\": \"Ad1\" }, { \"name\": \"Ad2\" } ] }");
            LiveFeed.LoadSettings();
            new GameObject("RaceStateMachine").AddComponent<RaceStateMachine>();
            RectTransform content;
            // A carousel destroyed before its first rotation must not stop a later one from
            // rotating.
            UnityEngine.Object.Destroy(CreateCarousel(out content).gameObject);
            EngineHost.RunFrame();

            BannerCarouselManager carousel = CreateCarousel(out content);
            LiveFeed.RunUntil(() => carousel.CurrentItem != null && carousel.CurrentItem.name == "Ad1");
            EngineHost.RunFor(RVConfig.Instance.BannerAdDelay);
            // One delay moves from the first configured ad to the second.
            Assert.Equal("Ad2", carousel.CurrentItem.name);
        }
    }

    [Fact]
    public void SubscribersOnlyPanelShowsWithTheSubscription()
    {
        new GameObject("RaceStateMachine").AddComponent<RaceStateMachine>();
        RectTransform content;
        BannerAdInfo ad = AddAd(CreateCarousel(out content), BannerCarouselItem.RequirementCondition.RequiredTrue);
        EngineHost.RunFrame();
        // Both the component and its content are off.
        Assert.False(ad.enabled || ad.transform.GetChild(0).gameObject.activeSelf);

        Bling.Instance.SetSubscribedForTest(true);
        // No frame runs before this check: the subscription change takes effect at once.
        Assert.True(ad.enabled && ad.transform.GetChild(0).gameObject.activeSelf);
    }

    [Fact]
    public void CameraPanelSelectsByRaceFeedAndSubscription()
    {
        using (LiveFeed feed = new LiveFeed())
        {
            feed.CreateRaceScene();
            PopupSelector_uGUI selector = CreateSelector("CameraPanel", new[] { "DRIVER", "LOCKED" }.Concat(FixedCameras).ToArray());
            CameraPanelInitializer_uGUI cameras = new GameObject("Cameras").AddComponent<CameraPanelInitializer_uGUI>();
            cameras.cameraPanelUI = selector;
            cameras.openCameraName = "DRIVER";
            cameras.lockedCameraName = "LOCKED";
            cameras.fixedCameraButtonNames = FixedCameras;
            Button[] buttons = selector.GetComponentsInChildren<Button>(true);

            // Before the race, a fixed camera is chosen and every button is usable.
            cameras.ManualStart();
            Assert.Contains(selector.currentSelection.name, FixedCameras);
            Assert.All(buttons, b => Assert.True(b.interactable));
            feed.RunUntilRaceState();
            // In the race without a subscription, the locked camera is forced and every button is
            // disabled.
            Assert.Equal("LOCKED", selector.currentSelection.name);
            Assert.All(buttons, b => Assert.False(b.interactable));
            Bling.Instance.SetSubscribedForTest(true);
            EngineHost.RunFrame();
            // Subscribing brings the driver camera back and re-enables the buttons.
            Assert.Equal("DRIVER", selector.currentSelection.name);
            Assert.All(buttons, b => Assert.True(b.interactable));
        }
    }

    [Fact]
    public void JoinButtonIsEnabledOnlyWhileDataComesIn()
    {
        using (LiveFeed feed = new LiveFeed())
        {
            feed.CreateRaceScene();
            GameObject go = new GameObject("Join");
            // Kept inactive until the references are wired, so Awake sees them.
            go.SetActive(false);
            Button button = go.AddComponent<Button>();
            Image label = new GameObject("Label").AddComponent<Image>();
            label.transform.SetParent(go.transform);
            EnableOnValidConnection_uGUI enabler = go.AddComponent<EnableOnValidConnection_uGUI>();
            enabler.buttonObject = button;
            JoinButtonController join = enabler.joinButton = go.AddComponent<JoinButtonController>();
            go.SetActive(true);

            EngineHost.RunFrame();
            Assert.False(button.interactable || join.PressEnabled);
            // The label colour follows the button's disabled and normal colours.
            Assert.Equal(button.colors.disabledColor, label.color);
            LiveFeed.RunUntil(() => button.interactable);
            Assert.True(join.PressEnabled);
            Assert.Equal(button.colors.normalColor, label.color);
            // Stopping the feed must disable the button again once data stops.
            feed.Stop();
            LiveFeed.RunUntil(() => !button.interactable);
            Assert.False(join.PressEnabled);
        }
    }
}
