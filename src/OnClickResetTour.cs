/*
 * Restarts the tour from the path start, with the dolly leading again and swipe and pinch enabled.
 */
using UnityEngine;

public class OnClickResetTour : MonoBehaviour
{
    public void OnClick()
    {
        FlyoverMoveStrategySwitcher.Instance.LeadDolly();
        CameraDolly.Instance.Reset();
        FlyoverMoveStrategySwitcher.Instance.SetInteractive(true);
    }
}
