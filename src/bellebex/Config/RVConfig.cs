using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

using UnityEngine;

using BelleBex.Data.Messages;
using BelleBex.Simulation.CarBits;
using BelleBex.Util;
using bellebex.raceview;

namespace BelleBex.Config
{
    /// <summary>
    /// The app settings, loaded from the settings file in the streaming assets (and winner.json
    /// when queued). Keys are dotted paths into the merged JSON, e.g. "strings.homeMenuLabels.button3".
    /// </summary>
    public class RVConfig
    {
        public const string SETTINGS_FILE = "settings.json";
        public const string WINNER_FILE = "winner.json";

        // Audio panel button names and the driver channel name.
        public const string AUDIOBUTTON_RADIO = "Radio";
        public const string AUDIOBUTTON_OFFICIALS = "Officials";
        public const string AUDIOBUTTON_DRIVER = "Driver";
        public const string AUDIOBUTTON_MUTE = "Mute";
        public const string CHANNEL_DRIVER = "driver";

        public enum LoadErrorType { LOAD_FAILED, PARSE_FAILED }

        public delegate void LoadProgressHandler(int step, int totalSteps, string file);
        public delegate void LoadErrorHandler(int step, int totalSteps, string file, LoadErrorType result, string msg);

        private static RVConfig _instance;
        public static RVConfig Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new RVConfig();
                }
                return _instance;
            }
        }

#if DEBUG
        public static bool IsDevelopmentBuild { get { return true; } }
#else
        public static bool IsDevelopmentBuild { get { return false; } }
#endif

        private Hashtable _settings = new Hashtable();
        private bool _winnerQueued;

        /// <summary>
        /// Queues winner.json for the next Load only.
        /// </summary>
        public void QueueUpWinner()
        {
            _winnerQueued = true;
        }

        /// <summary>
        /// Loads the settings file (and a queued winner.json) and merges each into the settings.
        /// A file that is missing or not a JSON object is reported through onError and skipped.
        /// </summary>
        public IEnumerator Load(LoadProgressHandler onProgress, LoadErrorHandler onError)
        {
            List<string> files = new List<string> { SETTINGS_FILE };
            if (_winnerQueued)
            {
                files.Add(WINNER_FILE);
                _winnerQueued = false;
            }
            _bannerAds = null;

            for (int step = 0; step < files.Count; step++)
            {
                if (onProgress != null)
                {
                    onProgress(step, files.Count, files[step]);
                }
                JsonConfigItem item = new JsonConfigItem();
                IEnumerator loading = item.Load(Path.Combine(Application.streamingAssetsPath, files[step]));
                while (loading.MoveNext())
                {
                    yield return loading.Current;
                }

                if (item.Error != null)
                {
                    if (onError != null)
                    {
                        onError(step, files.Count, files[step], item.ErrorType, item.Error);
                    }
                }
                else
                {
                    _settings.merge(item.Data);
                }
            }
        }

        private object Lookup(string key)
        {
            object node = _settings;
            foreach (string part in key.Split('.'))
            {
                Hashtable table = node as Hashtable;
                if (table == null)
                {
                    return null;
                }
                node = table[part];
            }
            return node;
        }

        /// <summary>
        /// The value at the dotted key as text, or null when there is none.
        /// </summary>
        public string GetSetting(string key)
        {
            object value = Lookup(key);
            return value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The string at the dotted key, or an empty string when there is none.
        /// </summary>
        public string GetSettingString(string key)
        {
            return GetSetting(key) ?? string.Empty;
        }

        private bool GetBool(string key)
        {
            object value = Lookup(key);
            return value != null && Convert.ToBoolean(value, CultureInfo.InvariantCulture);
        }

        private float GetFloat(string key)
        {
            object value = Lookup(key);
            return value == null ? 0f : Convert.ToSingle(value, CultureInfo.InvariantCulture);
        }

        private int GetInt(string key)
        {
            object value = Lookup(key);
            return value == null ? 0 : Convert.ToInt32(value, CultureInfo.InvariantCulture);
        }

        public string Feed { get { return GetSetting("feed"); } }
        public int ReconnectAttempts { get { return GetInt("reconnectAttempts"); } }
        public float ReconnectInterval { get { return GetFloat("reconnectInterval"); } }
        public float BannerAdDelay { get { return GetFloat("bannerAdDelay"); } }
        public bool WaitForData { get { return GetBool("waitForData"); } }
        public bool FlyoverEnabled { get { return GetBool("flyoverEnabled"); } }
        public bool RaceRecapEnabled { get { return GetBool("raceRecapEnabled"); } }
        public bool TimeTrialEnabled { get { return GetBool("timeTrialEnabled"); } }
        public bool raceIsChaseMode { get { return GetBool("raceIsChaseMode"); } }
        public string ChaseStandings { get { return GetSetting("chaseStandings"); } }
        /// <summary>
        /// Chase mode shows only once the chase standings are known.
        /// </summary>
        public bool IsChaseMode { get { return raceIsChaseMode && !string.IsNullOrEmpty(ChaseStandings); } }
        public string FlyoverShareText { get { return GetSetting("strings.share.flyoverShareText"); } }
        public float WinnerPollBaseDelaySeconds { get { return GetFloat("winnerPollBaseDelaySeconds"); } }
        public int WinnerPollMaxDelaySeconds { get { return GetInt("winnerPollMaxDelaySeconds"); } }

        public int? RaceID
        {
            get
            {
                object value = Lookup("raceId");
                return value == null ? (int?)null : Convert.ToInt32(value, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// The track tour's points of interest, one per "pointsOfInterest" entry; empty without the key.
        /// </summary>
        public List<PointOfInterestData> PointsOfInterest
        {
            get
            {
                List<PointOfInterestData> points = new List<PointOfInterestData>();
                ArrayList entries = Lookup("pointsOfInterest") as ArrayList;
                if (entries != null)
                {
                    foreach (Hashtable entry in entries)
                    {
                        points.Add(new PointOfInterestData(entry));
                    }
                }
                return points;
            }
        }

        private List<BannerAdInfo> _bannerAds;

        /// <summary>
        /// The banner panels of the "bannerAds" entries ({"name", "subscription", "feed"}, the
        /// requirements by RequirementCondition name), made once per Load and again after a
        /// carousel has destroyed them; null without the key.
        /// </summary>
        public List<BannerAdInfo> BannerAds
        {
            get
            {
                ArrayList entries = Lookup("bannerAds") as ArrayList;
                if (entries != null && (_bannerAds == null || _bannerAds.Exists(ad => ad == null)))
                {
                    _bannerAds = new List<BannerAdInfo>();
                    foreach (Hashtable entry in entries)
                    {
                        GameObject panel = new GameObject((string)entry["name"]);
                        panel.AddComponent<RectTransform>();
                        BannerAdInfo ad = panel.AddComponent<BannerAdInfo>();
                        ad.subscriptionRequirement = Requirement(entry["subscription"]);
                        ad.feedRequirement = Requirement(entry["feed"]);
                        _bannerAds.Add(ad);
                    }
                }
                return _bannerAds;
            }
        }

        private static BannerCarouselItem.RequirementCondition Requirement(object name)
        {
            return name == null ? BannerCarouselItem.RequirementCondition.None
                : (BannerCarouselItem.RequirementCondition)Enum.Parse(typeof(BannerCarouselItem.RequirementCondition), (string)name);
        }

        /// <summary>
        /// The current race's drivers, in cup rank order.
        /// </summary>
        public List<MsgDriverList.Driver> Drivers
        {
            get
            {
                List<MsgDriverList.Driver> drivers = new List<MsgDriverList.Driver>();
                ArrayList entries = DriverEntries(RACE_ID_TYPE.CURRENT_RACE_ID);
                if (entries != null)
                {
                    foreach (Hashtable entry in entries)
                    {
                        drivers.Add(new MsgDriverList.Driver(Car.StringToID((string)entry["carNumber"]), drivers.Count + 1,
                            (string)entry["firstName"], (string)entry["lastName"], (string)entry["displayName"], (string)entry["scheme"]));
                    }
                }
                return drivers;
            }
        }

        /// <summary>
        /// Driver entries of the race of that type ("drivers.LAST_RACE_ID"); a type without its own
        /// list uses the current race's.
        /// </summary>
        private ArrayList DriverEntries(RACE_ID_TYPE raceIdType)
        {
            return (Lookup("drivers." + raceIdType) ?? Lookup("drivers." + RACE_ID_TYPE.CURRENT_RACE_ID)) as ArrayList;
        }

        private string DriverField(int carID, RACE_ID_TYPE raceIdType, string field)
        {
            ArrayList entries = DriverEntries(raceIdType);
            if (entries != null)
            {
                foreach (Hashtable entry in entries)
                {
                    if (Car.StringToID((string)entry["carNumber"]) == carID)
                    {
                        return entry[field] as string;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The headshot asset name of the car's driver, or null when the car is not listed.
        /// </summary>
        public string GetHeadshotName(int carID, RACE_ID_TYPE raceIdType)
        {
            return DriverField(carID, raceIdType, "headshot");
        }

        /// <summary>
        /// The paint scheme name of the car, or null when the car is not listed.
        /// </summary>
        public string GetSchemeName(int carID, RACE_ID_TYPE raceIdType)
        {
            return DriverField(carID, raceIdType, "scheme");
        }

        /// <summary>
        /// Joins the URL at rootKey with the path at key.
        /// </summary>
        public string ResolveURLFromKey(string key, string rootKey)
        {
            return GetSettingString(rootKey) + GetSettingString(key);
        }

        /// <summary>
        /// During a race the current race's assets apply, otherwise the last race's.
        /// </summary>
        public RACE_ID_TYPE getRaceIdTypeFromState()
        {
            RaceStateMachine stateMachine = RaceStateMachine.Instance;
            return stateMachine != null && stateMachine.State == RaceStateMachine.RaceState.RACE
                ? RACE_ID_TYPE.CURRENT_RACE_ID : RACE_ID_TYPE.LAST_RACE_ID;
        }
    }
}
