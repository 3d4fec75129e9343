using UnityEngine;

using BelleBex.Config;
using bellebex.app;

namespace bellebex.unity
{
    /// <summary>
    /// The audio rules shared by the audio panels. Radio and mute are free; the officials and driver
    /// channels need a subscription or demo time (Bling). Clicks are taken only once a race is set.
    /// </summary>
    public class AudioInitializer_Common : MonoBehaviour
    {
        private AudioManagerService AudioService
        {
            get { return AppServices.Instance.Get<AudioManagerService>(true); }
        }

        public bool ClickPermittedCheck(string buttonName)
        {
            return RVConfig.Instance.RaceID.HasValue && IsEntitled(buttonName);
        }

        public bool SelectionPermittedCheck(string buttonName)
        {
            return AudioService.getChannelInfoFromButton(buttonName) != null && IsEntitled(buttonName);
        }

        /// <summary>
        /// Switches the audio to the channel behind the button.
        /// </summary>
        public void SelectionChange(string buttonName)
        {
            AudioService.SelectChannelFromButton(buttonName);
        }

        private static bool IsEntitled(string buttonName)
        {
            if (buttonName == RVConfig.AUDIOBUTTON_RADIO || buttonName == RVConfig.AUDIOBUTTON_MUTE)
            {
                return true;
            }
            return Bling.Instance.HasSubscription || Bling.Instance.DemoTimeRemaining > 0;
        }
    }
}
