using UnityEngine;
using UnityEngine.UI;
using BelleBex.Config;
using bellebex.unity;

/// <summary>
/// Sits on the track tour panel: at its start it creates the interactive flyover and places the
/// points of interest from the settings under the flyover waypoints, each with a show button
/// (ShowButtonPrefab, labelled with its menu title) under ButtonParent.
/// </summary>
public class InteractiveFlyoverLoader : MonoBehaviour
{
	public OnClickShowPointOfInterest ShowButtonPrefab;
	public Transform ButtonParent;

	void Start()
	{
		FlyoverSingletonFactory.Create(true);

		Transform track = SceneSingleton<FlyoverWaypoints>.Instance.transform;
		foreach (PointOfInterestData point in RVConfig.Instance.PointsOfInterest)
		{
			PointOfInterestFactory.Create(point, track);

			OnClickShowPointOfInterest button = Instantiate(ShowButtonPrefab, ButtonParent);
			button.GetComponentInChildren<Text>().text = point.MenuTitle;
			button.GetComponent<Button>().onClick.AddListener(button.OnClick);
			button.Point = point;
			if (point.HasLookTarget)
			{
				PointOfInterestLookTargetFactory.Create(point.LookTarget, track);
				Vector3 lookTarget = point.LookTarget;
				button.Action = () => FlyoverMoveStrategySwitcher.Instance.LookAtTarget(lookTarget);
			}
			else
			{
				button.Action = () => FlyoverMoveStrategySwitcher.Instance.LeadDolly();
			}
		}
	}
}
