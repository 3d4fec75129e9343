/*
 * Eases the dolly to a stop and disables swipe and pinch input.
 */
using UnityEngine;

public class OnClickFreezeFlyover : MonoBehaviour
{
    public void OnClick()
    {
        CameraDolly.Instance.Pause();
        FlyoverMoveStrategySwitcher.Instance.SetInteractive(false);
    }
}
