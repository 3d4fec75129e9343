using System.Collections.Generic;
using BelleBex.Config;

namespace bellebex.simulation
{
    /// <summary>
    /// The featured drivers from the settings:
    /// "featuredDrivers": {"trackName": .., "year": .., "drivers": {"&lt;car number&gt;": {"name", "attr1", "val1", "attr2", "val2"}}}.
    /// </summary>
    public class FeaturedDriversData
    {
        const string KEY = "featuredDrivers";

        private static FeaturedDriversData _instance;
        private Dictionary<string, FeaturedDriverSeasonData> _drivers = new Dictionary<string, FeaturedDriverSeasonData>();

        public static FeaturedDriversData Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new FeaturedDriversData();
                }
                return _instance;
            }
        }

        public string TrackName { get { return RVConfig.Instance.GetSettingString(KEY + ".trackName"); } }
        public string Year { get { return RVConfig.Instance.GetSettingString(KEY + ".year"); } }

        /// <summary>
        /// The season data of a featured car, the same object on every call; null when the car is
        /// not featured.
        /// </summary>
        public FeaturedDriverSeasonData GetDriver(string carNum)
        {
            FeaturedDriverSeasonData driver;
            if (!_drivers.TryGetValue(carNum, out driver))
            {
                string key = KEY + ".drivers." + carNum + ".";
                if (RVConfig.Instance.GetSetting(key + "name") == null)
                {
                    return null;
                }
                driver = new FeaturedDriverSeasonData();
                driver.CarNum = carNum;
                driver.Name = RVConfig.Instance.GetSettingString(key + "name");
                driver.Attr1 = RVConfig.Instance.GetSettingString(key + "attr1");
                driver.Val1 = RVConfig.Instance.GetSettingString(key + "val1");
                driver.Attr2 = RVConfig.Instance.GetSettingString(key + "attr2");
                driver.Val2 = RVConfig.Instance.GetSettingString(key + "val2");
                _drivers[carNum] = driver;
            }
            return driver;
        }
    }
}
