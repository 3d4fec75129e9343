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
    private static readonly string SettingsPath = Path.Combine(Application.streamingAssetsPath, RVConfig.SETTINGS_FILE);
    private readonly string _shipped = File.ReadAllText(SettingsPath);

    public SettingsTests() { EngineHost.ClearScene(); }

    public void Dispose()
    {
        File.WriteAllText(SettingsPath, _shipped);
        RunLoad(null);
        EngineHost.ClearScene();
    }

    /// <summary>Replaces the shipped settings, by default with the time trials feature turned off.</summary>
    private void WriteSettings(string text = null)
    {
        File.WriteAllText(SettingsPath, text ?? _shipped.Replace("\"timeTrialEnabled\": true", "\"timeTrialEnabled\": false"));
    }

    private static List<string> RunLoad(List<string> errors)
    {
        IEnumerator load = RVConfig.Instance.Load((step, total, file) => { },
            (step, total, file, type, msg) => errors?.Add(file + ":" + type + ":" + msg));
        while (load.MoveNext()) { }
        return errors;
    }

    private static Text AddText(string name, Transform parent)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent);
        return go.AddComponent<Text>();
    }

    [Fact]
    public void MenuAndInfoLabelsComeFromSettingsAtStart()
    {
        WriteSettings();
        Assert.Empty(RunLoad(new List<string>()));

        var menu = new GameObject("Menu").AddComponent<HomepageMenuPanelInitializer_uGUI>();
        menu.buttonLabels = new[] { AddText("b0", menu.transform), null, AddText("b2", menu.transform), AddText("b3", menu.transform) };
        var info = new GameObject("Info").AddComponent<InfoPanelInitializer_uGUI>();
        info.IntroText = new GameObject("Intro").AddComponent<TextMeshProUGUI>();
        EngineHost.RunFrame();

        Assert.Equal(RVConfig.Instance.GetSetting("strings.homeMenuLabels.button0"), menu.buttonLabels[0].text);
        Assert.Equal("Drivers", menu.buttonLabels[3].text);
        Assert.StartsWith("The race has not started", info.IntroText.text);
        Assert.False(RVConfig.Instance.TimeTrialEnabled);
        Assert.True(RVConfig.Instance.FlyoverEnabled);
        Assert.StartsWith("ws://127.0.0.1:", RVConfig.Instance.Feed);
    }

    [Fact]
    public void DottedKeysWalkNestedObjects()
    {
        WriteSettings("{\"a\": {\"b\": {\"c\": \"deep\", \"n\": 5}}, \"flag\": false}");
        RunLoad(null);

        Assert.Equal("deep", RVConfig.Instance.GetSetting("a.b.c"));
        Assert.Equal("5", RVConfig.Instance.GetSetting("a.b.n"));
        Assert.Null(RVConfig.Instance.GetSetting("a.x.c"));
        Assert.Null(RVConfig.Instance.GetSetting("a.b.c.d"));
        Assert.Equal(string.Empty, RVConfig.Instance.GetSettingString("a.b.missing"));
    }

    [Fact]
    public void MissingOrMalformedFileCallsOnError()
    {
        File.Delete(SettingsPath);
        List<string> errors = RunLoad(new List<string>());
        Assert.Single(errors);
        Assert.StartsWith("settings.json:LOAD_FAILED:", errors[0]);

        WriteSettings("{ \"feed\": ");
        errors = RunLoad(new List<string>());
        Assert.Single(errors);
        Assert.StartsWith("settings.json:PARSE_FAILED:", errors[0]);
    }

    private static GameObject PanelPrefab(string name, int tabs)
    {
        GameObject panel = EngineHost.CreatePrefab(name);
        var chase = panel.AddComponent<ChaseTabsEnabler>();
        chase.ChaseTabs = new[] { EngineHost.CreatePrefab("ChaseTab", panel.transform) };
        var tabsController = panel.AddComponent<TabsController_uGUI>();
        tabsController.TabButtons = new TabsController_uGUI.TabButton[tabs];
        for (int i = 0; i < tabs; i++)
        {
            tabsController.TabButtons[i] = new TabsController_uGUI.TabButton
            {
                toggle = EngineHost.CreatePrefab("Tab" + i, panel.transform).AddComponent<Toggle>(),
                content = EngineHost.CreatePrefab("Content" + i, panel.transform),
            };
        }
        return panel;
    }

    private static HomeButtonController HomeScene()
    {
        new GameObject("Navigation").AddComponent<NavigationController>();
        new GameObject("Back").AddComponent<SystemBackButtonController>();
        var modal = new GameObject("Modal").AddComponent<ModalDialogueController>();
        GameObject popup = EngineHost.CreatePrefab("Popup");
        var popupScript = popup.AddComponent<ModalDialoguePopup>();
        popupScript.TitleLabel = EngineHost.CreatePrefab("Title", popup.transform).AddComponent<Text>();
        popupScript.BodyLabel = EngineHost.CreatePrefab("Body", popup.transform).AddComponent<Text>();
        GameObject slot = EngineHost.CreatePrefab("Ok", popup.transform);
        EngineHost.CreatePrefab("Label", slot.transform).AddComponent<Text>();
        popupScript.ButtonSlots = new[] { slot.AddComponent<Button>() };
        modal.PopupPrefab = popupScript;
        new GameObject("Modules").AddComponent<AppSceneModules>();

        var home = new GameObject("Home").AddComponent<HomeButtonController>();
        home.DriversPrefab = PanelPrefab("Drivers", 3);
        home.FlyoverPrefab = EngineHost.CreatePrefab("Flyover");
        EngineHost.RunFrame();
        return home;
    }

    [Fact]
    public void DriversOpensOnItsTabAndFlyoverPushesOverIt()
    {
        WriteSettings();
        RunLoad(null);
        HomeButtonController home = HomeScene();

        home.navigateToDrivers();
        EngineHost.RunFrame();
        var tabs = UnityEngine.Object.FindObjectOfType<TabsController_uGUI>();
        GameObject drivers = tabs.gameObject;
        Assert.True(drivers.activeInHierarchy);
        Assert.Equal(new[] { false, true, false }, Array.ConvertAll(tabs.TabButtons, t => t.toggle.isOn));
        Assert.True(tabs.TabButtons[1].content.activeSelf);
        Assert.False(drivers.GetComponent<ChaseTabsEnabler>().ChaseTabs[0].activeSelf);

        // One panel at a time through the controller: a second route is ignored while one is open.
        home.navigateToFlyover();
        Assert.Null(GameObject.Find("Flyover(Clone)"));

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
        RunLoad(null);
        HomeButtonController home = HomeScene();

        home.goToTimeTrials();
        EngineHost.RunFrame();
        var popup = UnityEngine.Object.FindObjectOfType<ModalDialoguePopup>();
        Assert.Equal("Time Trials", popup.TitleLabel.text);
        Assert.Equal("Time trials are not available right now.", popup.BodyLabel.text);
        Assert.Null(UnityEngine.Object.FindObjectOfType<TimeTrialSceneModule>());

        popup.ButtonSlots[0].onClick.Invoke();
        EngineHost.RunFrame();
        Assert.Null(UnityEngine.Object.FindObjectOfType<ModalDialoguePopup>());

        // Enabled, the same route changes to the time-trial module.
        WriteSettings(_shipped);
        RunLoad(null);
        home.goToTimeTrials();
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<TimeTrialSceneModule>());
    }

    [Fact]
    public void BackKeyClosesTheLatestScreenThenPopsTheFlyover()
    {
        WriteSettings();
        RunLoad(null);
        HomeButtonController home = HomeScene();
        GameObject flyover = EngineHost.CreatePrefab("Flyover");
        flyover.AddComponent<OnPressLoadFlyover>();
        home.FlyoverPrefab = flyover;
        home.navigateToFlyover();
        GameObject infoRoot = new GameObject("InfoScreen");
        infoRoot.AddComponent<InfoScreenClose>().root = infoRoot;
        EngineHost.RunFrame();

        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.RunFrame();
        EngineHost.RunFrame();
        Assert.Null(GameObject.Find("InfoScreen"));
        Assert.NotNull(GameObject.Find("Flyover(Clone)"));

        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.RunFrame();
        EngineHost.RunFrame();
        Assert.Null(GameObject.Find("Flyover(Clone)"));
    }
}
