/*
 * Silences car audio at start by zeroing the master volume multiplier of the CarSound found.
 */
using UnityEngine;

public class MuteAudio : MonoBehaviour {

    // Use this for initialization
    public void Start () {
        CarSound carSound = (CarSound)FindObjectOfType(typeof(CarSound));

        if (carSound != null)
        {
            carSound.masterVolumeMultiplier = 0;
        }

    }
}
