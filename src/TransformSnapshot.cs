/*
 * Records a transform's world position, local scale and local rotation so CopyTo can restore them
 * later; the constructor captures immediately.
 */
using UnityEngine;

public class TransformSnapshot {
    public TransformSnapshot(Transform t) {
        CopyFrom(t);
    }

    public Vector3 Position { get; private set; }

    public Vector3 Scale { get; private set; }

    public Quaternion Rotation { get; private set; }

    public void CopyFrom(Transform t) {
        Position = t.position;
        Scale    = t.localScale;
        Rotation = t.localRotation;
    }

    public void CopyTo(Transform t) {
        // Position is written in world space, while scale and rotation stay local.
        t.position   = Position;
        t.localScale = Scale;
        t.localRotation = Rotation;
    }
}
