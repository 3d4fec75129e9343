// Stand-in for MotorPerformanceLimitor of the vehicle-physics package (limits the motor by down force).
// Only the members ConfigurableCar uses: enabled (from Behaviour) and the two fields.
using UnityEngine;

public class MotorPerformanceLimitor : MonoBehaviour
{
    public float DownForceThreshold;
    public float NormalDownForce;
}
