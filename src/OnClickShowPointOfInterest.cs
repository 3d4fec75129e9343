/*
 * Jumps the camera to a point of interest, runs the assigned Action, then spawns the popup of the
 * matching spawner under the track.
 */
using UnityEngine;
using bellebex.unity;
using System;

public class OnClickShowPointOfInterest : MonoBehaviour
{
	public PointOfInterestData Point;
    public Action Action;

    public void OnClick()
	{
		FlyoverMoveStrategySwitcher.Instance.SetInteractive(true);
		CameraDolly.Instance.TeleportTo(Point.Position);
        Action();
		FindSpawner(Point).Spawn(false);
	}

	private PointOfInterestPopupSpawner FindSpawner(PointOfInterestData data)
	{
        foreach (var spawner in SceneSingleton<FlyoverWaypoints>.Instance.PointsOfInterestPopupSpawners)
		{
			if(data == spawner.InterestData) return spawner;
		}
		// Null when no spawner's data matches.
		return null;
	}
}
