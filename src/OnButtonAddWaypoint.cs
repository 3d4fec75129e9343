/*
 * Each press of Button drops a copy of Prefab at this object's pose, parents it under the track
 * and appends it as the path's last waypoint.
 */
using UnityEngine;

public class OnButtonAddWaypoint : MonoBehaviour
{
    public GameObject Prefab;
    public FlyoverWaypoints Track;
    public string Button = "Jump";

    void Update()
    {
        if (Input.GetButtonDown(Button))
        {
            Spawn();
        }
    }

    private void Spawn()
    {
        var waypoint = Instantiate(Prefab, transform.position, transform.rotation) as GameObject;
        waypoint.transform.parent = Track.gameObject.transform;
        Track.AddWaypoint(waypoint);
    }
}
