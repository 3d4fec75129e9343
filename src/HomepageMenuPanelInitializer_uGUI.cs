/*
 * Fills the home menu labels from configured strings at startup.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using BelleBex.Config;


public class HomepageMenuPanelInitializer_uGUI : MonoBehaviour {
    public Text[] buttonLabels;

    void Start() {
        
        string strBase = "strings.homeMenuLabels.button";
        //Populate buttons
        for (int i = 0; i < buttonLabels.Length; i++) {
            if (buttonLabels[i] == null)
                continue;
            // Index 2 reads strings.homeMenuLabels.button2; null slots are skipped but the
            // numbering stays tied to array position.
            string path = strBase + i;
            buttonLabels[i].text = RVConfig.Instance.GetSetting(path);
        }
    }
}
