/*
 * Checks the featured-driver panel and the driver asset request factories with the settings file
 * loaded. The panel is built inactive and then filled from season data. Its textures come from PNG
 * headers that the test writes into the asset cache under the hashed asset URL and deletes
 * afterwards. Other tests cover the share button, its tracking event, the track tour share text
 * and how car-side and headshot requests are named.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Appboy;
using BelleBex;
using BelleBex.Config;
using BelleBex.Data.Messages;
using BelleBex.Simulation.CarBits;
using bellebex.simulation;
using Prime31;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FeaturedDriverTests : IDisposable
{
    /// <summary>
    /// Paths of files written into the asset cache, deleted in Dispose so that no test finds
    /// another test's textures.
    /// </summary>
    private readonly List<string> cached = new List<string>();
    private IndividualDriverPanelInitializer_uGUI panel;
    private readonly FeaturedDriverSeasonData berg = new FeaturedDriverSeasonData { CarNum = "2", Name = "Anna Berg", Attr1 = "Wins", Val1 = "3", Attr2 = "Top 5s", Val2 = "11" };
    private readonly FeaturedDriverSeasonData diaz = new FeaturedDriverSeasonData { CarNum = "9", Name = "Carlos Diaz", Attr1 = "Wins", Val1 = "1", Attr2 = "Poles", Val2 = "4" };

    /// <summary>The settings file loaded and a driver panel as the drivers screen holds it.</summary>
    public FeaturedDriverTests()
    {
        EngineHost.ClearScene();
        LiveFeed.LoadSettings();

        var go = new GameObject("DriverPanel");
        // All fields are wired while the object is inactive, so Awake sees them set; the 1×1
        // texture lets the first test see Awake clear the car image.
        go.SetActive(false);
        panel = go.AddComponent<IndividualDriverPanelInitializer_uGUI>();
        panel.HeadShot = new GameObject("HeadShot").AddComponent<RawImage>();
        panel.Car = new GameObject("Car").AddComponent<RawImage>();
        panel.NameLabel = Label(); panel.CarNumberLabel = Label(); panel.TrackHeaderLabel = Label();
        panel.Attr1 = Label(); panel.Val1 = Label(); panel.Attr2 = Label(); panel.Val2 = Label();
        panel.ShareButton = new GameObject("Share").AddComponent<OnPressShare>();
        panel.Car.texture = new Texture2D(1, 1);
        go.SetActive(true);
    }

    public void Dispose()
    {
        cached.ForEach(File.Delete);
        EngineHost.ClearScene();
    }

    private static TextMeshProUGUI Label() { return new GameObject("Label").AddComponent<TextMeshProUGUI>(); }

    /// <summary>Puts a PNG of the given width in the asset cache under the name of the asset's URL.</summary>
    private string Cache(string assetKey, string file, int width)
    {
        // The file name is "c_" plus the hash of the resolved asset URL with the file name
        // appended, which is where the panel finds the texture in the tests below.
        string path = WWWExt.persistentDataPath + "c_" + WWWExt.HashURL(RVConfig.Instance.ResolveURLFromKey(assetKey, "configRoot") + file);
        var png = new byte[24];
        new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }.CopyTo(png, 0);
        // Only the start of the PNG signature and two bytes of a 24-byte header are written: byte
        // 19 holds the width and byte 23 a height of 1, the low bytes of the header's big-endian
        // size fields, so the width must be 0 to 255.
        png[19] = (byte)width; png[23] = 1;
        File.WriteAllBytes(path, png);
        cached.Add(path);
        return path;
    }

    [Fact]
    public void PanelShowsTheFeaturedDriverWithTheSettingsTrackAndItsCachedPitCar()
    {
        // The berg driver is car 2, so the pit car is looked up as "2_blue.png"; no headshot is
        // cached, so HeadShot stays empty.
        string pitCar = Cache("assets.pitcars", "2_blue.png", 64);
        Assert.Null(panel.Car.texture); // cleared on Awake

        panel.Initialize(berg);

        Assert.Equal("Anna Berg", panel.NameLabel.text);
        Assert.Equal("2", panel.CarNumberLabel.text);
        Assert.Equal("Lakeside Speedway 2016 STATS", panel.TrackHeaderLabel.text);
        Assert.Equal("Wins 3 Top 5s 11", string.Join(" ", panel.Attr1.text, panel.Val1.text, panel.Attr2.text, panel.Val2.text));
        Assert.Equal(64, panel.Car.texture.width);
        Assert.Null(panel.HeadShot.texture);
        Assert.Equal("Follow #2 Anna Berg live in RaceView!", panel.ShareButton.ShareContent);
        Assert.Equal("content://" + pitCar, panel.ShareButton.OptionalAndroidShareTexturePath);
        Assert.Equal("2", panel.ShareButton.CarNumber);
        panel.ShareButton.OnClick();
        Assert.Equal("share Follow #2 Anna Berg live in RaceView! | content://" + pitCar, EtceteraAndroid.Shown.Last());

        // Cleared so that the single event below is the share tracking one, which takes its
        // CarNumber from the share button.
        AppboyBinding.LoggedEvents.Clear();
        var track = new GameObject("ShareTracking").AddComponent<OnClickAppboyTrackDriversShare>();
        track.share = panel.ShareButton;
        track.OnClick();
        AppboyBinding.CustomEvent logged = AppboyBinding.LoggedEvents.Single();
        Assert.Equal("Shared Featured Drivers", logged.Name);
        Assert.Equal("2", logged.Properties["CarNumber"]);
    }

    [Fact]
    public void AbsentTexturesClearTheOldImagesAndTheSameDriverTwiceDoesNoWork()
    {
        Cache("assets.pitcars", "2_blue.png", 64);
        Cache("assets.headshots", "carlos_diaz.png", 16);
        panel.Initialize(berg);

        // No pit car is cached for the diaz driver, so the previous car image is cleared rather
        // than kept, while the 16-pixel headshot loads.
        panel.Initialize(diaz);
        Assert.Null(panel.Car.texture);
        Assert.Equal(16, panel.HeadShot.texture.width);

        panel.NameLabel.text = "";
        // With the label blanked, a repeat call for the same driver leaves it blank, which shows
        // that Initialize does no work for the driver already shown.
        panel.Initialize(diaz);
        Assert.Equal("", panel.NameLabel.text);
    }

    [Fact]
    public void TrackTourShareTakesTheSettingsText()
    {
        var share = new GameObject("TourShare").AddComponent<InitializeTrackTourShare>();
        EngineHost.RunFrame();
        share.GetComponent<OnPressShare>().OnClick();
        // No texture path follows the text, so nothing is appended after it.
        Assert.Equal("share Take a tour of the track in RaceView!", EtceteraAndroid.Shown.Last());
    }

    private static Queue<MsgDriverList.Driver> ThreeDrivers()
    {
        // A fresh queue on each call, with ranks 1 to 3 and identical names, so any difference in
        // the output comes from the car number or from the factory.
        return new Queue<MsgDriverList.Driver>(new[] { "2", "77", "18" }.Select((car, i) =>
            new MsgDriverList.Driver(Car.StringToID(car), i + 1, "First", "Last", "F. Last", "Blue")));
    }

    [Fact]
    public void AssetRequestsForThreeDriversWithSchemeCaseAndHeadshotNames()
    {
        var cars = DriverAssetRequestCollectionFactory.Create(LOCATION.CAR_SIDES, ThreeDrivers(), "http://127.0.0.1/sides/", ".png", true, "Cars {0}/{1}");
        Assert.Equal(LOCATION.CAR_SIDES, cars.Location);
        Assert.Equal(new[] { "2", "77", "18" }, cars.Requests.Select(r => r.Key));
        Assert.Equal("http://127.0.0.1/sides/77_blue.png", cars.Requests.ElementAt(1).URL);
        // With the last flag false the colour keeps its case, "Blue" rather than "blue".
        Assert.Equal("http://127.0.0.1/sides/77_Blue.png", DriverAssetRequestCollectionFactory.CreateRequests(ThreeDrivers(), "http://127.0.0.1/sides/", ".png", false).ElementAt(1).URL);

        var errors = new List<string>();
        Application.LogCallback onLog = (message, stack, type) => { if (type == LogType.Error) errors.Add(message); };
        Application.logMessageReceived += onLog;
        var headshots = DriverHeadshotRequestCollectionFactory.Create(ThreeDrivers(), "http://127.0.0.1/heads/", RACE_ID_TYPE.CURRENT_RACE_ID);
        Application.logMessageReceived -= onLog;

        Assert.Equal(LOCATION.HEADSHOTS, headshots.Location);
        // Headshot names are looked up by car ID rather than taken from the driver entries, which
        // all read First Last. Cars 2 and 18 get their files, while car 77 has no name, so it is
        // left out and logs one error.
        Assert.Equal(new[] { "anna_berg.png", "erik_falk.png" }, headshots.Requests.Select(r => r.Key));
        Assert.Equal("http://127.0.0.1/heads/erik_falk.png", headshots.Requests.Last().URL);
        Assert.Equal(new[] { "Driver name not found for car ID: 77" }, errors);
    }
}
