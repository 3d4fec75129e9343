/*
 * Finds the driver rank_offset places from a car by rank, wrapping around the field, and returns
 * that driver's ID.
 */
using System;
using BelleBex.Data.Messages;
using BelleBex.Simulation;

namespace BelleBex.Util
{
	public class RaceUtil
	{
		// Returns the driverID of the adjacent car given an offset rank
		public static int getAdjacentDriverID(IRaceData race_data, MsgRaceStatus.CarStatus car_status, int rank_offset)
		{
			// With no selected driver (ID below 0), rank 1 is looked up.
			int adjacent_car_rank = 1;
			if (race_data.SelectedDriverID >= 0)
			{
				if (!car_status.isValid)
				{
					car_status = race_data.GetCarRaceStatus (race_data.SelectedDriverID);
				}

				MsgRaceStatus status = race_data.NonInterpolatedRaceStatus;
				// Without a status message, the driver count alone bounds the wrap.
				int carDataArrayLength = status != null ? Math.Min(status.carData.Length, race_data.Drivers.Count) : race_data.Drivers.Count;
				int current_car_rank = car_status.rank + rank_offset; // Adjacent cars' ranks
				// Ranks are one-based, so they go zero-based for the wrap. Example: rank 20,
				// offset 1, 20 cars gives 20, then 0, then rank 1.
				adjacent_car_rank = current_car_rank - 1;
				adjacent_car_rank = (int)Util.nfmod (adjacent_car_rank, carDataArrayLength);
				adjacent_car_rank++;
			}
			return race_data.GetCarIDByRank (adjacent_car_rank);
		}
	}
}
