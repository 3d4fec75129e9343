/*
 * On Start, copies the configured flyover share text into the required OnPressShare component.
 */
using UnityEngine;
using BelleBex.Config;

[RequireComponent(typeof(OnPressShare))]
public class InitializeTrackTourShare : MonoBehaviour 
{
	void Start () 
	{
		OnPressShare shareComponent = GetComponent<OnPressShare>();
		shareComponent.ShareContent = RVConfig.Instance.FlyoverShareText;
	}
}
