/*
 * Sets the intro text label once, on Start, from the config setting whose key is ConfigKeyText.
 */
using UnityEngine;
using TMPro;

using BelleBex.Config;

public class InfoPanelInitializer_uGUI : MonoBehaviour
{
    public TextMeshProUGUI IntroText;
    public string ConfigKeyText = "strings.prerace.info_popup_text";
	
	void Start ()
    {
		IntroText.text = RVConfig.Instance.GetSetting(ConfigKeyText);
	}
}
