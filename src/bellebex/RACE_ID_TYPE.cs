/*
 * Names the kinds of race identifier, numbered from zero in declaration order.
 */
namespace BelleBex
{
    public enum RACE_ID_TYPE
    {
        CURRENT_RACE_ID,
        LAST_RACE_ID,
        FEATURED_DRIVERS_RACE_ID,
        LOG_RACE_ID
    }
}
