// Stand-in for CarControl of the vehicle-physics package (the car's drive and tuning values).
// Only the members ConfigurableCar uses; the tuning values are fields (passed by ref). No physics runs here.
using UnityEngine;

public class CarControl : MonoBehaviour
{
    public CarFrictionCurve ForwardWheelFriction = new CarFrictionCurve();
    public CarFrictionCurve SidewaysWheelFriction = new CarFrictionCurve();
    public CarAntiRollBar AntiRollFront;
    public CarAntiRollBar AntiRollRear;
    public Transform CenterOfMass;

    public float steerMax;
    public float motorMax;
    public float brakeMax;
    public float motorPerformancePeak;
    public float motorBalance;
    public float brakeBalance;
    public float airDrag;
    public float frictionDrag;
    public float motorForceFactor;
    public float brakeForceFactor;
    public float rollingFrictionSlip;
    public float sidewaysDriftFriction;
    public float staticFrictionMax;
    public float frontSidewaysGrip;
    public float rearSidewaysGrip;
    public bool tractionV3;
    public float maxSpeed;
    public float autoSteerLevel;
    public bool autoMotorMax;
    public bool autoBrakeMax;
    public float antiRollLevel;
    public bool optimized;
}
