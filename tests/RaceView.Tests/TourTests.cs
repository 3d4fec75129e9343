/*
 * Exercises the flyover camera tour: the dolly going round a waypoint path, the pause, resume,
 * reset and warp buttons, drag panning, pinch zooming, the look target leading the dolly, both
 * loaders, and point-of-interest buttons and popups. The constructor builds a closed square track
 * and registers hand-wired prefabs in a PrefabRepository; the tests never pass those prefabs in
 * directly. FlyoverPrefab links the host, switcher, pan, zoom, nudger and the two move strategies.
 * Click invokes a button script's OnClick through reflection, and Travelled measures the fraction
 * of the path covered, allowing for wrap-around.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using bellebex.unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TourTests : IDisposable
{
    /// <summary>
    /// The shared track; tests read its Path, add waypoints to it, or count the point-of-interest
    /// spawners put on it.
    /// </summary>
    private FlyoverWaypoints track;

    /// <summary>A scene as the track tour holds it: a closed square of waypoints and the prefabs.</summary>
    public TourTests()
    {
        EngineHost.ClearScene();
        track = new GameObject("Track").AddComponent<FlyoverWaypoints>();
        // The fifth point repeats the origin, which closes a square with sides of 100 units in the
        // XZ plane.
        foreach (var corner in new[] { new Vector3(0, 0, 0), new Vector3(100, 0, 0), new Vector3(100, 0, 100), new Vector3(0, 0, 100), new Vector3(0, 0, 0) })
        {
            var waypoint = new GameObject("Waypoint");
            waypoint.transform.position = corner;
            waypoint.transform.parent = track.transform;
            // Waypoints are added in this order, and that order is the path order.
            track.AddWaypoint(waypoint);
        }
        var repository = new GameObject("Prefabs").AddComponent<PrefabRepository>();
        repository.FlyoverPrefab = FlyoverPrefab();
        var marker = EngineHost.CreatePrefab("PointOfInterest");
        var spawner = marker.AddComponent<PointOfInterestPopupSpawner>();
        marker.AddComponent<PointOfInterestInitializer>().PointOfInterestPopupSpawner = spawner;
        spawner.PopupPrefab = EngineHost.CreatePrefab("Popup");
        EngineHost.CreatePrefab("Title", spawner.PopupPrefab.transform).AddComponent<Text>();
        repository.PointOfInterestPrefab = marker;
        repository.LookTargetPrefab = EngineHost.CreatePrefab("LookTarget");
    }

    public void Dispose() { EngineHost.ClearScene(); }

    /// <summary>
    /// The dolly is tagged MainCamera. The zoom adjuster sits on a Camera child of the dolly, so
    /// zooming changes that child's local z, which DragPansAndPinchZoomsUntilFrozen asserts. The
    /// look-target child carries both move strategies, and the switcher chooses between them.
    /// </summary>
    private static FlyoverHost FlyoverPrefab()
    {
        var root = EngineHost.CreatePrefab("Flyover");
        root.tag = "Flyover";
        var host = root.AddComponent<FlyoverHost>();
        var switcher = host.StrategySwitcher = root.AddComponent<FlyoverMoveStrategySwitcher>();
        var pan = host.PanCalculator = switcher.UserPanCalculator = root.AddComponent<UserPanCalculator>();
        var dolly = EngineHost.CreatePrefab("Dolly", root.transform);
        dolly.tag = "MainCamera";
        host.Dolly = dolly.AddComponent<CameraDolly>();
        host.Director = host.Dolly.cameraNudger = dolly.AddComponent<FlyoverCameraNudger>();
        host.ZoomAdjuster = switcher.UserZoomAdjuster = EngineHost.CreatePrefab("Camera", dolly.transform).AddComponent<UserZoomAdjuster>();
        var look = EngineHost.CreatePrefab("LookTarget", root.transform);
        host.DollyMoveStrategy = switcher.DollyMoveStrategy = look.AddComponent<DollyLeadingMoveStrategy>();
        switcher.TargetMoveStrategy = look.AddComponent<TargetFollowingMoveStrategy>();
        host.PopupBumper = EngineHost.CreatePrefab("PopupBumper", root.transform);
        // The links below close the loop: the dolly moves through the switcher, the nudger pans
        // and aims at the look target, and the dolly-leading strategy places the target relative
        // to the dolly.
        host.Dolly.MoveStrategy = switcher;
        host.Director.PanCalculator = pan;
        host.Director.LookTarget = look.transform;
        host.DollyMoveStrategy.Dolly = host.Dolly;
        return host;
    }

    /// <summary>
    /// GetMethod finds only a public instance OnClick; if T has none, Invoke is called on null and
    /// throws.
    /// </summary>
    private static void Click<T>() where T : MonoBehaviour
    {
        var script = new GameObject(typeof(T).Name).AddComponent<T>();
        typeof(T).GetMethod("OnClick").Invoke(script, null);
    }

    /// <summary>
    /// PercentageComplete wraps within [0,1), so adding 1 before the modulo keeps a wrap positive:
    /// a start of .95 and an end of .05 give (.05 - .95 + 1) % 1 = .1.
    /// </summary>
    private static float Travelled(float seconds)
    {
        float start = CameraDolly.Instance.PercentageComplete;
        EngineHost.RunFor(seconds);
        return (CameraDolly.Instance.PercentageComplete - start + 1f) % 1f;
    }

    [Fact]
    public void TourGoesRoundThePathAndPausesResumesResetsAndWarps()
    {
        var flyover = FlyoverSingletonFactory.Create(true);
        var dolly = CameraDolly.Instance;
        var corners = new HashSet<string>();
        // Twelve one-second samples, each labelled by its quadrant of the 100-unit square; seeing
        // all four labels shows that the dolly went all the way round.
        for (int i = 0; i < 12; i++)
        {
            EngineHost.RunFor(1f);
            var p = dolly.transform.position;
            corners.Add((p.x > 50 ? "E" : "W") + (p.z > 50 ? "N" : "S"));
        }
        Assert.Equal(4, corners.Count);
        Assert.True(dolly.PercentageComplete < .5f); // went round once and wrapped

        Click<OnClickFreezeFlyover>();
        // Half a second after each button lets the new speed take hold before Travelled measures
        // it.
        EngineHost.RunFor(.5f);
        Assert.Equal(0f, Travelled(1f));
        Click<OnClickResumeTour>();
        EngineHost.RunFor(.5f);
        // At normal speed about a tenth of the path passes per second; warp speed covers roughly
        // eight times as much.
        Assert.InRange(Travelled(1f), .09f, .11f);
        dolly.SetWarpSpeed();
        EngineHost.RunFor(.5f);
        Assert.InRange(Travelled(1f), .7f, .9f);

        Click<OnClickResetTour>();
        // Reset returns the dolly to the start of the path, which is the origin waypoint.
        Assert.Equal(0f, dolly.PercentageComplete);
        Assert.Equal(Vector3.zero, dolly.transform.position);
        Assert.True(flyover.GetComponent<FlyoverHost>().PopupBumper.activeSelf);
        Click<OnClickDisablePopupBumper>();
        Assert.False(FlyoverHost.Instance.PopupBumper.activeSelf);
        Click<OnClickEnablePopupBumper>();
        Assert.True(FlyoverHost.Instance.PopupBumper.activeSelf);

        // Creating a non-interactive flyover replaces the interactive one; Unity's bool conversion
        // is false for a destroyed object, so Assert.False(flyover) checks that it was destroyed.
        FlyoverSingletonFactory.Create(false);
        EngineHost.RunFrame();
        Assert.False(flyover);
        Assert.False(FlyoverHost.Instance.Interactive);
    }

    [Fact]
    public void DragPansAndPinchZoomsUntilFrozen()
    {
        var host = FlyoverSingletonFactory.Create(true).GetComponent<FlyoverHost>();
        var camera = host.ZoomAdjuster.transform;
        EngineHost.RunFor(1f);
        // The dot product of the dolly's forward vector with the direction to the look target; 1
        // means it faces the target exactly.
        float Facing() => Vector3.Dot(host.Dolly.transform.forward, (host.DollyMoveStrategy.transform.position - host.Dolly.transform.position).normalized);
        EngineHost.Drag(host.gameObject, new Vector2(100, 0), 2);
        // cos 20° ≈ .94 and cos 5° ≈ .996, which give the range.
        Assert.InRange(Facing(), .94f, .996f); // turned 5-20 degrees away from the look target
        for (int i = 0; i < 3; i++)
        {
            // Two fingers move apart by 10 px each per frame, so their spread grows by 20 px a
            // frame and 60 px over three frames, which the assertion ties to a local z of 3.
            EngineHost.SetTouches(new Touch { position = new Vector2(100 - 10 * i, 0), deltaPosition = new Vector2(-10, 0) },
                                  new Touch { fingerId = 1, position = new Vector2(200 + 10 * i, 0), deltaPosition = new Vector2(10, 0) });
            EngineHost.RunFrame();
        }
        Assert.Equal(3f, camera.localPosition.z, 3); // fingers spread 60 px: forward

        // Once frozen, drag and pinch are ignored: after two seconds the dolly faces the target
        // again to within about 1° (.9998), and the zoom stays at 3.
        Click<OnClickFreezeFlyover>();
        EngineHost.RunFor(2f);
        EngineHost.Drag(host.gameObject, new Vector2(100, 0), 2);
        EngineHost.SetTouches(new Touch { deltaPosition = new Vector2(-50, 0) }, new Touch { position = new Vector2(100, 0), deltaPosition = new Vector2(50, 0) });
        EngineHost.RunFrame();
        Assert.True(Facing() > .9998f);
        Assert.Equal(3f, camera.localPosition.z, 3);
    }

    [Fact]
    public void LookTargetLeadsTheDollyAcrossTheEndOfThePath()
    {
        var host = FlyoverSingletonFactory.Create(false).GetComponent<FlyoverHost>();
        // At .95 a single Move places the look target at .05, a lead of a tenth of the path that
        // crosses the path's end.
        host.Dolly.PercentageComplete = .95f;
        host.StrategySwitcher.Move();
        Assert.InRange(Vector3.Distance(iTween.PointOnPath(track.Path, .05f), host.DollyMoveStrategy.transform.position), 0f, .01f);
    }

    [Fact]
    public void NonInteractiveLoaderMakesTheFlyoverTheActiveCameraSystem()
    {
        // The non-interactive loader hosts the flyover under the app camera; after one second it
        // is active and has advanced .05 to .1 of the path, which fits the normal speed checked
        // above.
        var cameras = new GameObject("AppCamera").AddComponent<AppCameraController>();
        new GameObject("LiveRace").AddComponent<LiveRaceController>();
        new GameObject("Loader").AddComponent<NonInteractiveFlyoverLoader>();
        EngineHost.RunFor(1f);
        var host = cameras.GetComponentInChildren<FlyoverHost>();
        Assert.True(host.gameObject.activeSelf);
        Assert.False(host.Interactive);
        Assert.InRange(host.Dolly.PercentageComplete, .05f, .1f);
    }

    [Fact]
    public void AddWaypointButtonExtendsThePath()
    {
        // The Jump button adds one waypoint at the adder's own position, making it the sixth path
        // point.
        var adder = new GameObject("Adder").AddComponent<OnButtonAddWaypoint>();
        adder.transform.position = new Vector3(50, 5, 50);
        adder.Prefab = EngineHost.CreatePrefab("Waypoint");
        adder.Track = track;
        EngineHost.PressButton("Jump");
        EngineHost.RunFrame();
        Assert.Equal(6, track.Path.Length);
        Assert.Equal(new Vector3(50, 5, 50), track.Path[5]);
    }

    [Fact]
    public void TrackTourFromHomeIsInteractiveWithAShowButtonPerPointOfInterest()
    {
        LiveFeed.LoadSettings(); // the shipped points: Start / Finish with a look target, Turn 1 without
        new GameObject("Navigation").AddComponent<NavigationController>();
        var tourPanel = EngineHost.CreatePrefab("TourPanel");
        var loader = tourPanel.AddComponent<InteractiveFlyoverLoader>();
        loader.ButtonParent = EngineHost.CreatePrefab("Buttons", tourPanel.transform).transform;
        var showButton = EngineHost.CreatePrefab("ShowButton");
        showButton.AddComponent<Button>();
        EngineHost.CreatePrefab("Label", showButton.transform).AddComponent<Text>();
        loader.ShowButtonPrefab = showButton.AddComponent<OnClickShowPointOfInterest>();
        var home = new GameObject("Home").AddComponent<HomeButtonController>();
        home.FlyoverPrefab = tourPanel;

        // The flyover is opened, popped and reopened twice, which checks that a reopened tour is
        // interactive and works.
        for (int opening = 0; opening < 3; opening++) // opened, left by the back button's call, opened again
        {
            if (opening > 0) { NavigationController.Instance.Pop(); EngineHost.RunFrame(); }
            home.navigateToFlyover();
            EngineHost.RunFor(1f);
        }
        var host = FlyoverHost.Instance;
        Assert.True(host.Interactive);
        var dolly = host.Dolly.transform;
        float Facing(Vector3 target) => Vector3.Dot(dolly.forward, (target - dolly.position).normalized);
        EngineHost.Drag(host.gameObject, new Vector2(100, 0), 2);
        Assert.True(Facing(host.DollyMoveStrategy.transform.position) < .996f);

        // Both shipped points get a popup spawner, but only Start / Finish has a look target, so
        // exactly one LookTarget child exists.
        Assert.Equal(2, track.PointsOfInterestPopupSpawners.Length);
        Assert.Single(track.GetComponentsInChildren<Transform>(), t => t.name.StartsWith("LookTarget"));
        var buttons = UnityEngine.Object.FindObjectOfType<InteractiveFlyoverLoader>().ButtonParent.GetComponentsInChildren<OnClickShowPointOfInterest>();
        Assert.Equal(new[] { "Start / Finish", "Turn 1" }, buttons.Select(b => b.GetComponentInChildren<Text>().text));

        var lookTarget = new Vector3(150, 0, 0);
        // Clicking the same point twice still leaves a single popup.
        buttons[0].GetComponent<Button>().onClick.Invoke();
        buttons[0].GetComponent<Button>().onClick.Invoke();
        EngineHost.RunFor(2f);
        // After two seconds the dolly rests at an offset of (15, 12, 0) from the point's look
        // target and faces it.
        Assert.Equal(new Vector3(165, 12, 0), dolly.position);
        Assert.Equal(lookTarget, host.DollyMoveStrategy.transform.position);
        Assert.True(Facing(lookTarget) > .9998f);
        var popups = GameObject.FindGameObjectsWithTag("popup");
        Assert.Single(popups);
        Assert.Equal("Start / Finish", popups[0].GetComponentInChildren<Text>().text);

        // Showing a second point keeps the dolly-leading strategy in control and adds a second
        // popup beside the first.
        buttons[1].GetComponent<Button>().onClick.Invoke();
        Assert.Same(host.DollyMoveStrategy, host.StrategySwitcher.Current);
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("popup").Length);

        Click<OnClickClearPopups>();
        EngineHost.RunFrame();
        Assert.Empty(GameObject.FindGameObjectsWithTag("popup"));
        // After reset the tour moves again, so within a second the look target has left the
        // point's position.
        Click<OnClickResetTour>();
        EngineHost.RunFor(1f);
        Assert.NotEqual(lookTarget, host.DollyMoveStrategy.transform.position);
    }
}
