using UnityEngine;

/// <summary>
/// Zooms the flyover camera with a two-finger pinch: spreading the fingers moves the camera
/// forward along its view, pinching them moves it back, within MinZoom..MaxZoom.
/// </summary>
public class UserZoomAdjuster : MonoBehaviour
{
    public float ZoomPerPixel = .05f;
    public float MinZoom = -10f;
    public float MaxZoom = 10f;
    public bool Pinchable = true;

    private float zoom;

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

        float newZoom = Mathf.Clamp(zoom + (distance - previousDistance) * ZoomPerPixel, MinZoom, MaxZoom);
        transform.localPosition = transform.localPosition + Vector3.forward * (newZoom - zoom);
        zoom = newZoom;
    }
}
