using UnityEngine;

/// <summary>
/// Holds the flyover's look target on a fixed point (a point of interest's look target) instead
/// of leading the dolly along the track.
/// </summary>
public class TargetFollowingMoveStrategy : MoveStrategy
{
    private Vector3 target;

    public void LookAt(Vector3 target)
    {
        this.target = target;
        Move();
    }

    public override void Move()
    {
        transform.position = target;
    }
}
