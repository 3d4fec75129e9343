using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BelleBex.Config;
using bellebex.unity;

/// <summary>
/// Sits on the track tour panel: at its start it creates the interactive flyover and places the
/// points of interest from the settings under the flyover waypoints, each with a show button
/// (ShowButtonPrefab, labelled with its menu title) under ButtonParent. The markers it placed go
/// with the panel.
/// </summary>
public class InteractiveFlyoverLoader : MonoBehaviour
{
	public OnClickShowPointOfInterest ShowButtonPrefab;
	public Transform ButtonParent;
	readonly List<GameObject> _markers = new List<GameObject>();

	void Start()
	{
		FlyoverSingletonFactory.Create(true);

		Transform track = SceneSingleton<FlyoverWaypoints>.Instance.transform;
		foreach (PointOfInterestData point in RVConfig.Instance.PointsOfInterest)
		{
			_markers.Add(PointOfInterestFactory.Create(point, track));

			OnClickShowPointOfInterest button = Instantiate(ShowButtonPrefab, ButtonParent);
			button.GetComponentInChildren<Text>().text = point.MenuTitle;
			button.GetComponent<Button>().onClick.AddListener(button.OnClick);
			button.Point = point;
			if (point.HasLookTarget)
			{
				_markers.Add(PointOfInterestLookTargetFactory.Create(point.LookTarget, track));
				Vector3 lookTarget = point.LookTarget;
				button.Action = () => FlyoverMoveStrategySwitcher.Instance.LookAtTarget(lookTarget);
			}
			else
			{
				button.Action = () => FlyoverMoveStrategySwitcher.Instance.LeadDolly();
			}
		}
	}

	void OnDestroy()
	{
		foreach (GameObject marker in _markers)
		{
			Destroy(marker);
		}
	}
}
