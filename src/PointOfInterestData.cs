/*
 * Extends a waypoint with menu text, a description and an image URL read from a JSON hashtable. An
 * optional lookTarget entry is parsed into a position.
 */
using System.Collections;
using UnityEngine;

public class PointOfInterestData : WaypointData
{
    public string MenuTitle;
    public string Description;
    public string ImageUrl;
    public bool HasLookTarget;
    public Vector3 LookTarget;

    public PointOfInterestData(Hashtable json)
        : base(json)
    {
        MenuTitle = (string) json["menuTitle"];
        Description = (string) json["description"];
        ImageUrl = (string) json["imageURL"];

        // Without this key, HasLookTarget stays false and LookTarget stays at Vector3.zero.
        if (json.ContainsKey("lookTarget"))
        {
            HasLookTarget = true;
            LookTarget = Vector3JsonParser.Parse(json["lookTarget"] as Hashtable);
        }
    }
}
