// Stand-in for CarAntiRollBar of the vehicle-physics package (the anti-roll bar joining two wheels).
// Only the members ConfigurableCar uses; no physics runs here.
using UnityEngine;

public class CarAntiRollBar : MonoBehaviour
{
    public WheelCollider WheelL;
    public WheelCollider WheelR;
    public float AntiRoll;
    public float AntiRollFactor;
    public float AntiRollBias;
    public int StrictMode;
}
