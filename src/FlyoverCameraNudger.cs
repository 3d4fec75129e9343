/*
 * Eases the camera toward LookTarget in LateUpdate, after movement, then adds the user's pan
 * angles; Snap faces the target at once.
 */
using UnityEngine;

    
public class FlyoverCameraNudger : MonoBehaviour
{
    public UserPanCalculator PanCalculator;
    public Transform LookTarget;
    public float Damping = 5f;

    public void Initialize()
    {
        Snap();
    }

    public void Snap()
    {  
        transform.LookAt(LookTarget);
    }

	void LateUpdate ()
    {
        var rotationToTarget = Quaternion.LookRotation(LookTarget.position - transform.position);
        // Damping 5 at 60 fps closes about 8% of the remaining angle per frame.
        transform.rotation = Quaternion.Slerp(transform.rotation, rotationToTarget, Time.deltaTime * Damping);
        transform.localEulerAngles = transform.localEulerAngles + PanCalculator.Calculate();
    }
}
