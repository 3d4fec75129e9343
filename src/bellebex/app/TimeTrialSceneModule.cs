using UnityEngine;

namespace bellebex.app
{
    /// <summary>
    /// The time-trial scene module, the car driving part of the app, opened through
    /// AppSceneModules.ChangeToScene.
    /// </summary>
    public class TimeTrialSceneModule : MonoBehaviour
    {
    }
}
