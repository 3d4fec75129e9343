// Stand-in for the native analytics SDK behind OmnitureIOs: records each trackState/trackAction call and logs it.
using System.Collections.Generic;
using UnityEngine;

namespace NativeAnalytics
{
    public static class AnalyticsSdk
    {
        public sealed class Call
        {
            public readonly string Kind;
            public readonly string Name;
            public readonly string Command;

            public Call(string kind, string name, string command)
            {
                Kind = kind;
                Name = name;
                Command = command;
            }
        }

        /// <summary> Every call so far, oldest first; Kind is "state" or "action" (a test may Clear it). </summary>
        public static readonly List<Call> Calls = new List<Call>();

        public static void trackState(string state, string command)
        {
            Record("state", state, command);
        }

        public static void trackAction(string action, string command)
        {
            Record("action", action, command);
        }

        private static void Record(string kind, string name, string command)
        {
            Calls.Add(new Call(kind, name, command));
            Debug.Log("Analytics " + kind + ": " + name + " [" + command + "]");
        }
    }
}
