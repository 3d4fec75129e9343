using System;
using UnityEngine;
using BelleBex.Config;
using bellebex.app;
using bellebex.unity;

/// <summary>
/// The common audio component handles the actual channel changes. This class adds the popup wiring
/// and the RTMP loading overlay.
/// </summary>
[RequireComponent(typeof(AudioInitializer_Common))]
public class AudioUGUIPanelInitializer_ps : MonoBehaviour
{

    [NonSerialized]
    private AudioInitializer_Common commonAudio;

    [NonSerialized]
    private PopupSelector_uGUI popupSelector;

    /// <summary> Displayed during race initialization for audio and paused race states. </summary>
    public GameObject loadingOverlay;

    /// <summary>
    /// Non-null only while the overlay is showing. stopOverlay uses this to decide whether there is
    /// anything to hide.
    /// </summary>
    [NonSerialized]
    Coroutine loadingOverlayCR;

    /// <summary> Amount of time, in seconds, the loading overlay will be displayed if the expected RTMP event does not come in. </summary>
    public float timeoutAmount = 20;

    /// <summary>
    /// Both references are fetched in Awake so that OnEnable, which runs before Start, can use
    /// them.
    /// </summary>
    void Awake()
    {
        popupSelector = GetComponent<PopupSelector_uGUI>();
        commonAudio = GetComponent<AudioInitializer_Common>();
    }
    void Start()
    {
        // The popup selector gets to decide whether what buttons can be
        // selected and whether a click can be made on a button.
        popupSelector.IsClickingPermitted = commonAudio.ClickPermittedCheck;
        // The permission checks must be in place before any selection can reach the selector.
        popupSelector.IsSelectionPermitted = commonAudio.SelectionPermittedCheck;

        // Each selection change updates the audio channel and may start the loading overlay.
        popupSelector.OnSelectionChange += HandleSelectionChange;
    }
    void Update()
    {
        // Keeps the popup in sync with the audio manager's current mode every frame, including
        // mode changes made elsewhere.
        AudioManagerService ams = AppServices.Instance.Get<AudioManagerService>(true);
        string selName = ams.getButtonNameFromCurrentMode();
        string thisSel = popupSelector.currentSelection != null ? popupSelector.currentSelection.name : null;
        if (thisSel != selName)
        {
            // The selection is passed as not voluntary, so the audio listener does not log it as a
            // user choice.
            popupSelector.SelectButton(selName, false, true, false, false);
        }
    }
    void
    OnEnable()
    {
        AudioManagerService ams = AppServices.Instance.Get<AudioManagerService>(true);
        // Responders are wired up even when the function returns early below, so later audio
        // events still reach this component.
        setSignalResponders(true);

        // during startup RaceID and current channel will be null and we can expect to get into
        // this function just for setting up signal responders.  We should do the select after 
        // waiting a bit for the race to load.
        if (!RVConfig.Instance.RaceID.HasValue || ams.currentAudioChannel.HasValue == false)
        {
            return;
        }

        string selName = ams.getButtonNameFromCurrentMode();
        if (!string.IsNullOrEmpty(selName))
        {
            // this popup selector might not be initialized yet, which will cause a select to goof
            // if we are doing it early select on the title track.
            if (popupSelector.currentSelection == null)
            {
                // The selector has no selection yet, so the name is stored as its default to be
                // applied when it initializes.
                popupSelector.defaultButtonName = selName;
            }
            else
            {
                bool ok = popupSelector.SelectButton(selName, false, true, true, false);
                if (ok == false)
                {
                    Debug.LogError("Button " + selName + " not found");
                }
            }
        }
    }

    void
    OnDisable()
    {
        // Unhooks the responders so that a disabled panel does not react to audio events.
        setSignalResponders(false);
    }

    /// <summary>
    /// wire up rtmp signal handlers.
    /// </summary>
    /// <param name="enabled"></param>
    void setSignalResponders(bool enabled)
    {
        // Returns early when the service container is gone, which can happen while disabling
        // during shutdown.
        if (AppServices.Instance == null)
        {
            return;
        }
        AudioManagerService ams = AppServices.Instance.Get<AudioManagerService>(true);
        // Audio signals and driver-change overlays are only wired for RTMP streams, so other
        // stream types never show the overlay.
        if (ams.AudioStreamType == AudioManagerService.StreamType.RTMP)
        {
            var rdcs = AppServices.Instance.Get<RaceDataConnectionState>(true);
            if (enabled)
            {
                ams.signalResponder.AudioStarted += OnAudioStarted;
                ams.signalResponder.AudioFailed += OnAudioFailed;
                if (rdcs != null &&
                    rdcs.race != null
                    )
                {
                    rdcs.race.SelectedDriverChanged += HandleDriverSelectionChange;
                }
            }
            else
            {
                ams.signalResponder.AudioStarted -= OnAudioStarted;
                ams.signalResponder.AudioFailed -= OnAudioFailed;
                if (rdcs != null &&
                    rdcs.race != null
                    )
                {
                    rdcs.race.SelectedDriverChanged -= HandleDriverSelectionChange;
                }
            }
        }
    }

    void OnAudioStarted(string url)
    {
        // Whether the stream starts or fails, the wait is over, so the overlay is hidden either
        // way.
        stopOverlay();
    }

    void OnAudioFailed(AndroidRTMPSignalResponder.FailType ft, string info)
    {
        stopOverlay();
    }

    void stopOverlay()
    {
        // Only hides the overlay when a wait is running, so calls without a pending overlay leave
        // it untouched.
        if (loadingOverlayCR != null)
        {
            StopCoroutine(loadingOverlayCR);
            loadingOverlayCR = null;
            loadingOverlay.SetActive(false);
        }
    }

    /// <summary>
    /// Delegate for
    /// when the selection changes on popup selector
    /// </summary>
    /// <param name="button_name"></param>
    void HandleSelectionChange(string button_name, bool voluntary)
    {
        // The channel is changed before any overlay starts, and any previous overlay is stopped
        // first, so only one timeout runs at a time.
        commonAudio.SelectionChange(button_name);
        // with ios, not sure this is germane, but nonetheless stop any loading
        // overlay stuff if we are going here.
        if (loadingOverlayCR != null)
        {
            stopOverlay();
        }
        AudioManagerService ams = AppServices.Instance.Get<AudioManagerService>(true);
        // Muting starts no stream, so no overlay is shown for it.
        if (ams.AudioStreamType == AudioManagerService.StreamType.RTMP &&
            button_name != RVConfig.AUDIOBUTTON_MUTE
            )
        {
            loadingOverlayCR = StartCoroutine(createLoadingOverlay());
        }
    }

    void HandleDriverSelectionChange(int carID)
    {
        // stop any existing overlay cr
        if (loadingOverlayCR != null)
        {
            stopOverlay();
        }

        AudioManagerService ams = AppServices.Instance.Get<AudioManagerService>(true);
        // A change of driver only restarts the audio stream on the driver channel, so the overlay
        // appears only there.
        if (ams.AudioStreamType == AudioManagerService.StreamType.RTMP &&
            ams.currentAudioChannelInfo.channelName == RVConfig.CHANNEL_DRIVER
            )
        {
            loadingOverlayCR = StartCoroutine(createLoadingOverlay());
        }
    }

    System.Collections.IEnumerator createLoadingOverlay()
    {
        loadingOverlay.SetActive(true);
        // If no RTMP start or fail signal arrives, the overlay hides itself after timeoutAmount
        // seconds (20 by default).
        yield return new WaitForSeconds(timeoutAmount);
        loadingOverlay.SetActive(false);
    }
}
