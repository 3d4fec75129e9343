/*
 * Shows the popup bumper of the flyover found by the Flyover tag.
 */
using UnityEngine;
using bellebex.raceview;

public class OnClickEnablePopupBumper : MonoBehaviour
{
    public void OnClick()
    {
        var bumper = FlyoverHost.Instance.PopupBumper;
        bumper.SetActive(true);

    }
}
