using System;
using UnityEngine;

using NativeAudio;

namespace bellebex.app
{
    /// <summary>
    /// Passes the native RTMP player's reports on: AudioStarted when a stream plays, AudioFailed when
    /// it cannot (the native failure kind is read as a FailType; an unknown kind counts as PLAYBACK).
    /// </summary>
    public class AndroidRTMPSignalResponder : MonoBehaviour
    {
        public enum FailType { CONNECT, PLAYBACK }

        public delegate void AudioStartedHandler(string url);
        public delegate void AudioFailedHandler(FailType ft, string info);

        public event AudioStartedHandler AudioStarted;
        public event AudioFailedHandler AudioFailed;

        void OnEnable()
        {
            RtmpPlayer.Started += OnStreamStarted;
            RtmpPlayer.Failed += OnStreamFailed;
        }

        void OnDisable()
        {
            RtmpPlayer.Started -= OnStreamStarted;
            RtmpPlayer.Failed -= OnStreamFailed;
        }

        private void OnStreamStarted(string url)
        {
            if (AudioStarted != null)
            {
                AudioStarted(url);
            }
        }

        private void OnStreamFailed(string failType, string info)
        {
            FailType ft;
            if (!Enum.TryParse(failType, out ft))
            {
                ft = FailType.PLAYBACK;
            }
            if (AudioFailed != null)
            {
                AudioFailed(ft, info);
            }
        }
    }
}
