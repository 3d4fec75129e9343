using UnityEngine;
using UnityEngine.UI;

public class InitialTabSelection : MonoBehaviour 
{
	public Toggle initialtoggle;
	public Toggle[] subToggles;
	
	void Start () 
	{
		// Runs only once, on the first activation; later enables keep the current tab.
		initialtoggle.isOn = true;
	}

	void OnEnable()
	{
		// Hack because tab is setting toggle on before this panel is being set active 
		// which deselects the second toggle and marks the bottom nav as isOn without 
		// invoking either toggleCallback().
		foreach(Toggle toggle in subToggles)
		{
			if(toggle.isOn)
			{
				// Off then on forces a real value change so the toggle's callbacks fire; setting
				// true alone on an on toggle does nothing.
				toggle.isOn = false;
				toggle.isOn = true;
			}
		}
	}
}
