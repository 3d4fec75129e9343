using System.Collections.Generic;
using UnityEngine;

namespace bellebex.unity
{
    /// <summary>
    /// Owns the app's camera systems: a registered system is taken under this object and kept
    /// inactive until it is made the active one, which deactivates the others.
    /// </summary>
    public class AppCameraController : SceneSingleton<AppCameraController>
    {
        private List<FlyoverHost> _cameraSystems = new List<FlyoverHost>();

        public void RegisterAndConsumeCameraSystem(FlyoverHost cameraSystem)
        {
            cameraSystem.transform.parent = transform;
            cameraSystem.gameObject.SetActive(false);
            _cameraSystems.Add(cameraSystem);
        }

        public void SetActiveCameraSystem(FlyoverHost cameraSystem)
        {
            _cameraSystems.RemoveAll(system => system == null);
            foreach (FlyoverHost system in _cameraSystems)
            {
                system.gameObject.SetActive(system == cameraSystem);
            }
        }
    }
}
