/*
 * Gives one shared, lazily created FeaturedDriversData whose track name and year are read from the
 * settings on every access, so nothing is cached and each read reflects RVConfig's current
 * settings.
 */
using BelleBex.Config;

namespace bellebex.simulation
{
    /// <summary>
    /// The featured drivers' track and year from the settings: "featuredDrivers": {"trackName": .., "year": ..}.
    /// </summary>
    public class FeaturedDriversData
    {
        const string KEY = "featuredDrivers";

        private static FeaturedDriversData _instance;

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
    }
}
