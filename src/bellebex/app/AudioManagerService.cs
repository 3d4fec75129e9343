using UnityEngine;

using BelleBex.Config;
using BelleBex.Simulation;
using BelleBex.Simulation.CarBits;
using NativeAudio;

namespace bellebex.app
{
    /// <summary>
    /// The race audio: the channels behind the audio buttons, the current channel, and the native
    /// player that plays it. A channel's stream URL is the setting "audioStreams.&lt;channel name&gt;";
    /// the driver channel's URL takes the selected driver's car number as {0}, and its stream is
    /// restarted when the selected driver changes.
    /// </summary>
    public class AudioManagerService : MonoBehaviour
    {
        /// <summary> RTMP: the native player reports start/failure through the signal responder. </summary>
        public enum StreamType { RTMP }

        public class ChannelInfo
        {
            public string buttonName { get; private set; }
            public string channelName { get; private set; }
            public AppboyTracking.AudioChannel appboyTrackingChannel { get; private set; }

            public ChannelInfo(string buttonName, string channelName, AppboyTracking.AudioChannel appboyTrackingChannel)
            {
                this.buttonName = buttonName;
                this.channelName = channelName;
                this.appboyTrackingChannel = appboyTrackingChannel;
            }
        }

        private const string CHANNEL_RADIO = "radio";
        private const string CHANNEL_OFFICIALS = "officials";
        private const string CHANNEL_MUTE = "mute";

        private static readonly ChannelInfo[] channels = new ChannelInfo[] {
            new ChannelInfo(RVConfig.AUDIOBUTTON_RADIO, CHANNEL_RADIO, AppboyTracking.AudioChannel.RADIO),
            new ChannelInfo(RVConfig.AUDIOBUTTON_OFFICIALS, CHANNEL_OFFICIALS, AppboyTracking.AudioChannel.OFFICIAL),
            new ChannelInfo(RVConfig.AUDIOBUTTON_DRIVER, RVConfig.CHANNEL_DRIVER, AppboyTracking.AudioChannel.DRIVER),
            new ChannelInfo(RVConfig.AUDIOBUTTON_MUTE, CHANNEL_MUTE, AppboyTracking.AudioChannel.MUTE),
        };

        private Race watchedRace;

        /// <summary> Index of the current channel; null until a channel is chosen. </summary>
        public int? currentAudioChannel { get; private set; }

        public ChannelInfo currentAudioChannelInfo
        {
            get { return currentAudioChannel.HasValue ? channels[currentAudioChannel.Value] : null; }
        }

        /// <summary> The streams of this build are played by the native RTMP player. </summary>
        public StreamType AudioStreamType { get { return StreamType.RTMP; } }

        public AndroidRTMPSignalResponder signalResponder
        {
            get
            {
                AndroidRTMPSignalResponder responder = GetComponent<AndroidRTMPSignalResponder>();
                if (responder == null)
                {
                    responder = gameObject.AddComponent<AndroidRTMPSignalResponder>();
                }
                return responder;
            }
        }

        /// <summary> The button of the current channel, or null when no channel is chosen. </summary>
        public string getButtonNameFromCurrentMode()
        {
            ChannelInfo info = currentAudioChannelInfo;
            return info != null ? info.buttonName : null;
        }

        /// <summary> The channel behind the button, or null for an unknown button. </summary>
        public ChannelInfo getChannelInfoFromButton(string buttonName)
        {
            foreach (ChannelInfo info in channels)
            {
                if (info.buttonName == buttonName)
                {
                    return info;
                }
            }
            return null;
        }

        /// <summary>
        /// Makes the channel behind the button current and plays it (mute stops the player).
        /// </summary>
        public void SelectChannelFromButton(string buttonName)
        {
            for (int i = 0; i < channels.Length; i++)
            {
                if (channels[i].buttonName == buttonName)
                {
                    currentAudioChannel = i;
                    PlayCurrentChannel();
                    return;
                }
            }
        }

        private void PlayCurrentChannel()
        {
            ChannelInfo info = currentAudioChannelInfo;
            Race race = ConnectedRace();
            int carID = race != null ? race.SelectedDriverID : -1;
            // Mute, or the driver channel with no selected driver (-1): nothing to stream.
            if (info.channelName == CHANNEL_MUTE || (info.channelName == RVConfig.CHANNEL_DRIVER && carID < 0))
            {
                RtmpPlayer.Stop();
                return;
            }
            string url = RVConfig.Instance.GetSettingString("audioStreams." + info.channelName);
            if (info.channelName == RVConfig.CHANNEL_DRIVER)
            {
                url = string.Format(url, Car.IDToString(carID));
            }
            RtmpPlayer.Play(url);
        }

        /// <summary>
        /// Follows the race connection's race, whose driver changes restart the driver channel.
        /// </summary>
        void Update()
        {
            Race race = ConnectedRace();
            if (race != watchedRace)
            {
                if (watchedRace != null)
                {
                    watchedRace.SelectedDriverChanged -= OnSelectedDriverChanged;
                }
                watchedRace = race;
                if (watchedRace != null)
                {
                    watchedRace.SelectedDriverChanged += OnSelectedDriverChanged;
                }
            }
        }

        private Race ConnectedRace()
        {
            RaceDataConnectionState connection = GetComponent<RaceDataConnectionState>();
            return connection != null ? connection.race : null;
        }

        void OnDestroy()
        {
            if (watchedRace != null)
            {
                watchedRace.SelectedDriverChanged -= OnSelectedDriverChanged;
            }
        }

        private void OnSelectedDriverChanged(int carID)
        {
            ChannelInfo info = currentAudioChannelInfo;
            if (info != null && info.channelName == RVConfig.CHANNEL_DRIVER)
            {
                PlayCurrentChannel();
            }
        }
    }
}
