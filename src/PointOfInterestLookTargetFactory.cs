/*
 * Places the scene's look-target prefab at a given position with no rotation. Assigning its parent
 * afterwards keeps that world position.
 */
using UnityEngine;
using bellebex.unity;

public class PointOfInterestLookTargetFactory
{
    public static GameObject Prefab { get { return SceneSingleton<PrefabRepository>.Instance.LookTargetPrefab; } }

    public static GameObject Create( Vector3 targetPosition, Transform parent )
	{
		var result = Object.Instantiate( Prefab, targetPosition, Quaternion.identity ) as GameObject;
		result.transform.parent = parent;
		return result;
	}
}
