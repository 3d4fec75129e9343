/*
 * Checks that settings load from the streaming-assets folder and then drive the home menu, info
 * text, dotted-key lookups, time-trial gating, drivers tabs and back-key navigation. The
 * constructor points Application.streamingAssetsPath at a fresh temp directory. WriteSettings puts
 * the text for a test there, and Load drives the RVConfig coroutine to its end and collects the
 * errors it reports. HomeScene builds the navigation, modal-dialogue and drivers objects that
 * HomeButtonController works with. Dispose restores the shipped path and reloads, so the
 * RVConfig.Instance singleton does not keep one test's settings for the next, and then deletes the
 * temp directory.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using BelleBex.Config;
using bellebex.app;
using bellebex.ui;
using bellebex.unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SettingsTests : IDisposable
{
    /// <summary>
    /// The shipped settings sit next to the test binaries; they are the base text for WriteSettings
    /// and the source that Dispose reloads.
    /// </summary>
    private static readonly string ShippedDir = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
    /// <summary>
    /// Each test instance gets its own directory, so files written by one test are never read by
    /// another.
    /// </summary>
    private readonly string _dir = Directory.CreateTempSubdirectory("rv-settings-").FullName;

    public SettingsTests()
    {
        EngineHost.ClearScene();
        // Until WriteSettings runs, this directory is empty, and
        // MissingOrMalformedFileCallsOnError relies on that to get LOAD_FAILED.
        Application.streamingAssetsPath = _dir;
    }

    public void Dispose()
    {
        Application.streamingAssetsPath = ShippedDir;
        // Reloading resets the shared RVConfig.Instance to the shipped settings; any errors from
        // this load are ignored.
        Load();
        EngineHost.ClearScene();
        Directory.Delete(_dir, true);
    }

    /// <summary>By default the shipped settings with the time trials feature turned off.</summary>
    private void WriteSettings(string text = null)
    {
        // The replacement is textual, so it only applies where the shipped file spells the key,
        // colon and single space exactly this way.
        text = text ?? File.ReadAllText(Path.Combine(ShippedDir, RVConfig.SETTINGS_FILE)).Replace("\"timeTrialEnabled\": true", "\"timeTrialEnabled\": false");
        File.WriteAllText(Path.Combine(_dir, RVConfig.SETTINGS_FILE), text);
    }

    private static List<string> Load()
    {
        var errors = new List<string>();
        // The progress callback is ignored, and each error is recorded as "file:type", for example
        // "settings.json:PARSE_FAILED".
        IEnumerator load = RVConfig.Instance.Load((step, total, file) => { }, (step, total, file, type, msg) => errors.Add(file + ":" + type));
        // Pumping the enumerator by hand runs the load on the calling thread with no frames in
        // between.
        while (load.MoveNext()) { }
        return errors;
    }

    [Fact]
    public void MenuAndInfoLabelsComeFromSettingsAtStart()
    {
        WriteSettings();
        Assert.Empty(Load());
        var menu = new GameObject("Menu").AddComponent<HomepageMenuPanelInitializer_uGUI>();
        // Slots 1 and 2 are left null, so the initializer has to cope with unassigned labels; only
        // slots 0 and 3 are asserted.
        menu.buttonLabels = new[] { new GameObject("b0").AddComponent<Text>(), null, null, new GameObject("b3").AddComponent<Text>() };
        var info = new GameObject("Info").AddComponent<InfoPanelInitializer_uGUI>();
        info.IntroText = new GameObject("Intro").AddComponent<TextMeshProUGUI>();
        // One frame gives the initializers their start-up pass, in which they read the labels from
        // the loaded settings.
        EngineHost.RunFrame();

        Assert.Equal("Live Race", menu.buttonLabels[0].text);
        Assert.Equal("Drivers", menu.buttonLabels[3].text);
        Assert.StartsWith("The race has not started", info.IntroText.text);
    }

    [Fact]
    public void DottedKeysWalkNestedObjects()
    {
        WriteSettings("{\"a\": {\"b\": {\"c\": \"deep\", \"n\": 5}}}");
        Load();
        Assert.Equal("deep", RVConfig.Instance.GetSetting("a.b.c"));
        // The number 5 in the JSON comes back as the string "5".
        Assert.Equal("5", RVConfig.Instance.GetSetting("a.b.n"));
        // A missing middle key and a path that goes past a leaf value both give null, while
        // GetSettingString turns a missing key into an empty string.
        Assert.Null(RVConfig.Instance.GetSetting("a.x.c"));
        Assert.Null(RVConfig.Instance.GetSetting("a.b.c.d"));
        Assert.Equal(string.Empty, RVConfig.Instance.GetSettingString("a.b.missing"));
    }

    [Fact]
    public void MissingOrMalformedFileCallsOnError()
    {
        // No file exists yet, so the first load reports exactly one LOAD_FAILED; the truncated
        // JSON then gives exactly one PARSE_FAILED.
        Assert.Equal(new[] { "settings.json:LOAD_FAILED" }, Load());
        WriteSettings("{ \"feed\": ");
        Assert.Equal(new[] { "settings.json:PARSE_FAILED" }, Load());
    }

    /// <summary>
    /// Builds the singletons and prefabs the home buttons work with: a modal popup whose one OK
    /// slot has a Label child, and a drivers prefab with one chase tab and three tabs. One frame is
    /// run before returning, so the components have started.
    /// </summary>
    private static HomeButtonController HomeScene(GameObject flyoverPrefab)
    {
        new GameObject("Navigation").AddComponent<NavigationController>();
        new GameObject("Back").AddComponent<SystemBackButtonController>();
        new GameObject("Modules").AddComponent<AppSceneModules>();
        var popup = EngineHost.CreatePrefab("Popup").AddComponent<ModalDialoguePopup>();
        popup.TitleLabel = EngineHost.CreatePrefab("Title", popup.transform).AddComponent<Text>();
        popup.BodyLabel = EngineHost.CreatePrefab("Body", popup.transform).AddComponent<Text>();
        GameObject ok = EngineHost.CreatePrefab("Ok", popup.transform);
        EngineHost.CreatePrefab("Label", ok.transform).AddComponent<Text>();
        popup.ButtonSlots = new[] { ok.AddComponent<Button>() };
        new GameObject("Modal").AddComponent<ModalDialogueController>().PopupPrefab = popup;

        GameObject drivers = EngineHost.CreatePrefab("Drivers");
        drivers.AddComponent<ChaseTabsEnabler>().ChaseTabs = new[] { EngineHost.CreatePrefab("ChaseTab", drivers.transform) };
        var tabs = drivers.AddComponent<TabsController_uGUI>();
        tabs.TabButtons = new TabsController_uGUI.TabButton[3];
        for (int i = 0; i < 3; i++)
            tabs.TabButtons[i] = new TabsController_uGUI.TabButton
            {
                toggle = EngineHost.CreatePrefab("Tab" + i, drivers.transform).AddComponent<Toggle>(),
                content = EngineHost.CreatePrefab("Content" + i, drivers.transform),
            };
        var home = new GameObject("Home").AddComponent<HomeButtonController>();
        home.DriversPrefab = drivers;
        home.FlyoverPrefab = flyoverPrefab;
        EngineHost.RunFrame();
        return home;
    }

    [Fact]
    public void DriversOpensOnItsTabUnderTheNavigationStack()
    {
        WriteSettings();
        Load();
        HomeButtonController home = HomeScene(EngineHost.CreatePrefab("Flyover"));

        // Under the shipped settings, the drivers screen opens on the second tab (index 1), both
        // toggle and content, with its chase tab hidden.
        home.navigateToDrivers();
        var tabs = UnityEngine.Object.FindObjectOfType<TabsController_uGUI>();
        GameObject drivers = tabs.gameObject;
        Assert.True(drivers.activeInHierarchy);
        Assert.Equal(new[] { false, true, false }, Array.ConvertAll(tabs.TabButtons, t => t.toggle.isOn));
        Assert.Equal(new[] { false, true, false }, Array.ConvertAll(tabs.TabButtons, t => t.content.activeSelf));
        Assert.False(drivers.GetComponent<ChaseTabsEnabler>().ChaseTabs[0].activeSelf);

        // Pushing another screen deactivates drivers, and popping it reactivates them; one frame
        // after the pop, the flyover clone no longer exists.
        NavigationController.Instance.Push(UnityEngine.Object.Instantiate(home.FlyoverPrefab));
        Assert.False(drivers.activeSelf);
        NavigationController.Instance.Pop();
        EngineHost.RunFrame();
        Assert.True(drivers.activeSelf);
        Assert.Null(GameObject.Find("Flyover(Clone)"));
    }

    [Fact]
    public void DisabledTimeTrialsShowsTheAlertAndItsButtonClosesIt()
    {
        WriteSettings();
        Load();
        HomeButtonController home = HomeScene(null);

        // With time trials off, the call shows an alert instead of creating a
        // TimeTrialSceneModule, and the alert's only button closes it.
        home.goToTimeTrials();
        var popup = UnityEngine.Object.FindObjectOfType<ModalDialoguePopup>();
        Assert.Equal("Time Trials", popup.TitleLabel.text);
        Assert.Equal("Time trials are not available right now.", popup.BodyLabel.text);
        Assert.Null(UnityEngine.Object.FindObjectOfType<TimeTrialSceneModule>());
        popup.ButtonSlots[0].onClick.Invoke();
        EngineHost.RunFrame();
        Assert.Null(UnityEngine.Object.FindObjectOfType<ModalDialoguePopup>());

        // Rewriting the unmodified shipped file and reloading is enough, because the same home
        // controller reads the setting again when it is called.
        WriteSettings(File.ReadAllText(Path.Combine(ShippedDir, RVConfig.SETTINGS_FILE)));
        Load();
        home.goToTimeTrials();
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<TimeTrialSceneModule>());
    }

    [Fact]
    public void BackKeyClosesTheLatestScreenThenPopsTheFlyover()
    {
        WriteSettings();
        Load();
        GameObject flyover = EngineHost.CreatePrefab("Flyover");
        flyover.AddComponent<OnPressLoadFlyover>();
        HomeScene(flyover).navigateToFlyover();
        GameObject info = new GameObject("InfoScreen");
        info.AddComponent<InfoScreenClose>().root = info;
        EngineHost.RunFrame();

        // The first Escape closes only the most recent screen (InfoScreen) and leaves the flyover;
        // the second Escape pops the flyover. Each press gets two frames.
        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.RunFrames(2);
        Assert.Null(GameObject.Find("InfoScreen"));
        Assert.NotNull(GameObject.Find("Flyover(Clone)"));

        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.RunFrames(2);
        Assert.Null(GameObject.Find("Flyover(Clone)"));
    }
}
