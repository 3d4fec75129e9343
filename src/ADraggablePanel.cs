/*
 * Abstract base for movable panels; subclasses implement the movement members, and
 * RaiseOnPositionChangedEvent notifies OnPositionChanged subscribers.
 */
using UnityEngine;


public abstract class ADraggablePanel : MonoBehaviour
{
    public delegate void PositionChangeEvent();

    public event PositionChangeEvent OnPositionChanged;

    public void RaiseOnPositionChangedEvent()
    {
        // With no subscribers the event is null, so this check prevents a NullReferenceException.
        if (OnPositionChanged != null)
        {
            OnPositionChanged();
        }
    }
    
    public abstract void Next(bool animate = true);
    public abstract void Compress(bool animate = true);
    public abstract void Expand(bool animate = true);
    public abstract void SnapToClosestExtent(float p);
    public abstract void SetTransientPosition(Vector2 p);
    public abstract bool NextToggleIsOutwards { get; }
}
