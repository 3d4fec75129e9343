using System.IO;
using UnityEngine;
using BelleBex;
using BelleBex.Config;
using BelleBex.Simulation.CarBits;

/// <summary>
/// Textures from the local asset cache. An asset is cached under WWWExt.persistentDataPath as
/// "c_" + WWWExt.HashURL(its URL); the URL is the settings' configRoot, then the location's path
/// ("assets.pitcars", "assets.headshots", ...), then the headshot name, or for the car assets
/// car number + "_" + scheme + ".png". Null when the asset is not in the cache.
/// </summary>
public static class RVResources
{
    public const string CACHE_PREFIX = "c_";

    public static Texture2D LoadPitCar(string carNum, RACE_ID_TYPE raceIdType)
    {
        return LoadTexture(LOCATION.PIT_CARS, carNum, raceIdType) as Texture2D;
    }

    public static Texture LoadTexture(LOCATION location, string key, RACE_ID_TYPE raceIdType)
    {
        string path = WWWExt.persistentDataPath + CACHE_PREFIX + WWWExt.HashURL(AssetURL(location, key, raceIdType));
        if (!File.Exists(path))
        {
            return null;
        }
        Texture2D texture = new Texture2D(2, 2);
        texture.LoadImage(File.ReadAllBytes(path));
        return texture;
    }

    private static string AssetURL(LOCATION location, string key, RACE_ID_TYPE raceIdType)
    {
        RVConfig config = RVConfig.Instance;
        string root = config.ResolveURLFromKey("assets." + location.ToString().Replace("_", "").ToLower(), "configRoot");
        if (location == LOCATION.HEADSHOTS)
        {
            return root + key.Replace(" ", "%20");
        }
        return root + key + "_" + config.GetSchemeName(Car.StringToID(key), raceIdType) + ".png";
    }
}
