/*
 * Replaces any existing flyovers with a fresh one. Create destroys every active object tagged
 * Flyover, instantiates the repository's prefab at the origin and initializes it with the scene's
 * waypoint track.
 */
using UnityEngine;
using bellebex.raceview;
using bellebex.unity;

public class FlyoverSingletonFactory : MonoBehaviour
{
    public static GameObject Create(bool interactive)
    {
        DeleteOldFlyovers();
		Debug.Log("FlyoverPrefab: " + FlyoverPrefab);
        // Instantiating by component type returns the new FlyoverHost, which is why its gameObject
        // is returned below.
        var instance = Instantiate(FlyoverPrefab, Vector3.zero, Quaternion.identity);
        instance.Initialize(Track, interactive);
        return instance.gameObject;
    }

    private static void DeleteOldFlyovers()
    {
        foreach (var flyover in GameObject.FindGameObjectsWithTag("Flyover"))
        {
            Destroy(flyover);
        }
    }

    private static FlyoverHost FlyoverPrefab
    {
        get 
        {
            return SceneSingleton<PrefabRepository>.Instance.FlyoverPrefab;
        }
    }

    private static FlyoverWaypoints Track
    {
        get 
        { 
            return SceneSingleton<FlyoverWaypoints>.Instance;
        }
    }
}
