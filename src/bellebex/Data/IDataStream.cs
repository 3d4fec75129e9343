/*
 * Exposes one event per incoming message kind, so subscribers get each message as a typed object.
 * Most events carry a message class. Active-car changes carry a plain int array, and the two GUI
 * toggles carry only a bool.
 */
using BelleBex.Data.Messages;

/// <summary>
/// Simple IDataStream interface to internalize changes in MessageRepeater updates.
/// </summary>
namespace BelleBex.Data
{
    public interface IDataStream
    {
		event System.Action<MsgCarPosition> CarPosition;
		event System.Action<MsgRaceStatus> RaceStatus;
		event System.Action<MsgCameraConfig> CameraConfig;
		event System.Action<MsgChangeQuality> ChangeQuality;
		event System.Action<MsgForeBackGround> ForeBackGround;
		event System.Action<MsgDriverLines> DriverLines;
		event System.Action<int[]> ActiveCarChanged;
		event System.Action<MsgViewportDims> ViewportDims;
		event System.Action<MsgExtendedPit> ExtendedPit;
		event System.Action<MsgRacecast> Racecast;
        event System.Action<bool> GUITelemetry;
        event System.Action<bool> GUIDriverLine;
	}
}
