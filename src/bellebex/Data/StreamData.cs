using System;

namespace BelleBex.Data
{
	// This class encapsulates the raw data streamed from the hardware devices
	// Raw data is stored in @data until converted by some data processing logic
	public class StreamData
	{
		/// <summary>
		/// data stays null and timestamp 0 until the stream fills them.
		/// </summary>
		public StreamData()
		{
			data = null;
			timestamp = 0;
		}

		public float timestamp;
		// Byte array that will be loaded with the raw streamed data 
		public byte[] data;
	}
}
