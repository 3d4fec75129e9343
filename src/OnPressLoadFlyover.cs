using UnityEngine;
using bellebex.raceview;
using bellebex.unity;

public class OnPressLoadFlyover : MonoBehaviour
{

	private SystemBackButtonController bbn;

	// Use this for initialization
	void Start () 
	{
		// register OnBackButton
		bbn = (SystemBackButtonController) GameObject.FindObjectOfType(typeof(SystemBackButtonController));
		// Back-button handling exists only when a SystemBackButtonController is in the scene.
		if (bbn != null)
		{
			bbn.addAction(onBackButton);
		}
	}
	
	public void OnClick () 
	{
		returnActions();

		// The handler is removed once the click has popped, so a later back press does not pop
		// again.
		if (bbn != null)
		{
			bbn.removeAction(onBackButton, false);
		}
	}

	// this is called through sysBackButton broadcast action
	public void onBackButton ()
	{
		returnActions();
	}
	
	
	// this is called through onClick action
	public void returnActions()
	{
        SceneSingleton<NavigationController>.Instance.Pop();
	}
}
