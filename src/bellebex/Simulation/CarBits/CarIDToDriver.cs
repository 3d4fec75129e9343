/*
 * Lookup signature that turns a car ID into that car's driver list entry.
 */
using BelleBex.Data.Messages;

namespace BelleBex.Simulation.CarBits
{
    public delegate MsgDriverList.Driver CarIDToDriver(int carID);
}
