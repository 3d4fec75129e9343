using System.Collections;
using UnityEngine;

/// <summary>
/// A point on the track tour, read from its JSON: {"position": {"x": .., "y": .., "z": ..}}.
/// </summary>
public class WaypointData
{
    public Vector3 Position;

    public WaypointData(Hashtable json)
    {
        Position = Vector3JsonParser.Parse(json["position"] as Hashtable);
    }
}
