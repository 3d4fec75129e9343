/*
 * Turns a queue of drivers into headshot download requests keyed by headshot name, grouped under
 * the headshots location with a driver-loading message.
 */
using System.Collections.Generic;
using BelleBex.Data.Messages;
using BelleBex.Config;
using UnityEngine;

namespace BelleBex
{
	public static class DriverHeadshotRequestCollectionFactory
	{
		public static AssetRequestCollection Create(Queue<MsgDriverList.Driver> drivers, string baseURL, RACE_ID_TYPE race_id_type)
		{
			// build asset requests
			Queue<AssetRequest> requests = CreateRequests(drivers, baseURL, race_id_type);
			return new AssetRequestCollection(LOCATION.HEADSHOTS, "Loading drivers {0}/{1}", requests);
		}

        public static Queue<AssetRequest> CreateRequests(Queue<MsgDriverList.Driver> drivers, string baseURL, RACE_ID_TYPE race_id_type)
        {
            Queue<AssetRequest> requests = new Queue<AssetRequest>();
			// Drains the caller's queue; drivers with no headshot name are logged and skipped, so
			// there may be fewer requests than drivers.
			while (0 < drivers.Count)
			{
				// get driver from queue
				MsgDriverList.Driver driver = drivers.Dequeue();

				// calculate asset key and remote location
				string key = RVConfig.Instance.GetHeadshotName(driver.carID, race_id_type);
				if (null == key)
				{
					Debug.LogError("Driver name not found for car ID: " + driver.carID);
					continue;
				}
				// Only spaces are escaped, e.g. the name 'A B.jpg' yields base plus 'A%20B.jpg'.
				string remoteLocation = baseURL + key.Replace(" ", "%20");
				
				// add asset request to queue
				requests.Enqueue(new AssetRequest(key, remoteLocation));
			}

            return requests;
        }
	}
}
