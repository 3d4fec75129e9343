/*
 * Ramps the dolly back to normal speed, which also ends a teleport hold.
 */
using UnityEngine;

public class OnClickResumeTour : MonoBehaviour
{
    public void OnClick()
    {
        CameraDolly.Instance.Resume();
    }
}
