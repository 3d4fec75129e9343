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

/// <summary>
/// A RacecastFeed stand-in on a free port and the shipped settings pointed at it, for the time of a test.
/// </summary>
internal sealed class LiveFeed : IDisposable
{
    private static readonly string ShippedDir = Application.streamingAssetsPath;
    private readonly string _dir = Path.Combine(Path.GetTempPath(), "rv-panels-" + Guid.NewGuid().ToString("N"));
    private readonly RacecastFeedServer _server;
    private bool _running;

    public LiveFeed()
    {
        _server = new RacecastFeedServer(0, RaceScript.Load(Path.Combine(AppContext.BaseDirectory, "race.txt")));
        _server.Start();
        _running = true;
        Directory.CreateDirectory(_dir);
        string settings = File.ReadAllText(Path.Combine(ShippedDir, RVConfig.SETTINGS_FILE));
        File.WriteAllText(Path.Combine(_dir, RVConfig.SETTINGS_FILE), Regex.Replace(settings, @"127\.0\.0\.1:\d+", "127.0.0.1:" + _server.Port));
        Application.streamingAssetsPath = _dir;
        LoadSettings();
    }

    public static void LoadSettings()
    {
        IEnumerator load = RVConfig.Instance.Load(null, null);
        while (load.MoveNext()) { }
    }

    /// <summary>The app's services with the race connection, and the race state machine.</summary>
    public AppServices CreateRaceScene()
    {
        AppServices services = new GameObject("AppServices").AddComponent<AppServices>();
        new GameObject("RaceStateMachine").AddComponent<RaceStateMachine>();
        services.Get<RaceDataConnectionState>(true);
        return services;
    }

    /// <summary>Runs frames at the pace of the clock until done, for at most 15 s.</summary>
    public static void RunUntil(Func<bool> done)
    {
        DateTime start = DateTime.UtcNow, last = start;
        while (!done())
        {
            Assert.True((DateTime.UtcNow - start).TotalSeconds < 15, "timed out");
            Thread.Sleep(10);
            DateTime now = DateTime.UtcNow;
            EngineHost.RunFrame((float)(now - last).TotalSeconds);
            last = now;
        }
    }

    public void RunUntilRaceState()
    {
        RunUntil(() => RaceStateMachine.Instance.State == RaceStateMachine.RaceState.RACE && RaceFeedConnectionStatus.IsReceivingData);
    }

    public void Stop()
    {
        if (_running)
        {
            _server.Stop();
            _running = false;
        }
    }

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
    private static readonly string[] AudioButtons = { RVConfig.AUDIOBUTTON_RADIO, RVConfig.AUDIOBUTTON_OFFICIALS, RVConfig.AUDIOBUTTON_DRIVER, RVConfig.AUDIOBUTTON_MUTE };
    private static readonly string[] FixedCameras = { "STANDS", "START_FINISH", "BACKSTRETCH" };

    public PanelsTests()
    {
        EngineHost.ClearScene();
        LiveFeed.LoadSettings();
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
            GameObject button = new GameObject(buttonName);
            button.transform.SetParent(panel.transform);
            button.AddComponent<Button>();
        }
        return panel.AddComponent<PopupSelector_uGUI>();
    }

    private static void Tap(PopupSelector_uGUI selector, string buttonName)
    {
        selector.GetComponentsInChildren<Button>(true).First(b => b.name == buttonName).onClick.Invoke();
        EngineHost.RunFrame();
    }

    private static AudioUGUIPanelInitializer_ps CreateAudioPanel(out PopupSelector_uGUI selector)
    {
        selector = CreateSelector("AudioPanel", AudioButtons);
        selector.defaultButtonName = RVConfig.AUDIOBUTTON_RADIO;
        AudioUGUIPanelInitializer_ps panel = selector.gameObject.AddComponent<AudioUGUIPanelInitializer_ps>();
        panel.loadingOverlay = new GameObject("LoadingOverlay");
        panel.loadingOverlay.SetActive(false);
        selector.gameObject.AddComponent<AppboyTrackAudioListener>().popupSelector = selector;
        EngineHost.RunFrame();
        return panel;
    }

    [Fact]
    public void AudioChannelsSelectShowTheOverlayAndLogVoluntaryTaps()
    {
        using (LiveFeed feed = new LiveFeed())
        {
            AppServices services = feed.CreateRaceScene();
            PopupSelector_uGUI selector;
            AudioUGUIPanelInitializer_ps panel = CreateAudioPanel(out selector);
            AudioManagerService audio = services.Get<AudioManagerService>(false);

            Tap(selector, RVConfig.AUDIOBUTTON_DRIVER); // unpaid: refused
            Assert.Equal(RVConfig.AUDIOBUTTON_RADIO, selector.currentSelection.name);
            Assert.Empty(AppboyBinding.LoggedEvents);

            Tap(selector, RVConfig.AUDIOBUTTON_MUTE);
            Assert.Equal(RVConfig.AUDIOBUTTON_MUTE, audio.getButtonNameFromCurrentMode());
            Assert.False(panel.loadingOverlay.activeSelf);

            Bling.Instance.SetSubscribedForTest(true);
            Tap(selector, RVConfig.AUDIOBUTTON_DRIVER);
            Assert.True(panel.loadingOverlay.activeSelf);
            RtmpPlayer.SignalStarted();
            Assert.False(panel.loadingOverlay.activeSelf);

            services.Get<RaceDataConnectionState>(false).race.SelectedDriverID = 24;
            Assert.True(panel.loadingOverlay.activeSelf);
            RtmpPlayer.SignalFailed("CONNECT", "refused");
            Assert.False(panel.loadingOverlay.activeSelf);

            Tap(selector, RVConfig.AUDIOBUTTON_RADIO);
            Assert.True(panel.loadingOverlay.activeSelf);
            EngineHost.RunFor(panel.timeoutAmount + 0.5f);
            Assert.False(panel.loadingOverlay.activeSelf);

            // A channel change made elsewhere moves the selection but is no user choice.
            audio.SelectChannelFromButton(RVConfig.AUDIOBUTTON_OFFICIALS);
            EngineHost.RunFrame();
            Assert.Equal(RVConfig.AUDIOBUTTON_OFFICIALS, selector.currentSelection.name);
            Assert.Equal(new[] { "Selected Mute Audio", "Selected Drivers Audio", "Selected Radio Audio" }, AppboyBinding.LoggedEvents.Select(e => e.Name));
        }
    }

    [Fact]
    public void PaidChannelsNeedSubscriptionOrDemoTime()
    {
        new GameObject("AppServices").AddComponent<AppServices>();
        AudioInitializer_Common rules = new GameObject("Audio").AddComponent<AudioInitializer_Common>();

        Assert.True(rules.ClickPermittedCheck(RVConfig.AUDIOBUTTON_RADIO));
        Assert.True(rules.SelectionPermittedCheck(RVConfig.AUDIOBUTTON_MUTE));
        Assert.False(rules.ClickPermittedCheck(RVConfig.AUDIOBUTTON_DRIVER));
        Assert.False(rules.SelectionPermittedCheck(RVConfig.AUDIOBUTTON_OFFICIALS));
        Assert.False(rules.SelectionPermittedCheck("Unknown"));

        Util.enterSubscribeFlow(); // the store answers unpaid
        Assert.False(rules.SelectionPermittedCheck(RVConfig.AUDIOBUTTON_DRIVER));

        Bling.Instance.SetDemoTimeForTest(60);
        Assert.True(rules.ClickPermittedCheck(RVConfig.AUDIOBUTTON_DRIVER));
        Assert.True(rules.SelectionPermittedCheck(RVConfig.AUDIOBUTTON_OFFICIALS));
    }

    [Fact]
    public void AudioSelectAppliesOnlyPermittedChoicesAndClosesThePanel()
    {
        AppServices services = new GameObject("AppServices").AddComponent<AppServices>();
        GameObject go = new GameObject("AudioSelect");
        AudioSelect select = go.AddComponent<AudioSelect>();
        select.panelSelector = go.AddComponent<PanelSelector>();
        select.audioPanel = new GameObject("AudioPopup");
        EngineHost.RunFrame();

        select.audioPanel.SetActive(true);
        select.SelectDriver();
        Assert.False(select.audioPanel.activeSelf);
        Assert.Null(select.panelSelector.currentlySelectedAudioButton);

        select.SelectRadio();
        Assert.Equal(RVConfig.AUDIOBUTTON_RADIO, select.panelSelector.currentlySelectedAudioButton);
        Assert.Equal(RVConfig.AUDIOBUTTON_RADIO, services.Get<AudioManagerService>(false).getButtonNameFromCurrentMode());
    }

    [Fact]
    public void SelectorRefusesUnknownButtonsAndReportsVoluntaryChanges()
    {
        PopupSelector_uGUI selector = CreateSelector("Popup", "A", "B");
        selector.IsSelectionPermitted = name => name != "B";
        string changes = "";
        selector.OnSelectionChange += (name, voluntary) => changes += name + voluntary + ";";

        Assert.False(selector.SelectButton("C", true, true, true, false));
        Assert.True(selector.SelectButton("B", true, true, true, false));
        Assert.Null(selector.currentSelection);
        Tap(selector, "A");
        Assert.True(selector.SelectButton("A", false, true, true, false)); // already selected
        Assert.Equal("ATrue;", changes);
    }

    private static BannerCarouselManager CreateCarousel(out GridLayoutGroup strip)
    {
        strip = new GameObject("Strip").AddComponent<GridLayoutGroup>();
        strip.gameObject.AddComponent<RectTransform>();
        strip.cellSize = new Vector2(300f, 100f);
        GameObject go = new GameObject("Carousel");
        go.SetActive(false);
        BannerCarouselManager carousel = go.AddComponent<BannerCarouselManager>();
        carousel.contentLayout = strip;
        go.SetActive(true);
        return carousel;
    }

    [Fact]
    public void BannerCarouselShowsPanelsByRaceFeedAndSubscription()
    {
        using (LiveFeed feed = new LiveFeed())
        {
            feed.CreateRaceScene();
            GridLayoutGroup strip;
            BannerCarouselManager carousel = CreateCarousel(out strip);
            BannerAdInfo ad = new GameObject("SubscribeAd").AddComponent<BannerAdInfo>();
            ad.gameObject.AddComponent<RectTransform>();
            ad.subscriptionRequirement = BannerCarouselItem.RequirementCondition.RequiredFalse;
            carousel.addBannerItem(ad);
            RectTransform content = strip.GetComponent<RectTransform>();

            LiveFeed.RunUntil(() => carousel.CurrentItem is TimeTrialStatsController);
            Assert.Equal(0f, content.anchoredPosition3D.x);

            feed.RunUntilRaceState();
            LiveFeed.RunUntil(() => carousel.CurrentItem is LeaderStatsBehaviour);
            Assert.Equal(-300f, content.anchoredPosition3D.x);
            Assert.False(carousel.PreviousItem.IsLoaded);
            EngineHost.RunFor(RVConfig.Instance.BannerAdDelay);
            Assert.Same(ad, carousel.CurrentItem);
            Assert.Equal(-600f, content.anchoredPosition3D.x);

            Bling.Instance.SetSubscribedForTest(true);
            EngineHost.RunFrame();
            Assert.False(ad.enabled);
            Assert.IsType<LeaderStatsBehaviour>(carousel.CurrentItem);

            feed.Stop();
            LiveFeed.RunUntil(() => !carousel.CurrentItem.enabled);
            EngineHost.RunFor(RVConfig.Instance.BannerAdDelay);
        }
    }

    [Fact]
    public void PanelsWithASubscriptionRequirementFollowTheSubscription()
    {
        new GameObject("RaceStateMachine").AddComponent<RaceStateMachine>();
        GridLayoutGroup strip;
        BannerCarouselManager carousel = CreateCarousel(out strip);
        BannerAdInfo subscribersOnly = new GameObject("Extra").AddComponent<BannerAdInfo>();
        subscribersOnly.gameObject.AddComponent<RectTransform>();
        subscribersOnly.subscriptionRequirement = BannerCarouselItem.RequirementCondition.RequiredTrue;
        new GameObject("Content").transform.SetParent(subscribersOnly.transform);
        carousel.addBannerItem(subscribersOnly);
        EngineHost.RunFrame();
        Assert.False(subscribersOnly.enabled);
        Assert.False(subscribersOnly.transform.GetChild(0).gameObject.activeSelf);

        Bling.Instance.SetSubscribedForTest(true);
        Assert.True(subscribersOnly.enabled);
        Assert.True(subscribersOnly.transform.GetChild(0).gameObject.activeSelf);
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

            cameras.ManualStart();
            Assert.Contains(selector.currentSelection.name, FixedCameras);
            Assert.All(buttons, b => Assert.True(b.interactable));

            feed.RunUntilRaceState();
            Assert.Equal("LOCKED", selector.currentSelection.name);
            Assert.All(buttons, b => Assert.False(b.interactable));

            Bling.Instance.SetSubscribedForTest(true);
            EngineHost.RunFrame();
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
            go.SetActive(false);
            Button button = go.AddComponent<Button>();
            Image label = new GameObject("Label").AddComponent<Image>();
            label.transform.SetParent(go.transform);
            EnableOnValidConnection_uGUI enabler = go.AddComponent<EnableOnValidConnection_uGUI>();
            enabler.buttonObject = button;
            enabler.joinButton = go.AddComponent<JoinButtonController>();
            go.SetActive(true);

            EngineHost.RunFrame();
            Assert.False(button.interactable);
            Assert.False(enabler.joinButton.PressEnabled);
            Assert.Equal(button.colors.disabledColor, label.color);

            LiveFeed.RunUntil(() => button.interactable);
            Assert.True(enabler.joinButton.PressEnabled);
            Assert.Equal(button.colors.normalColor, label.color);

            feed.Stop();
            LiveFeed.RunUntil(() => !button.interactable);
            Assert.False(enabler.joinButton.PressEnabled);
        }
    }
}
