namespace BelleBex
{
    /**
     * The possible layout modes for a race.
    */
    public enum LiveRaceMode
    {
        /** Not a layout mode - initializing */
        INITIALIZING = -1,
        /** The normal layout with telemetry + MVP camera */
        CLASSIC = 0,
        /** Fullscreen UK MVST-only view */
        FULLSCREEN = 1,
		/** Pit stats mode */
		PITSTATS = 2,
		/** Driver stats mode */
		DRIVERSTATS = 3,
		/** Qualifying events*/
		QUALIFYING = 4
    }
}
