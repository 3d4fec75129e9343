using bellebex.raceview;
using UnityEngine;

public class OnClickDisablePopupBumper : MonoBehaviour
{
    public void OnClick()
    {
        var bumper = FlyoverCameraSystemHost.Instance.PopupBumper;
        bumper.SetActive(false);

    }
}
