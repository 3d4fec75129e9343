/*
 * Acts as a single MoveStrategy that forwards Move to whichever strategy is current, starting with
 * the dolly-leading one from Awake. LookAtTarget swaps in the target-following strategy, and
 * LeadDolly swaps back.
 */
using UnityEngine;

public class FlyoverMoveStrategySwitcher : MoveStrategy
{
	public MoveStrategy Current;
    public TargetFollowingMoveStrategy TargetMoveStrategy;
	public DollyLeadingMoveStrategy DollyMoveStrategy;
	public UserZoomAdjuster UserZoomAdjuster;
	public UserPanCalculator UserPanCalculator;

	public static FlyoverMoveStrategySwitcher Instance
	{
		get 
		{
			var go = GameObject.FindWithTag("Flyover");
			return go.GetComponent<FlyoverMoveStrategySwitcher>();
		}
	}

	public void Awake()
	{
		Current = DollyMoveStrategy;
	}

	public override void Move ()
	{
		Current.Move();
	}

    public void LeadDolly()
    {
		Current = DollyMoveStrategy;
    }

    public void LookAtTarget(Vector3 lookTarget)
    {
        Current = TargetMoveStrategy;
        TargetMoveStrategy.LookAt(lookTarget);
    }

    /// <summary>
    /// Toggles the pinch and swipe flags only and leaves those components enabled.
    /// </summary>
    public void SetInteractive(bool interactive)
    {
        UserZoomAdjuster.Pinchable = interactive;
        UserPanCalculator.Swipable = interactive;
    }

}
