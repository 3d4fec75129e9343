/*
 * Polls a reloaded winner setting until it names a valid car, then reports that car's driver to
 * listeners. StartPolling launches one DoPolling coroutine, which alternates RecheckWinner with a
 * jittered wait that grows exponentially up to a configured cap. Initialize must supply the race
 * first, since assignWinner maps the car ID through it. A separate test hook ends the race after a
 * delay.
 */
using BelleBex.Config;
using BelleBex.Data.Messages;
using BelleBex.Simulation;
using BelleBex.Simulation.CarBits;
using BelleBex.Util;
using System;
using System.Collections;
using UnityEngine;

public class RaceWinner : MonoBehaviour
{
    private float currentPower;

    private BelleBex.Data.Messages.MsgDriverList.Driver _winnerDriver;
    private BelleBex.Data.Messages.MsgDriverList.Driver WinnerDriver
    {
        get
        {
            return _winnerDriver;
        }
        set
        {
            // Setting the winner logs it and raises WinnerChanged, even when the value is null or
            // unchanged.
            _winnerDriver = value;
            if (_winnerDriver != null)
            {
                Log.Warning("Overriding winner from winner.json to car " + _winnerDriver.carNum);
            }
            else
            {
                Log.Warning("Setting winning driver to null?!?");
            }
            if(WinnerChanged != null)
            {
                WinnerChanged.Invoke(this, _winnerDriver);
            }
        }
    }

    private bool _pollingIsActive;
    public bool PollingIsActive
    {
        get
        {
            return _pollingIsActive;
        }
        private set
        {
            _pollingIsActive = value;
        }
    }

    private bool _pollingHasStarted;
    private bool PollingHasStarted
    {
        get
        {
            return _pollingHasStarted;
        }
        set
        {
            _pollingHasStarted = value;
        }
    }

    public delegate void WinnerChangedEventHandler(object sender, BelleBex.Data.Messages.MsgDriverList.Driver driver);
    public event WinnerChangedEventHandler WinnerChanged;

    private float powerBase = 2.0f;

    private Race _race;
    public void Initialize(Race race)
    {
        _race = race;
    }
    public void StartPolling()
    {
        // PollingHasStarted is set only by DoPolling and never cleared, so polling runs at most
        // once per instance, even after StopPolling.
        if (!PollingHasStarted && !PollingIsActive)
        {
            PollingIsActive = true;
            StartCoroutine("DoPolling");
        }
    }

    public void StopPolling()
    {
        // Only clears the flag; DoPolling exits at its next loop check, after any running recheck
        // and wait finish.
        PollingIsActive = false;
    }

    private IEnumerator DoPolling()
    {
        PollingHasStarted = true;

        while (PollingIsActive)
        {
            yield return StartCoroutine("RecheckWinner");
            float randomWait = CalculateWinnerPollDelay();
            yield return new WaitForSeconds(randomWait);
        }
    }

    private float CalculateWinnerPollDelay()
    {    
        // With a base delay of 1 s and a cap of 10 s, successive delays are 1, 2, 4, 8, then 16
        // capped to 10; the power stops growing once the delay exceeds the cap.
        float winnerPollDelay = Mathf.Pow(powerBase, currentPower) * RVConfig.Instance.WinnerPollBaseDelaySeconds;
        if (winnerPollDelay <= RVConfig.Instance.WinnerPollMaxDelaySeconds)
        {
            currentPower++;
        }

        float winnerDelayCapped = Math.Min(winnerPollDelay, RVConfig.Instance.WinnerPollMaxDelaySeconds);

        // A capped 10 s delay therefore becomes anywhere from 7.5 to 12.5 s.
        return UnityEngine.Random.Range(0.75f, 1.25f) * winnerDelayCapped;
    }

    public void AddHandler(WinnerChangedEventHandler event_handler) { WinnerChanged += event_handler; }
    public void RemoveHandler(WinnerChangedEventHandler event_handler) { WinnerChanged -= event_handler; }

    private IEnumerator RecheckWinner()
    {
        // Load errors are only logged; the winner setting is still read afterwards.
        RVConfig.Instance.QueueUpWinner();
       
        yield return StartCoroutine(RVConfig.Instance.Load(
            delegate(int step, int totalSteps, string file) { },
            delegate (int step, int totalSteps, string file, RVConfig.LoadErrorType result, string msg)
            {
                Log.Error("Invalid winner.json file." + (RVConfig.IsDevelopmentBuild ? "Message = " + msg : string.Empty));
            }));
        assignWinner(RVConfig.Instance.GetSettingString("winner"));
    }

    public void assignWinner(string winner_driver_id)
    {
        // Null or empty IDs leave polling running; an ID that maps to no driver in the race is
        // logged, and polling also continues.
        if (!string.IsNullOrEmpty(winner_driver_id))
        {
            int winner_car_id = Car.StringToID(winner_driver_id);
            MsgDriverList.Driver winner_driver = _race.CarIDToDriver(winner_car_id);
            if (winner_driver == null)
            {
                Log.Error("winner.json contains invalid car " + winner_driver_id);
            }
            else
            {
                // Polling stops before the winner is published, so handlers see it already
                // stopped.
                StopPolling();
                WinnerDriver = winner_driver;
            }
        }
    }

    public void StartEndRaceTesting(float delay)
    {
        StartCoroutine("DelayedEnd", delay);
    }

    private IEnumerator DelayedEnd(float delay)
    {
        yield return new WaitForSeconds(delay);
        _race.ForceEndRace();
    }

    void OnDestroy()
    {
        PollingIsActive = false;
    }
}
