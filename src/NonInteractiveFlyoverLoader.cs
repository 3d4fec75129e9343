/*
 * On Awake, creates a flyover from the prefab repository, hands it to the app camera controller
 * and initializes it with the scene track in non-interactive mode.
 */
using bellebex.raceview;
using UnityEngine;
using bellebex.unity;

public class NonInteractiveFlyoverLoader : MonoBehaviour 
{
	FlyoverHost flyover;

	void Awake() {
		Debug.Log("NonInteractiveFlyoverLoader.Start() - from: " + 
			HierarchyUtil.Path(transform));
		flyover = Instantiate(
			SceneSingleton<PrefabRepository>.Instance.FlyoverPrefab);
		
		// consume camera system instance.
		SceneSingleton<AppCameraController>.Instance.RegisterAndConsumeCameraSystem(flyover);

		flyover.Initialize(
			SceneSingleton<FlyoverWaypoints>.Instance, // FlyoverWaypoints
			false); // Not Interactive

		// Makes the flyover the active camera only if the race has not started yet.
		if(SceneSingleton<LiveRaceController>.Instance.RaceIsStarted) {
			Debug.Log("NonInteractiveFlyoverLoader: race camera on already");
		} else {
			Debug.Log("NonInteractiveFlyoverLoader activating camera!");
			SceneSingleton<AppCameraController>.Instance.SetActiveCameraSystem(flyover);
		}
	}
}
