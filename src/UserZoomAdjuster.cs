using UnityEngine;

/// <summary>
/// Zooms the flyover camera with a two-finger pinch: spreading the fingers moves the camera
/// forward along its view, pinching them moves it back.
/// </summary>
public class UserZoomAdjuster : MonoBehaviour
{
    public float ZoomPerPixel = .05f;
    public bool Pinchable = true;

    void Update()
    {
        if (!Pinchable || Input.touchCount != 2)
        {
            return;
        }

        Touch first = Input.GetTouch(0);
        Touch second = Input.GetTouch(1);
        float previousDistance = ((first.position - first.deltaPosition) - (second.position - second.deltaPosition)).magnitude;
        float distance = (first.position - second.position).magnitude;

        transform.localPosition = transform.localPosition + Vector3.forward * ((distance - previousDistance) * ZoomPerPixel);
    }
}
