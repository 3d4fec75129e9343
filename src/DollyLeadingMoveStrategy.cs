/*
 * Keeps this object a fixed fraction ahead of the dolly on the same path, plus a constant offset,
 * and recomputes it each time the dolly calls Move.
 */
using UnityEngine;


public class DollyLeadingMoveStrategy : MoveStrategy
{
    public CameraDolly Dolly;

    public float LookAheadAmount = .1f;
    public Vector3 LookAheadOffset = Vector3.zero;
    private FlyoverWaypoints cameraTrack;

    public void Initialize(FlyoverWaypoints track)
    {
        cameraTrack = track;
        SnapToTrack(0);
    }

    public override void Move()
    {
        SnapToTrack(Dolly.PercentageComplete);
    }

    private void SnapToTrack(float trackPercentage)
    {
        if (transform != null)
            transform.position = CalculatePosition(trackPercentage);
    }

   
    Vector3 CalculatePosition(float trackPercentage)
    {
        float lookAheadPercentage = trackPercentage + LookAheadAmount;
		// Wraps ahead of the end: a dolly at 0.95 with a 0.1 look-ahead gives 0.05.
		lookAheadPercentage = lookAheadPercentage % 1;
        return iTween.PointOnPath(cameraTrack.Path, lookAheadPercentage) + LookAheadOffset;
    }
}
