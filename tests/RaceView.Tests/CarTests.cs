/*
 * Builds cars the way the time-trial scene holds them and checks ConfigurableCar's round trip of
 * tuning through a Hashtable keyed "component.field", and its handling of bad values and missing
 * components. It also covers the camera zoom toggle and the car sound controls, with the scene
 * cleared before and after each test.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CarTests : IDisposable
{
    public CarTests() { EngineHost.ClearScene(); }
    public void Dispose() { EngineHost.ClearScene(); }

    /// <summary>A car as the time-trial scene holds it; seed sets distinct tuning values.</summary>
    private static ConfigurableCar Car(string name, float seed, bool withSettings = true)
    {
        GameObject car = new GameObject(name);
        // Every tuning value is offset by seed, so values copied from the car with seed 1 to the
        // one with seed 2 can be told apart from the second car's own.
        car.AddComponent<Rigidbody>().mass = 1000 + seed;
        CarControl control = car.AddComponent<CarControl>();
        control.steerMax = 20 + seed;
        control.autoMotorMax = true;
        control.ForwardWheelFriction.grip = 1 + seed;
        control.CenterOfMass = new GameObject("CoM").transform;
        control.CenterOfMass.SetParent(car.transform);
        control.CenterOfMass.localPosition = new Vector3(0, seed, 0.5f);
        control.AntiRollFront = car.AddComponent<CarAntiRollBar>();
        control.AntiRollRear = car.AddComponent<CarAntiRollBar>();
        // Each anti-roll bar gets its own pair of wheel colliders; the wheelRL key later lands on
        // AntiRollRear.WheelL.
        foreach (CarAntiRollBar bar in new[] { control.AntiRollFront, control.AntiRollRear })
        {
            bar.AntiRoll = 100 + seed;
            bar.WheelL = new GameObject("WheelL").AddComponent<WheelCollider>();
            bar.WheelR = new GameObject("WheelR").AddComponent<WheelCollider>();
        }
        if (withSettings)
            car.AddComponent<CarSettings>().tractionAxle = 1;
        car.AddComponent<MotorPerformanceLimitor>().NormalDownForce = 50 + seed;
        return car.AddComponent<ConfigurableCar>();
    }

    [Fact]
    public void TuningAppliedToASecondCarPopulatesTheSameTable()
    {
        ConfigurableCar first = Car("First", 1), second = Car("Second", 2);
        // One frame runs the new scripts' Start before any table is read or applied.
        EngineHost.RunFrame();
        var table = new Hashtable();
        first.PopulateCarConfiguration(table);
        // Booleans go into the table as "True"/"False" strings while floats stay boxed floats.
        Assert.Equal("True", table["carControl.autoMotorMax"]);
        Assert.Equal(0.5f, table["centerOfMass.z"]);

        table["carControl.steerMax"] = 33.5f;
        table["carSettings.tractionAxle"] = 2;
        table["carControl.optimized"] = "True";
        table["wheelRL.spring"] = 42000f;
        table["wheelFR.center.y"] = -0.25f;
        // The values here are float, int and string; the round trip below shows that each reaches
        // the second car and comes back as the same boxed type, since Assert.Equal on objects
        // fails for 2 against 2f.
        second.ApplyCarConfiguration(table);

        var again = new Hashtable();
        second.PopulateCarConfiguration(again);
        Assert.Equal(table.Count, again.Count);
        foreach (DictionaryEntry entry in table)
            Assert.Equal(entry.Value, again[entry.Key]);
        Assert.Equal(42000f, second.GetComponent<CarControl>().AntiRollRear.WheelL.suspensionSpring.spring);
    }

    [Fact]
    public void BareLimitorKeyTogglesItAndAMissingComponentIsSkippedWithAWarning()
    {
        ConfigurableCar car = Car("Car", 1, withSettings: false);
        EngineHost.RunFrame();
        var warnings = new List<string>();
        Application.LogCallback log = (condition, stack, type) => warnings.Add(type + ":" + condition);
        Application.logMessageReceived += log;
        // Three cases in one call. The bare component key with "False" disables the limitor, the
        // CarSettings key on a car without one is skipped with the single warning, and the
        // unparsable "fast" leaves steerMax at its built 21 (20 + seed 1) with no warning.
        car.ApplyCarConfiguration(new Hashtable { { "motorPerformanceLimitor", "False" }, { "carSettings.tc", true }, { "carControl.steerMax", "fast" } });
        // Unsubscribing right away keeps later logs out of this list.
        Application.logMessageReceived -= log;

        Assert.False(car.GetComponent<MotorPerformanceLimitor>().enabled);
        Assert.Equal(21f, car.GetComponent<CarControl>().steerMax);
        Assert.Equal(new[] { "Warning:ERROR: couldn't configure car due to missing CarSettings component" }, warnings);
    }

    [Fact]
    public void CameraZoomCyclesThreeLevelsAndWraps()
    {
        var follow = new GameObject("Camera").AddComponent<CamSmoothFollow>();
        var toggle = new GameObject("Toggle").AddComponent<CameraToggle>();
        toggle.zoomLevels = new[] { 4f, 7f, 12f };
        EngineHost.RunFrame();
        Assert.Equal(4f, follow.distance);

        var seen = new List<float>();
        // The increment clause records the distance after each toggle, so four toggles starting
        // from 4 read 7, 12, back to 4, then 7.
        for (int n = 0; n < 4; n++, seen.Add(follow.distance))
            toggle.toggleCameraZoom();
        Assert.Equal(new[] { 7f, 12f, 4f, 7f }, seen);
    }

    [Fact]
    public void SliderFollowsTheCarVolumeAndMuteSilencesIt()
    {
        var sound = new GameObject("Car").AddComponent<CarSound>();
        sound.masterVolumeMultiplier = 0.6f;
        GameObject ui = new GameObject("SfxPanel");
        // The panel stays inactive while the slider is assigned; activating it afterwards lets the
        // controller fill the slider from the car's 0.6 volume.
        ui.SetActive(false);
        var controller = ui.AddComponent<CarSFXController>();
        controller.sfxSlider = ui.AddComponent<Slider>();
        ui.SetActive(true);
        Assert.Equal(0.6f, controller.sfxSlider.value);

        controller.ChangeVolume(0.2f);
        Assert.Equal(0.2f, sound.masterVolumeMultiplier);

        new GameObject("Mute").AddComponent<MuteAudio>();
        // MuteAudio acts within its first frame, bringing the car volume to 0.
        EngineHost.RunFrame();
        Assert.Equal(0f, sound.masterVolumeMultiplier);
    }
}
