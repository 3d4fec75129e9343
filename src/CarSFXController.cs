/*
 * Links a UI slider to the scene's CarSound master volume: OnEnable shows the current multiplier
 * on the slider, and ChangeVolume writes new levels back.
 */
using UnityEngine;
using UnityEngine.UI;

public class CarSFXController : MonoBehaviour {

	public CarSound carSounds;
	public Slider sfxSlider;
	
	public void OnEnable() {
		if (carSounds == null) {
			carSounds = (CarSound)FindObjectOfType(typeof(CarSound));
		}

		if (carSounds != null) {
			sfxSlider.value = carSounds.masterVolumeMultiplier;
		}
	}

	public  void  ChangeVolume (float level){
		if (carSounds != null) {
			carSounds.masterVolumeMultiplier = level;
		}
	}

}
