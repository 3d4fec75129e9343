/*
 * Callback signature that passes a Unity camera along with the object that raised it.
 */
using UnityEngine;

namespace BelleBex.Simulation.Cameras
{
    public delegate void FaceCameraHandler(object sender, Camera camera);
}
