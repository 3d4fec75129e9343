using UnityEngine;
using bellebex.raceview;
using bellebex.unity;


/// <summary>
/// A simple script to track clicks on a generic button.
/// </summary>
public class OnClickAppboyTrackRaceMode : MonoBehaviour
{
	public void OnClick()
	{
	    // The same button is logged as live race only in the RACE state. Every other state is
	    // logged as recap.
	    if (SceneSingleton<RaceStateMachine>.Instance.State == RaceStateMachine.RaceState.RACE) {
            AppboyTracking.Track(AppboyTracking.EVENT_ENTERED_LIVERACE);
	    }
	    else {
            AppboyTracking.Track(AppboyTracking.EVENT_ENTERED_RACERECAP);
	    }
	}
}
