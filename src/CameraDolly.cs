/*
 * Drives a camera rig around the waypoint path and stores progress as a fraction that wraps from 1
 * back to 0. ChangeSpeed ramps the speed with an iTween value tween, and its per-frame callback
 * TweenSpeed sets currentSpeed. Update adds that speed times the frame time to PercentageComplete,
 * puts the object on the path and then calls the assigned MoveStrategy. Initialize must supply the
 * track before the rig can move, and after TeleportTo the rig stays off the path until Resume or
 * SetWarpSpeed.
 */
using UnityEngine;
using System.Collections;
using System;
using bellebex.unity;

public class CameraDolly : MonoBehaviour
{
    public float PercentageComplete = 0;
    public FlyoverCameraNudger cameraNudger;
    public MoveStrategy MoveStrategy;

    private FlyoverWaypoints cameraTrack;
    private float currentSpeed;

    /// <summary>
    /// Fraction of the path per second: 0.1 gives a 10 second lap, and warp at factor 8 gives 0.8,
    /// a lap in 1.25 seconds.
    /// </summary>
    public float PercentagePerSecond = .1f;
    public float AccelerationTime = .25f;
    public float DecelerationTime = .25f;
    public float WarpSpeedFactor = 8f;

	private bool IsMoving = true;


	public static CameraDolly Instance 
	{
		get 
		{
			var dolly = GameObject.FindWithTag("MainCamera");
			return dolly.GetComponent<CameraDolly>();
		}
	}
    

    public void Initialize(FlyoverWaypoints track)
    {
		cameraTrack = track;
        Reset();
    }

	public void TeleportTo(Vector3 position)
	{
		ChangeSpeed(0,0);
		IsMoving = false;
		transform.position = position;
	}

    public void Pause()
    {
        ChangeSpeed(0, DecelerationTime);
    }

    public void Resume()
    {
		IsMoving = true;
		ChangeSpeed(PercentagePerSecond, AccelerationTime);
    }

	public void SetWarpSpeed()
	{
		IsMoving = true;
		ChangeSpeed(PercentagePerSecond * WarpSpeedFactor, AccelerationTime);
	}

	public void Reset()
	{
		PercentageComplete = 0;
		currentSpeed = 0;
        SetOnTrack(0);
        cameraNudger.Snap();
		Resume();
	}

    private void ChangeSpeed(float to, float time)
    {
        iTween.Stop(gameObject);
        Hashtable args = new Hashtable();
        args.Add("from", currentSpeed);
        args.Add("to", to);
        args.Add("time", time);
        args.Add("onupdate", "TweenSpeed");
        args.Add("onupdatetarget", gameObject);
        iTween.ValueTo(gameObject, args);
    }

	public void TweenSpeed(float PercentageCompletePerSecond)
	{
        currentSpeed = PercentageCompletePerSecond;
	}
	
	void Update()
    {
        try
        {
            if (IsMoving)
            {
                PercentageComplete += currentSpeed * Time.deltaTime;
                // Wraps past the end, e.g. 0.98 plus 0.05 becomes 0.03.
                PercentageComplete = PercentageComplete % 1;
                SetOnTrack(PercentageComplete);
            }
        }
        catch (Exception e) { Debug.Log("Caught exception in CameraDolly.Update " + e.Message); }
	}

    void SetOnTrack(float trackPercentage)
    {
        iTween.PutOnPath(gameObject, cameraTrack.Path, trackPercentage);
        this.MoveStrategy.Move();
    }
}
