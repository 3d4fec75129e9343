using System;
using System.Collections;
using System.Globalization;

using UnityEngine;

namespace BelleBex.Config
{
    /// <summary>
    /// Reads typed values out of a flat config table. Each TrySet writes the value and returns true
    /// only when the key is present and its value converts; otherwise the value is left as it was.
    /// A Vector3 is stored as three keys: key + ".x", ".y" and ".z".
    /// </summary>
    public static class JsonHelper
    {
        public static bool TrySetFloat(Hashtable config, string key, ref float value)
        {
            double number;
            if (!TryGetNumber(config[key], out number))
            {
                return false;
            }
            value = (float)number;
            return true;
        }

        public static bool TrySetInt(Hashtable config, string key, ref int value)
        {
            double number;
            if (!TryGetNumber(config[key], out number))
            {
                return false;
            }
            value = (int)number;
            return true;
        }

        /// <summary>
        /// Accepts a bool or the strings "True"/"False" (any case).
        /// </summary>
        public static bool TrySetBool(Hashtable config, string key, ref bool value)
        {
            object entry = config[key];
            bool parsed;
            if (entry is bool)
            {
                value = (bool)entry;
                return true;
            }
            if (entry is string && bool.TryParse((string)entry, out parsed))
            {
                value = parsed;
                return true;
            }
            return false;
        }

        public static bool TrySetVector3(Hashtable config, string key, ref Vector3 value)
        {
            double x, y, z;
            if (!TryGetNumber(config[key + ".x"], out x) || !TryGetNumber(config[key + ".y"], out y) || !TryGetNumber(config[key + ".z"], out z))
            {
                return false;
            }
            value = new Vector3((float)x, (float)y, (float)z);
            return true;
        }

        public static void AppendVector3(Hashtable config, string key, Vector3 value)
        {
            config[key + ".x"] = value.x;
            config[key + ".y"] = value.y;
            config[key + ".z"] = value.z;
        }

        /// <summary>
        /// Floats and ints as the car writes them, doubles as the JSON decoder gives them.
        /// </summary>
        private static bool TryGetNumber(object entry, out double number)
        {
            number = 0;
            if (entry is float || entry is double || entry is int)
            {
                number = Convert.ToDouble(entry, CultureInfo.InvariantCulture);
                return true;
            }
            return false;
        }
    }
}
