// Stand-in for CamSmoothFollow of the vehicle-physics package (the camera following the car).
// Only the follow distance CameraToggle sets; no camera moves here.
using UnityEngine;

public class CamSmoothFollow : MonoBehaviour
{
    public float distance;
}
