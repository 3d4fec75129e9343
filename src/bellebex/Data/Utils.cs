using BelleBex.Config;
using BelleBex.Data.Messages;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using UnityEngine;

namespace BelleBex.Data
{
    // Various utilities
    public sealed class Utils
    {
        public Utils()
        {
        }

		private static readonly DateTime EPOCH = new DateTime(1970, 1, 1);

		/// <summary>
		/// Milliseconds since the Unix epoch, cut to a whole number by the cast.
		/// </summary>
		public static long EpochTime
		{
			get 
			{
				System.TimeSpan diff = DateTime.UtcNow - EPOCH;
				return (long)diff.TotalMilliseconds;
			}
		}

		/// <summary>
		/// Reports the assembly of the method that calls this one, not this class's assembly.
		/// </summary>
		public static string GetAssemblyVersion()
		{
			return Assembly.GetCallingAssembly().GetName().Version.ToString();
		}

		public static string GetAssemblyName()
		{
			return Assembly.GetCallingAssembly().GetName().Name;
		}

		// SwapByteOrder for short, ushort, int, uint, long

		public static short SwapByteOrder(short value)
		{
			return (short)SwapByteOrder((ushort)value);
		}

		/// <summary>
		/// Swaps the two bytes, e.g. 0x1234 becomes 0x3412.
		/// </summary>
		public static ushort SwapByteOrder(ushort value)
		{
			return (ushort)(((0x0ff & value) << 8) |
			         ((0xff00 & value) >> 8));
		}

		public static int SwapByteOrder(int value)
		{
			return (int)SwapByteOrder((uint)value);
		}

		public static uint SwapByteOrder(uint value)
		{
			return ((0x000000ff & value) << 24) |
				   ((0x0000ff00 & value) << 8) |
				   ((0x00ff0000 & value) >> 8) |
				   ((0xff000000 & value) >> 24);
		}

		/// <summary>
		/// Each 32-bit half is swapped and the halves trade places, e.g. 0x0102030405060708 becomes
		/// 0x0807060504030201.
		/// </summary>
		public static long SwapByteOrder(long value)
		{
			return ((long)SwapByteOrder((uint)(value & 0xffffffffL)) << 32) |
			       (long)SwapByteOrder((uint)((value >> 32) & 0xffffffffL));
		}


		/// <summary>
		/// src must be backed by a MemoryStream or the cast throws. ToArray copies the whole
		/// stream, whatever its Position.
		/// </summary>
		public static void Concat(BinaryWriter dest, BinaryWriter src)
		{
			dest.Write(((MemoryStream)src.BaseStream).ToArray());
		}

        /// <summary>
        /// Returns a new array one element shorter and leaves the input unchanged. An index out of
        /// range throws.
        /// </summary>
        public static T[] InefficientArrayRemoveAt<T>(T[] array, int index)
        {
            List<T> list = new List<T>(array);
            list.RemoveAt(index);
            return list.ToArray();
        }

        /// <summary>
        /// Resolves the given host name or IP address and returns the first IPv4 address
        /// in the list of the host IP addresses or null if none are found.
        ///
        /// "localhost" can be passed in as a parameter.
        /// </summary>
        /// <param name="host">a host name or IP address in string format.</param>
        /// <returns>first IPv4 address of the host or null if not found.</returns>
        public static IPAddress LookupIPv4Address(string host)
        {
            // Matched case-insensitively. Mapping it to the loopback literal makes the lookup
            // yield IPv4.
            if (host.ToLower() == "localhost")
                host = "127.0.0.1";

            IPHostEntry entry = Dns.GetHostEntry(host);
            foreach (IPAddress address in entry.AddressList)
            {
                if (address.AddressFamily == AddressFamily.InterNetwork)
                    return address;
            }

            // Couldn't find anything.
            IPAddress addr = null;
            // Reached only when the lookup gave no IPv4 entry.
            IPAddress.TryParse(host, out addr); // Will just leave addr null if not found
            return addr;
        }

		public static string rankToStringSuffix(int rank) {
			// 11, 12 and 13 take "th", while 21 gives "st" and 22 gives "nd".
			if(11 <= rank && rank <= 13) 
				return "th";
			return RANK_SUFFIXES[rank % 10];
		}

        private static readonly string[] RANK_SUFFIXES = 
            { "th", "st", "nd", "rd", "th", "th", "th", "th", "th" , "th"};
	}
}
