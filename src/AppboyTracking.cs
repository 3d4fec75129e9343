/*
 * Defines the custom event names sent to Appboy, plus a property key, and groups the audio and
 * camera events into two small classes of fixed instances. Callers take the event name from a
 * constant or from an instance's value field and pass it to Track, which forwards it with optional
 * properties to Appboy's LogCustomEvent. LiveCameraAngles also maps a camera key string back to
 * its instance, so a camera identified by key can be turned into the matching event name.
 */
using System.Collections.Generic;

public class AppboyTracking
{
    //Event defines
    public static readonly string EVENT_ENTERED_LIVERACE = "Entered Live Race";

    public static readonly string EVENT_SELECTED_AUDIO_RADIO = "Selected Radio Audio";
    public static readonly string EVENT_SELECTED_AUDIO_DRIVERS = "Selected Drivers Audio";
    public static readonly string EVENT_SELECTED_AUDIO_OFFICIALS = "Selected Officials Audio";
    public static readonly string EVENT_SELECTED_AUDIO_MUTE = "Selected Mute Audio";

    public static readonly string EVENT_CUSTOMIZED_LEADERBOARD = "Customized Leaderboard";
    public static readonly string EVENT_SELECTED_DRIVER_LEADERBOARD = "Selected Driver Leaderboard";
    public static readonly string EVENT_SELECTED_DRIVER_DRIVERINFO = "Selected Driver DriverInfo";
    public static readonly string EVENT_SELECTED_DRIVER_SCENE = "Selected Driver Scene";

    public static readonly string EVENT_SELECTED_CAMERA_DRIVER = "Selected Driver Camera";
    public static readonly string EVENT_SELECTED_CAMERA_TURN2 = "Selected Turn 2 Camera";
    public static readonly string EVENT_SELECTED_CAMERA_SF = "Selected S/F Camera";
    public static readonly string EVENT_SELECTED_CAMERA_BACKSTRETCH = "Selected Backstretch Camera";
    public static readonly string EVENT_SELECTED_CAMERA_PIT = "Selected Pit Camera";
    public static readonly string EVENT_SELECTED_CAMERA_AUTO = "Selected Auto Camera";
    public static readonly string EVENT_SELECTED_CAMERA_DATA = "Selected Driver Data Camera";

    public static readonly string EVENT_ENTERED_TIMETRIAL = "Entered Time Trial";
    public static readonly string EVENT_ENTERED_TRACKTOUR = "Entered Track Tour";
    public static readonly string EVENT_SHARED_TRACKTOUR = "Shared Track Tour";
    public static readonly string EVENT_ENTERED_RACERECAP = "Entered Race Recap";
    public static readonly string EVENT_ENTERED_FEATUREDDRIVERS = "Entered Featured Drivers";
    public static readonly string EVENT_SHARED_FEATUREDDRIVERS = "Shared Featured Drivers";
    public static readonly string EVENT_ENTERED_SCHEDULE = "Entered Schedule";
    public static readonly string EVENT_ENTERED_STANDINGS = "Entered Standings";
    public static readonly string EVENT_ENTERED_RACEREPLAY = "Entered Race Replay";
    public static readonly string EVENT_NASCARCOM_LOGGEDIN = "Logged In With ELBETIA.com Account";
    public static readonly string EVENT_NASCARCOM_REGISTERED = "Registered With ELBETIA.com Account";
    public static readonly string EVENT_ENTERED_TUTORIALS_CAMERACONTROLS = "Entered Camera Controls Tutorial";
    public static readonly string EVENT_ENTERED_TUTORIALS_DRIVERSELECT = "Entered Driver Select Tutorial";
    public static readonly string EVENT_ENTERED_TUTORIALS_SLIDEOUTPANELS = "Entered Slideout Panels Tutorial";
    public static readonly string EVENT_ENTERED_TUTORIALS_CAMERASAUDIO = "Entered Cameras Audio Tutorial";
    public static readonly string EVENT_ENTERED_TUTORIALS_LEADERBOARD = "Entered Leaderboard Tutorial";
    public static readonly string EVENT_ENTERED_TUTORIALS_EVERYPLAY= "Entered Everyplay Tutorial";
    public static readonly string EVENT_NAVIGATED_FAQ = "Navigated to FAQ";
    public static readonly string EVENT_ENTERED_ABOUT = "Entered About";
    public static readonly string EVENT_NAVIGATED_CONTACTUS = "Navigated to Contact Us";
    public static readonly string EVENT_ENTERED_SUBSCRIBE_HOMEPAGE = "Entered Subscribe from Homepage";
    public static readonly string EVENT_ENTERED_SUBSCRIBE_LIVERACE = "Entered Subscribe from Live Race";
    public static readonly string EVENT_ENTERED_SUBSCRIBE_TIMETRIAL = "Entered Subscribe from Time Trial";
    public static readonly string EVENT_EVERYPLAY_LIVERACE = "Everyplay from Live Race";
    public static readonly string EVENT_EVERYPLAY_TIMETRIAL_PAUSE = "Everyplay from Time Trial Pause";
    public static readonly string EVENT_EVERYPLAY_TIMETRIAL_RECAP = "Everyplay from Time Trial Recap";

    //Property defines
    public static readonly string PROPERTY_CARNUM = "Car Number";

    /// <summary>
    /// The private constructor limits AudioChannel to the four static instances below, so a channel
    /// can be compared by reference and its value is the event name to log when that channel is
    /// chosen.
    /// </summary>
    public sealed class AudioChannel {

        public readonly string value;
        
        private AudioChannel(string value) {
            this.value = value;
        }
        
        /// <summary>
        /// These initializers read the outer class's static strings; C# runs the outer type's
        /// static initialization before those fields are first read, so each value holds the event
        /// name rather than null.
        /// </summary>
        public static readonly AudioChannel MUTE = new AudioChannel(EVENT_SELECTED_AUDIO_MUTE);
        public static readonly AudioChannel DRIVER  = new AudioChannel(EVENT_SELECTED_AUDIO_DRIVERS);
        public static readonly AudioChannel OFFICIAL  = new AudioChannel(EVENT_SELECTED_AUDIO_OFFICIALS);
        public static readonly AudioChannel RADIO  = new AudioChannel(EVENT_SELECTED_AUDIO_RADIO);

    }

    /// <summary>
    /// Pairs a lookup key with the event name to log for a camera angle; only the seven static
    /// instances can exist because the constructor is private.
    /// </summary>
    public sealed class LiveCameraAngles {
        
        public readonly string key;
        
        public readonly string value;
        
        private LiveCameraAngles(string key, string value) {
            this.key = key;
            this.value = value;
        }
        
        /// <summary>
        /// The keys do not always match the event wording: STANDS logs the Turn 2 camera event and
        /// DIRECTOR logs the Auto camera event.
        /// </summary>
        public static readonly LiveCameraAngles STANDS = new LiveCameraAngles("STANDS", EVENT_SELECTED_CAMERA_TURN2);
        public static readonly LiveCameraAngles START_FINISH = new LiveCameraAngles("START_FINISH", EVENT_SELECTED_CAMERA_SF);
        public static readonly LiveCameraAngles BACKSTRETCH = new LiveCameraAngles("BACKSTRETCH", EVENT_SELECTED_CAMERA_BACKSTRETCH);
        public static readonly LiveCameraAngles PITS = new LiveCameraAngles("PITS", EVENT_SELECTED_CAMERA_PIT);
        public static readonly LiveCameraAngles DATA = new LiveCameraAngles("DATA", EVENT_SELECTED_CAMERA_DATA);
        public static readonly LiveCameraAngles DRIVER = new LiveCameraAngles("DRIVER", EVENT_SELECTED_CAMERA_DRIVER);
        public static readonly LiveCameraAngles DIRECTOR = new LiveCameraAngles("DIRECTOR", EVENT_SELECTED_CAMERA_AUTO);
        
        /// <summary>
        /// Compares the input against each key in declaration order using string ==, which is
        /// ordinal and case-sensitive, and returns the first match. For example, "PITS" returns
        /// PITS, whose value is "Selected Pit Camera", while "pits" matches nothing.
        /// </summary>
        public static LiveCameraAngles getAngleFromKey(string input_key) {
            if(STANDS.key == input_key) {
                return STANDS;
            }
            if(START_FINISH.key == input_key) {
                return START_FINISH;
            }
            if(BACKSTRETCH.key == input_key) {
                return BACKSTRETCH;
            }
            if(PITS.key == input_key) {
                return PITS;
            }
            if(DATA.key == input_key) {
                return DATA;
            }
            if(DRIVER.key == input_key) {
                return DRIVER;
            }
            if(DIRECTOR.key == input_key) {
                return DIRECTOR;
            }
            // An unknown or null key ends here, so callers must check for null before reading
            // value.
            return null;
        }
    }

    /// <summary>
    /// Properties default to null, so a call such as Track(AudioChannel.MUTE.value) sends only the
    /// event name.
    /// </summary>
    public static void Track (string trackEvent, Dictionary<string,object> properties=null) {
        Appboy.AppboyBinding.LogCustomEvent(trackEvent, properties);
    }

}
