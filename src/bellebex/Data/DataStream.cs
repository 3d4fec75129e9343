/*
 * Each message kind gets one event and a matching Do method that raises it. DataManager's dispatch
 * table casts each queued message body and calls the matching Do method while draining its queue
 * in Update, so subscribers run on the thread that calls Update. Every event starts with an empty
 * lambda, so a Do method can raise it with no null check even when nothing has subscribed.
 * DoActiveCarChanged, DoGUITelemetry and DoGUIDriverLine are not in that dispatch table and fire
 * only when other code calls them directly.
 */
using System;

using BelleBex.Data.Messages;

namespace BelleBex.Data
{
	/// <summary>
	/// Provides access to data processed by the <see cref="BelleBex.Data.DataManager"/>.
	/// To subscribe do:
	/// stream.NAME_OF_EVENT += Callback;
	/// To unsubscribe:
	/// stream.NAME_OF_EVENT -= Callback_to_remove;
	/// ... see the disaptch table in DataManager.cs
	/// </summary>
	public class DataStream : IDataStream
	{
        /// <summary>
        /// Occurs whenever there is a new car position.
        /// </summary>
        public event Action<MsgCarPosition> CarPosition = a => { };
        /// <summary>
        /// The empty lambda cannot be removed with -= because it has no name, so these events are
        /// never null.
        /// </summary>
        public event Action<MsgRaceStatus> RaceStatus = a => { };
        public event Action<MsgCameraConfig> CameraConfig= a => { };
        public event Action<MsgChangeQuality> ChangeQuality = a => { };
        public event Action<MsgForeBackGround> ForeBackGround = a => { };
        public event Action<MsgDriverLines> DriverLines = a => { };
        public event Action<MsgDriverList> DriverList = a => { };
        /// <summary>
        /// This carries a raw int array rather than a message type, because it is raised only
        /// through DoActiveCarChanged.
        /// </summary>
        public event Action<int[]> ActiveCarChanged = a => { };
        public event Action<MsgViewportDims> ViewportDims = a => { };
        public event Action<MsgExtendedPit> ExtendedPit = a => { };
        public event Action<MsgRacecast> Racecast = a => { };

		/// <summary>
		/// The flag says whether the telemetry or driver-line view should be shown.
		/// </summary>
		public event Action<bool> GUITelemetry = a => { };
		public event Action<bool> GUIDriverLine = a => { };

        public void DoExtendedPit(MsgExtendedPit pitMsg)
        {
            ExtendedPit(pitMsg);
        }
        
        public void DoViewportDims(MsgViewportDims dims)
        {
            ViewportDims(dims);
        }
        
        public void DoDriverList(MsgDriverList list)
        {
            DriverList(list);
        }
        
		/// <summary>
		/// Argument holds the old car id followed by the new one.
		/// </summary>
		public void DoActiveCarChanged(int[] oldAndNew)
        {
			ActiveCarChanged(oldAndNew);
        }

		public void DoCarPosition(MsgCarPosition carPosition)
		{
		    CarPosition(carPosition);
		}
		
		public void DoRaceStatus(MsgRaceStatus raceStatus)
		{
		    RaceStatus(raceStatus);
		}
		
		public void DoCameraConfig(MsgCameraConfig cameraConfig)
		{
		    CameraConfig(cameraConfig);
		}
		
		public void DoChangeQuality(MsgChangeQuality changeQuality)
		{
		    ChangeQuality(changeQuality);
		}
		
		public void DoForeBackGround(MsgForeBackGround foreBackGround)
		{
		    ForeBackGround(foreBackGround);
		}

		public void DoDriverLines(MsgDriverLines driverLines)
		{
		    DriverLines(driverLines);
		}

        public void DoRacecast(MsgRacecast racecast)
        {
            this.Racecast(racecast);
        }

		public void DoGUITelemetry(bool show)
		{
			GUITelemetry(show);
		}

		public void DoGUIDriverLine(bool show)
		{
			GUIDriverLine(show);
		}
	}
}
