using UnityEngine.UI;
using BelleBex;
using BelleBex.Config;
using BelleBex.Simulation.CarBits;

namespace bellebex.simulation
{
    public static class HeadshotTextureLoader
    {
        /// <summary>
        /// Shows the cached headshot of the car's driver; the image is cleared when the driver has
        /// no headshot name or the headshot is not cached.
        /// </summary>
        public static void Load(RawImage target, string carNum, RACE_ID_TYPE raceIdType)
        {
            string headshotName = RVConfig.Instance.GetHeadshotName(Car.StringToID(carNum), raceIdType);
            target.texture = headshotName == null ? null : RVResources.LoadTexture(LOCATION.HEADSHOTS, headshotName, raceIdType);
        }
    }
}
