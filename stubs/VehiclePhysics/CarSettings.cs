// Stand-in for CarSettings of the vehicle-physics package (driver aids and traction modes).
// Only the fields ConfigurableCar uses (passed by ref).
using UnityEngine;

public class CarSettings : MonoBehaviour
{
    public int hasTractionModes;
    public int mainTractionAxle;
    public bool hasVariableStabilizer;
    public int mainStabilizerMode;
    public bool tc;
    public bool abs;
    public bool esp;
    public int tractionAxle;
    public int stabilizerMode;
    public float stabilizerFactor;
    public float espLevel;
}
