/*
 * Holds the ordered waypoint objects that form the flyover path. Path rebuilds a position array
 * from them on each access, so moved or appended waypoints show up at once, and the editor draws
 * the path as a gizmo.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using bellebex.unity;

public class FlyoverWaypoints : SceneSingleton<FlyoverWaypoints>
{
    public List<GameObject> Waypoints = new List<GameObject>();

    void OnDrawGizmos()
    {
        iTween.DrawPath(Path, Color.green);
    }

    public void AddWaypoint(GameObject gameObject)
    {
        Waypoints.Add(gameObject);
    }

	public PointOfInterestPopupSpawner[] PointsOfInterestPopupSpawners
	{
		get { return gameObject.GetComponentsInChildren<PointOfInterestPopupSpawner>(); }
	}

    public Vector3[] Path 
    { 
        get 
        { 
            var positions = from waypoint in Waypoints 
                            select waypoint.transform.position;
            return positions.ToArray();
        }
    }
}
