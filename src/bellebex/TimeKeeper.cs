/*
 * Estimates the current race time code by adding local wall-clock time elapsed since Play to the
 * time code given there; Update must be called for Vitc to advance.
 */
using System;

using UnityEngine;

namespace BelleBex
{
  public sealed class TimeKeeper
  {
    private sealed class Times
    {
      public DateTime localStartDT = new DateTime(0);
      public double vitcStartTime = -1;
      public double currentVitc = -1;
    };

    private Times _times = new Times();
    DateTime localEndDT = new DateTime(0);

    public void Reset()
    {
      _times = new Times();
    }

    public double Vitc
    {
      get
      {
        return _times.currentVitc;
      }
    }

    public void Update()
    {
      // Before Play, and after Reset, the start ticks are zero, so Vitc stays -1. For example,
      // Play(100) followed by Update 2.5 s later gives 102.5.
      if (_times.localStartDT.Ticks > 0)
      {
        TimeSpan sinceVitcBase = DateTime.Now - _times.localStartDT;
        _times.currentVitc = _times.vitcStartTime + sinceVitcBase.TotalSeconds;          
      }
    }

    public void Play(double vitc)
    {
      _times.localStartDT = DateTime.Now;
      _times.vitcStartTime = vitc;
      _times.currentVitc = vitc;
    }
    public double TimeSinceEndOfEvent
    {
      get
      {
        return (localEndDT.Ticks > 0) ? DateTime.Now.Subtract(localEndDT).TotalSeconds : 0;
      }
    }

    public void MarkEndOfEvent()
    {
      // Keeps only the first end time; TimeSinceEndOfEvent reads 0 until then.
      if (localEndDT.Ticks == 0)
      {
        Debug.Log("MarkEndOfEvent");
        localEndDT = DateTime.Now;
      }
    }
  }
}
