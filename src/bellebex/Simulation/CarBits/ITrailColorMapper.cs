/*
 * Maps throttle and brake values to a single colour; having no modifier, it is internal.
 */
using UnityEngine;

namespace BelleBex.Simulation.CarBits
{
    interface ITrailColorMapper
    {
        Color VColorOutput(float throttle, float brake);
    }
}
