/*
 * Hides the popup bumper of the flyover found by the Flyover tag.
 */
using bellebex.raceview;
using UnityEngine;

public class OnClickDisablePopupBumper : MonoBehaviour
{
    public void OnClick()
    {
        var bumper = FlyoverHost.Instance.PopupBumper;
        bumper.SetActive(false);

    }
}
