// Stand-in for the Appboy analytics SDK binding: records each custom event with its properties and logs it.
using System.Collections.Generic;
using UnityEngine;

namespace Appboy
{
    public static class AppboyBinding
    {
        public sealed class CustomEvent
        {
            public readonly string Name;
            public readonly Dictionary<string, object> Properties;

            public CustomEvent(string name, Dictionary<string, object> properties)
            {
                Name = name;
                Properties = properties;
            }
        }

        /// <summary> Every event logged so far, oldest first (a test may Clear it). </summary>
        public static readonly List<CustomEvent> LoggedEvents = new List<CustomEvent>();

        public static void LogCustomEvent(string eventName, Dictionary<string, object> properties)
        {
            LoggedEvents.Add(new CustomEvent(eventName, properties));
            string text = "Appboy: " + eventName;
            if (properties != null)
            {
                foreach (KeyValuePair<string, object> p in properties)
                {
                    text += " " + p.Key + "=" + p.Value;
                }
            }
            Debug.Log(text);
        }
    }
}
