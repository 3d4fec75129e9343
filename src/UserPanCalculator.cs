using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Turns the user's drags over the flyover into a camera pan.
/// </summary>
public class UserPanCalculator : MonoBehaviour, IDragHandler
{
    public float DegreesPerPixel = .1f;
    public bool Swipable = true;

    private Vector2 dragged = Vector2.zero;

    public void OnDrag(PointerEventData eventData)
    {
        if (enabled && Swipable)
        {
            dragged += eventData.delta;
        }
    }

    /// <summary>
    /// The euler-angle offset for the drag since the last call: dragging sideways turns the
    /// camera the other way (yaw), dragging up or down tilts it (pitch).
    /// </summary>
    public Vector3 Calculate()
    {
        Vector3 offset = new Vector3(dragged.y * DegreesPerPixel, -dragged.x * DegreesPerPixel, 0f);
        dragged = Vector2.zero;
        return offset;
    }
}
