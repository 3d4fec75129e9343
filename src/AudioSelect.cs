/*
 * Routes four audio-source button presses through one path that asks the panel selector for
 * permission, records and acts on a new choice, and then always hides the audio panel.
 */
using UnityEngine;

using BelleBex.Config;

public class AudioSelect : MonoBehaviour {


	public PanelSelector panelSelector;
	public GameObject audioPanel;
	public string trackingLocation = "unknown";
	private void Start() {
		audioPanel.SetActive(false);
	}
	
	public void SelectRadio() {
		AttemptAudioSelection(RVConfig.AUDIOBUTTON_RADIO);
	}

	public void SelectOfficials() {
		AttemptAudioSelection(RVConfig.AUDIOBUTTON_OFFICIALS);
	}
	public void SelectDriver() {
		AttemptAudioSelection(RVConfig.AUDIOBUTTON_DRIVER);
	}

	public void SelectMute() {
		AttemptAudioSelection(RVConfig.AUDIOBUTTON_MUTE);
	}

	/// <summary>
	/// Pressing the button that is already selected does nothing except close the panel.
	/// </summary>
	private void AttemptAudioSelection(string buttonName) {
		if (panelSelector.IsSelectionPermitted(buttonName)) {
			if (panelSelector.currentlySelectedAudioButton != buttonName) {
				panelSelector.setSelectedAudioButton(buttonName);
				panelSelector.invokeActions(buttonName);
			}	
		}
		audioPanel.SetActive(false);		
	}
}
