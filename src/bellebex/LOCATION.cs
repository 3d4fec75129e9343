/*
 * Declares named location values, implicitly numbered from zero in declaration order.
 */
namespace BelleBex
{
	public enum LOCATION
	{
		ROOT,
		CAR_SKINS,
		HEADSHOTS,
		BADGES,
		CAR_SIDES,
		RACE_LOGOS,
		PIT_CARS
	}
}
