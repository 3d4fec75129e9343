// Stand-in for CarFrictionCurve of the vehicle-physics package (a wheel friction curve).
// A class, so values written through a reference reach the car. Only the fields ConfigurableCar uses.
using System;

[Serializable]
public class CarFrictionCurve
{
    public float grip;
    public float gripRange;
    public float drift;
    public float driftSlope;
}
