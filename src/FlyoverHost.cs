/*
 * Links the parts of one flyover and starts them in order. The leading strategy gets the track
 * before the dolly's Initialize places the camera and calls its move strategy, and only then does
 * the nudger aim the camera. Instance finds it by the Flyover tag.
 */
using UnityEngine;

using bellebex.unity;

public class FlyoverHost : MonoBehaviour
{
    public DollyLeadingMoveStrategy DollyMoveStrategy;
    public CameraDolly Dolly;
    public FlyoverCameraNudger Director;
    public GameObject PopupBumper;
    public UserPanCalculator PanCalculator;
    public UserZoomAdjuster ZoomAdjuster;
    public FlyoverMoveStrategySwitcher StrategySwitcher;

    public bool Interactive
    {
        // Only the pan state is read back.
        get { return PanCalculator.enabled; }
        set 
        { 
            PopupBumper.SetActive(value);
            PanCalculator.enabled = value;
            ZoomAdjuster.enabled = value;
        }
    }

    public static FlyoverHost Instance
    {
        get
        {
            var go = GameObject.FindWithTag("Flyover");
            return go.GetComponent<FlyoverHost>();
        }
    }
    
    public void Initialize(FlyoverWaypoints track, bool interactive)
    {
        DollyMoveStrategy.Initialize(track);
        Interactive = interactive;
        Dolly.Initialize(track);
        Director.Initialize();
    }
}
