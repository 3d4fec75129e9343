// Stand-in for CarSound of the vehicle-physics package (the car's engine and tyre sounds).
// Only the master volume the scripts read and set; no audio plays here.
using UnityEngine;

public class CarSound : MonoBehaviour
{
    public float masterVolumeMultiplier = 1f;
}
