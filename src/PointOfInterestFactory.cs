/*
 * Spawns the point-of-interest prefab held by the scene's PrefabRepository at the point's
 * position. It parents the new object and hands the data to its initializer.
 */
using UnityEngine;
using bellebex.unity;

public class PointOfInterestFactory : MonoBehaviour
{
	static GameObject Prefab
	{
		get
		{
			return SceneSingleton<PrefabRepository>.Instance.PointOfInterestPrefab;
		}
	}

	public static GameObject Create( PointOfInterestData point, Transform parent )
	{
		var result = Instantiate( Prefab, point.Position, Quaternion.identity ) as GameObject;
		result.transform.parent = parent;
		result.GetComponent<PointOfInterestInitializer>().Initialize( point );
		return result;
	}
}
