using System;
using System.Collections;
using System.Globalization;
using UnityEngine;

public static class Vector3JsonParser
{
    /// <summary>
    /// Reads {"x": .., "y": .., "z": ..}; a missing coordinate is zero.
    /// </summary>
    public static Vector3 Parse(Hashtable json)
    {
        return new Vector3(Coordinate(json, "x"), Coordinate(json, "y"), Coordinate(json, "z"));
    }

    private static float Coordinate(Hashtable json, string key)
    {
        return Convert.ToSingle(json[key] ?? 0, CultureInfo.InvariantCulture);
    }
}
