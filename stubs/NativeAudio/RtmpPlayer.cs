// Stand-in for the native RTMP audio player (the device plugin that plays the race audio streams and
// reports back when a stream starts or fails). Nothing is played; a test or host says what the device
// would report with SignalStarted / SignalFailed.
using System;
using UnityEngine;

namespace NativeAudio
{
    public static class RtmpPlayer
    {
        /// <summary> The stream being played, null when stopped. </summary>
        public static string CurrentUrl { get; private set; }

        /// <summary> Raised with the stream URL when the stream starts playing. </summary>
        public static event Action<string> Started;

        /// <summary> Raised with a failure kind and a detail text when the stream fails. </summary>
        public static event Action<string, string> Failed;

        public static void Play(string url)
        {
            CurrentUrl = url;
            Debug.Log("NativeAudio: play " + url);
        }

        public static void Stop()
        {
            Debug.Log("NativeAudio: stop " + CurrentUrl);
            CurrentUrl = null;
        }

        public static void SignalStarted()
        {
            if (Started != null)
            {
                Started(CurrentUrl);
            }
        }

        public static void SignalFailed(string failType, string info)
        {
            if (Failed != null)
            {
                Failed(failType, info);
            }
        }
    }
}
