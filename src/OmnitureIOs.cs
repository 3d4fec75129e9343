/// <summary>
/// Omniture iOS interface.
/// </summary>


public static class OmnitureIOs
{
	/// <summary>
	/// Track a state change
	/// </summary>
	/// <param name="state">State name</param>
	/// <param name="command">Prop,eVar pairs in CSV format; eg "eVar4=SV_REPLAY_VIEW,Prop10=REPLAY"</param>
	public static void TrackState(string state, string command)
	{
		NativeAnalytics.AnalyticsSdk.trackState(state, command);
	}

	/// <summary>
	/// Track an action
	/// </summary>
	/// <param name="action">Action name</param>
	/// <param name="command">Prop,eVar pairs in CSV format; eg "eVar13=SV_REPLAY_VIEW,Prop13=TAP"</param>
	public static void TrackAction(string action, string command) {
		NativeAnalytics.AnalyticsSdk.trackAction(action, command);
	}
}
